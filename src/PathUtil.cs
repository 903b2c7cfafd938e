using System;

namespace LorroLor.src
{
    internal class PathUtil
    {
        // The program's own folder: scanned pages and saved files go here.
        public String getWorkPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public String getTmpImg()
        {
            return Guid.NewGuid().ToString("N") + ".jpg";
        }
    }
}
