/*
 * Lets every download go ahead under the page's suggested file name and shows the save dialog, so
 * the user chooses where it goes.
 */
using CefSharp;

namespace LorroLor.src
{
    internal class DownloadHandler : IDownloadHandler
    {
        public bool OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            callback.Continue(downloadItem.SuggestedFileName, showDialog: true);
            return true;
        }
    }
}
