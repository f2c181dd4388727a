using System.IO;

namespace Torritix.Client.Framework.Downloader.Tests
{
    internal static class TestFolder
    {
        public static string Create()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
