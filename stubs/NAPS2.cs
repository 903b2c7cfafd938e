// Stand-in for the NAPS2 SDK (NAPS2.Sdk, NAPS2.Images.Gdi) and the scanner it drives, a device: no
// registry here serves it. Each folder under the folder named by SCANNER_STUB_DIR is a scanner named
// after it, and its image files, in name order, are the pages it scans.
using NAPS2.Images;
using NAPS2.Images.Gdi;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace NAPS2.Images
{
    public class ProcessedImage
    {
        private readonly string _file;

        internal ProcessedImage(string file)
        {
            _file = file;
        }

        public void Save(string path)
        {
            using (var image = Image.FromFile(_file))
            {
                image.Save(path, path.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? ImageFormat.Png : ImageFormat.Jpeg);
            }
        }
    }
}

namespace NAPS2.Images.Gdi
{
    public class GdiImageContext { }
}

namespace NAPS2.Scan
{
    public class ScanningContext
    {
        public ScanningContext(GdiImageContext imageContext) { }
    }

    public class ScanDevice
    {
        public string Name { get; }

        internal ScanDevice(string name)
        {
            Name = name;
        }
    }

    public enum PaperSource { Auto, Flatbed, Feeder, Duplex }

    public class PageSize
    {
        public static readonly PageSize A3 = new PageSize(), A4 = new PageSize(), A5 = new PageSize(),
            Letter = new PageSize(), Legal = new PageSize();
    }

    public class ScanOptions
    {
        public ScanDevice Device { get; set; }
        public PaperSource PaperSource { get; set; }
        public PageSize PageSize { get; set; }
        public int Dpi { get; set; }
        public bool AutoDeskew { get; set; }
        public int RotateDegrees { get; set; }
        public bool FlipDuplexedPages { get; set; }
        public int ScaleRatio { get; set; }
    }

    public class ScanController
    {
        public ScanController(ScanningContext scanningContext) { }

        private static string folder()
        {
            return Environment.GetEnvironmentVariable("SCANNER_STUB_DIR");
        }

        public Task<List<ScanDevice>> GetDeviceList()
        {
            var root = folder();
            var devices = string.IsNullOrEmpty(root) ? new string[0] : Directory.GetDirectories(root);
            return Task.FromResult(devices.OrderBy(d => d, StringComparer.Ordinal)
                .Select(d => new ScanDevice(Path.GetFileName(d))).ToList());
        }

        /// <summary>
        /// Only Device and PaperSource count in this stub: Flatbed yields the first file and any
        /// other source yields every file. Dpi, size, deskew, rotation, flip and scale are ignored,
        /// whereas NAPS2 hands them to the scanner driver. GetDeviceList likewise lists folders
        /// instead of asking the drivers.
        /// </summary>
        public async IAsyncEnumerable<ProcessedImage> Scan(ScanOptions options)
        {
            var pages = Directory.GetFiles(Path.Combine(folder(), options.Device.Name)).OrderBy(f => f, StringComparer.Ordinal);
            foreach (var page in options.PaperSource == PaperSource.Flatbed ? pages.Take(1) : pages)
            {
                await Task.Yield();
                yield return new ProcessedImage(page);
            }
        }
    }
}
