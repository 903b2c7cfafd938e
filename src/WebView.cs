/*
 * Sets up a CefSharp browser as the app's page host: it installs request, keyboard and download
 * handlers, exposes a file saver and a scanner bridge to page scripts, logs console output, and
 * loads the start page, all from the constructor.
 */
using CefSharp.WinForms;
using System;

namespace LorroLor.src
{
    internal class WebView
    {
        private ChromiumWebBrowser _chromiumWebBrowser;

        private Scanner _scanner;
        public WebView(ChromiumWebBrowser chromiumWebBrowser,Scanner scanner) {
            _chromiumWebBrowser = chromiumWebBrowser;
            _scanner = scanner;
            init();
        }

        private void _initSetting() {
            _chromiumWebBrowser.RequestHandler = new CustomRequestHandler();
            _chromiumWebBrowser.KeyboardHandler = new DevToolsKeyboardHandler(_chromiumWebBrowser);
            _chromiumWebBrowser.DownloadHandler = new DownloadHandler();
            _chromiumWebBrowser.JavascriptObjectRepository.Register("fileSaver", new FileSaveHandler());
        }

        public void init() {
            _initSetting();
            
            _chromiumWebBrowser.ConsoleMessage += ChromiumWebBrowser_ConsoleMessage;
           
            // Set before LoadUrl, so the registered objects are bound when the page loads.
            _chromiumWebBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            //实例化 对象
            _chromiumWebBrowser.JavascriptObjectRepository.Register("swbridge", new JsCall(_chromiumWebBrowser, _scanner), isAsync: true);
            //导航到网址
            _chromiumWebBrowser.LoadUrl("https://dictation.example?t=" + DateTime.Now.Ticks);
        }

        private void ChromiumWebBrowser_ConsoleMessage(object sender, CefSharp.ConsoleMessageEventArgs e)
        {
            // Writes the level, text, line and source of each page console message to the process
            // console.
            Console.WriteLine("{0} {1} {2} {3}", e.Level.ToString(), e.Message, e.Line, e.Source);
        }
    }
}
