using CefSharp.WinForms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorroLor.src
{
    /// <summary>
    /// The page's swbridge object: hands the page's calls to the scanner and each scanned image
    /// name, then the finish, back to the page's transferImage.
    /// </summary>
    internal class JsCall
    {
        private ChromiumWebBrowser _chromiumWebBrowser;

        private Scanner _scanner;

        public JsCall(ChromiumWebBrowser chromiumWebBrowser, Scanner scanner)
        {
            _chromiumWebBrowser = chromiumWebBrowser;
            _scanner = scanner;
            _scanner.TransferImage += onTransferImage;
        }

        public Task<List<String>> listDevices()
        {
            return _scanner.listDevices();
        }

        public void setDevice(String deviceName)
        {
            _scanner.setDevice(deviceName);
        }

        public void setDeviceOptions(DeviceOption opt)
        {
            _scanner.setDeviceOptions(opt);
        }

        public Task startScan()
        {
            return _scanner.startScannerAsync();
        }

        private void onTransferImage(object sender, ScanImgEventArgs e)
        {
            _chromiumWebBrowser.ExecuteScriptAsync("transferImage", e.ImagePath, e.IsFinish);
        }
    }
}
