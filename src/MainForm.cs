/*
 * Builds the window from three parts: a browser that fills the form, a Scanner given the form, and
 * a WebView joining the two. The tests read the browser as Controls[0], so it must stay the first
 * control added.
 */
using CefSharp.WinForms;
using System.Windows.Forms;

namespace LorroLor.src
{
    internal class MainForm : Form
    {
        private ChromiumWebBrowser _chromiumWebBrowser;

        private Scanner _scanner;

        private WebView _webView;

        public MainForm()
        {
            Text = "LorroLor";
            _chromiumWebBrowser = new ChromiumWebBrowser { Dock = DockStyle.Fill };
            Controls.Add(_chromiumWebBrowser);
            _scanner = new Scanner(this);
            _webView = new WebView(_chromiumWebBrowser, _scanner);
        }
    }
}
