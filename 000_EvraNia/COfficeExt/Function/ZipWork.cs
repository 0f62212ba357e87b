using System.IO;
using System.IO.Compression;

namespace COfficeExt.Function
{
    /// <summary>Zip archive helpers.</summary>
    public static class ZipWork
    {
        /// <summary>Unpacks the archive into the folder (made when missing).</summary>
        public static void UnZip(string zipFile, string folder)
        {
            Directory.CreateDirectory(folder);
            ZipFile.ExtractToDirectory(zipFile, folder);
        }
    }
}
