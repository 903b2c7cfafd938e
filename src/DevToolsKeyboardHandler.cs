/*
 * Handles key events from the browser. A raw key-down of F12 opens the developer tools of the
 * browser passed to the constructor, not of the browser passed with the event. Every other key is
 * left to the browser.
 */
using CefSharp;
using CefSharp.WinForms;
using System.Windows.Forms;

namespace LorroLor.src
{
    /// <summary>
    /// F12 opens the developer tools.
    /// </summary>
    internal class DevToolsKeyboardHandler : IKeyboardHandler
    {
        private ChromiumWebBrowser _chromiumWebBrowser;

        public DevToolsKeyboardHandler(ChromiumWebBrowser chromiumWebBrowser)
        {
            _chromiumWebBrowser = chromiumWebBrowser;
        }

        public bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
        {
            if (type == KeyType.RawKeyDown && windowsKeyCode == (int)Keys.F12)
            {
                _chromiumWebBrowser.ShowDevTools();
                // Returning true marks the key as handled. Returning false lets the browser
                // process it as usual.
                return true;
            }
            return false;
        }
    }
}
