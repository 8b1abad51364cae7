namespace ImageCartoonizerPremium
{
    /// <summary>
    /// How many buttons MainControl builds in its generated toolboxes. UpdateIcons fills Filters
    /// positions 0 to 61 (the inclusive loop makes FILTERS_COUNT + 1 buttons), Color and Photo
    /// effects 0 to 35, Kids frames 0 to 3 and Various frames 0 to 10; each count stays below 100
    /// so that the tag ranges 2000, 2100, 2200 and 2300 do not run into each other.
    /// </summary>
    public static class AForgeHelper
    {
        public const int FILTERS_COUNT = 61;
        public const int COLOR_EFFECTS_COUNT = 36;
        public const int INSTAGRAM_EFFECTS_COUNT = 36;
        public const int KIDS_FRAMES_COUNT = 4;
        public const int VARIOUS_FRAMES_COUNT = 11;
    }
}
