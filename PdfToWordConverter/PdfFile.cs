using System;

namespace PdfToWordConverter
{
    /// <summary>
    /// Plain data holder for one queued PDF, a row of the grid. Setters do no validation and raise
    /// no change notification.
    /// </summary>
    public class PdfFile
    {
        private string _imagePath;
        private long _sizeInBytes;
        private string _size;
        private string _filename;
        private string _actualFilePath;
        private int _outType;
        private int _progress;
        private bool _isSelected;
        private bool _isVisible;
        private bool _stopped;
        private bool _useOcr;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
            }
        }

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
                // Falls back to ImagePath when no separate source is set.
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

        /// <summary>
        /// The SelectedIndex of the row's Output combo box (0 Word ... 6 OCR, 7 TIFF).
        /// </summary>
        public int OutType
        {
            get
            {
                return _outType;
            }
            set
            {
                _outType = value;
            }
        }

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

        /// <summary>
        /// True while a question about this file is open; the timed progress does not tick then.
        /// </summary>
        public bool Stopped
        {
            get
            {
                return _stopped;
            }
            set
            {
                _stopped = value;
            }
        }

        /// <summary>
        /// The user agreed to read this file, which has no text, by OCR.
        /// </summary>
        public bool UseOcr
        {
            get
            {
                return _useOcr;
            }
            set
            {
                _useOcr = value;
            }
        }
    }
}
