using System;

namespace ImageCartoonizer
{
    /// <summary>
    /// Plain data holder for one queued picture. Setters do no validation and raise no change
    /// notification.
    /// </summary>
    public class ImageFile
    {
        private string _imagePath;
        private long _sizeInBytes;
        private string _size;
        private string _filename;
        private string _actualFilePath;
        private int _progress;
        private bool _isVisible;
        private bool _isFileConverted;

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
            }

        }

        public string FileName
        {
            get
            {
                return _filename;
            }
            set
            {
                _filename = value;
            }

        }

        public string ImagePath
        {
            get
            {
                return _imagePath;
            }
            set
            {
                _imagePath = value;
            }
        }

        /// <summary>
        /// Kept apart from Size. Neither setter updates the other, so callers must set both.
        /// </summary>
        public long SizeInBytes
        {
            get
            {
                return _sizeInBytes;
            }
            set
            {
                _sizeInBytes = value;
            }
        }

        public string Size
        {
            get
            {
                return _size; 
            }
            set
            {
                _size = value;
            }

        }

        public string ActualFilePath
        {
            get
            {
                // Falls back to ImagePath when no separate source is set, so an empty string acts
                // like null here. Setting it back to null or empty makes the getter follow
                // ImagePath again.
                if (string.IsNullOrEmpty(_actualFilePath))
                {
                    return _imagePath;

                }
                else
                    return _actualFilePath;
            }
            set
            {
                _actualFilePath = value;
            }

        }

        public bool IsFileConverted
        {
            get
            {
                return _isFileConverted;
            }
            set
            {
                _isFileConverted = value;
            }
        }

        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        public int Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
            }
        }
        public string OutputFileName { get; set; }

        public ImageFile()
        {

        }
    }
}
