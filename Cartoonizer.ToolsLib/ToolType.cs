namespace Cartoonizer.ToolsLib
{
    /// <summary>
    /// The mouse tools of a DrawingCanvas. The toolbar buttons name them in their Tags.
    /// </summary>
    public enum ToolType
    {
        /// <summary>Click a sticker to select it, drag to move the selected stickers.</summary>
        Pointer,
        /// <summary>
        /// Drag a rectangle to select the stickers it touches; drag a selected sticker to move the
        /// selection.
        /// </summary>
        Select,
        /// <summary>Drag a rectangle to cut the background down to it.</summary>
        Crop
    }
}
