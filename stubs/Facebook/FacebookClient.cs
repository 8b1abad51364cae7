// Stand-in for the Facebook C# SDK's FacebookClient (Facebook.dll). No upload service is built
// in: Post keeps each upload with its message in a local folder (FacebookUploads under the
// local application data folder, or under the temp folder when there is none), so that a Share
// can be followed to its result.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Facebook
{
    public class FacebookClient
    {
        private readonly string accessToken;

        public FacebookClient(string accessToken)
        {
            this.accessToken = accessToken;
        }

        /// <summary>
        /// "Posts" <paramref name="parameters"/> (an object whose public properties are the
        /// fields) to <paramref name="path"/>: each FacebookMediaStream field is copied into the
        /// uploads folder, and a .txt beside it records the path and the other fields (such as the
        /// message). Returns the name the post is kept under. Throws without an access token.
        /// </summary>
        public object Post(string path, object parameters)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
                throw new InvalidOperationException("An access token is required to post.");

            string folder = UploadsFolder();
            Directory.CreateDirectory(folder);
            string id = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture);

            var record = new StringBuilder();
            record.AppendLine("path: " + path);
            if (parameters != null)
            {
                foreach (var property in parameters.GetType().GetProperties())
                {
                    object value = property.GetValue(parameters, null);
                    FacebookMediaStream media = value as FacebookMediaStream;
                    if (media == null)
                    {
                        record.AppendLine(property.Name + ": " + value);
                        continue;
                    }

                    string fileName = id + "_" + Path.GetFileName(media.FileName ?? property.Name);
                    using (media)
                    using (FileStream file = File.Create(Path.Combine(folder, fileName)))
                        media.GetValue().CopyTo(file);
                    record.AppendLine(property.Name + ": " + fileName + " (" + media.ContentType + ")");
                }
            }
            File.WriteAllText(Path.Combine(folder, id + ".txt"), record.ToString());
            return id;
        }

        private static string UploadsFolder()
        {
            string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(root))
                root = Path.GetTempPath();
            return Path.Combine(root, "FacebookUploads");
        }
    }
}
