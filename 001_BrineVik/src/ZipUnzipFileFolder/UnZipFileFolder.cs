namespace ZipUnzipFileFolder
{
    /// <summary>Unpacks a zip file (the signed invoice bill the service page receives) into a folder.</summary>
    public class UnZipFileFolder
    {
        /// <summary>Extracts every entry of the zip at zipPath into extractPath, keeping its folders.</summary>
        public void UnZip(string zipPath, string extractPath)
        {
            new ICSharpCode.SharpZipLib.Zip.FastZip().ExtractZip(zipPath, extractPath, null);
        }
    }
}
