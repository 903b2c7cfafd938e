using System;
using System.IO;

namespace LorroLor.src
{
    /// <summary>
    /// The page's fileSaver object: writes base64 data to the work folder.
    /// </summary>
    internal class FileSaveHandler
    {
        public String saveFile(String fileName, String base64Data)
        {
            String path = Path.Combine(new PathUtil().getWorkPath(), fileName);
            File.WriteAllBytes(path, Convert.FromBase64String(base64Data));
            return path;
        }
    }
}
