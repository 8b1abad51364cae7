/*
 * Holds the state of one image in a list: its path, size, name, visibility, progress and
 * conversion status, mostly as plain get/set properties. The only logic is in ActualFilePath,
 * which falls back to ImagePath until a separate path is set.
 */
using System;

namespace VelneTix
{
    public class ImageFile
    {
        private string _imagePath;
        private long _sizeInBytes;
        /// <summary>
        /// Set separately from SizeInBytes; this class does not derive one from the other or keep
        /// them in step.
        /// </summary>
        private string _size;
        private string _filename;
        private string _actualFilePath;
        /// <summary>
        /// No range is enforced, so any int is stored as given.
        /// </summary>
        private int _progress;
        private bool _isVisible;
        private bool _isFileConverted;

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        public string FileName
        {
            get { return _filename; }
            set { _filename = value; }
        }

        public string ImagePath
        {
            get { return _imagePath; }
            set { _imagePath = value; }
        }

        public long SizeInBytes
        {
            get { return _sizeInBytes; }
            set { _sizeInBytes = value; }
        }

        public string Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public string ActualFilePath
        {
            get
            {
                // Setting this to null or "" restores the fallback, so the getter returns
                // ImagePath again rather than an empty value.
                if (string.IsNullOrEmpty(_actualFilePath))
                {
                    return _imagePath;
                }
                else return _actualFilePath;
            }
            set { _actualFilePath = value; }
        }

        public bool IsFileConverted
        {
            get { return _isFileConverted; }
            set { _isFileConverted = value; }
        }

        public int  Progress 
        {
            get { return _progress; }
            set { _progress = value;}
        }
        public string OutputFileName { get; set; }
    }
}
