// Stand-in for the Facebook C# SDK's FacebookMediaStream (Facebook.dll): a file to upload, with
// its content type and name, as ImageCartoonizerPremium and FXCartoonizer pass it to Post.
using System;
using System.IO;

namespace Facebook
{
    public class FacebookMediaStream : IDisposable
    {
        private Stream value;

        public string ContentType { get; set; }

        public string FileName { get; set; }

        public FacebookMediaStream SetValue(Stream value)
        {
            this.value = value;
            return this;
        }

        internal Stream GetValue()
        {
            return value;
        }

        public void Dispose()
        {
            if (value != null)
                value.Dispose();
        }
    }
}
