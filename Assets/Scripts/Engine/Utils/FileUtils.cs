using System.IO;

namespace Assets.Scripts.Engine.Utils
{
    public static class FileUtils
    {
        /// <summary>
        /// Creates every missing directory on the path. A path whose last part has an extension
        /// names a file, and only the directories above it are created.
        /// </summary>
        public static void CreateDirectories(string path)
        {
            string directory = Path.HasExtension(path) ? Path.GetDirectoryName(path) : path;
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }
    }
}
