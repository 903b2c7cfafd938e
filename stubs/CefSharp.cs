// Stand-in for CefSharp (CefSharp.WinForms), the embedded Chromium browser: its native parts run on
// Windows alone and no registry here serves it. It loads no page; RunPage plays the page's part, one
// call a line such as swbridge.setDevice("Office"), and the console output shows what the page sees.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace CefSharp
{
    public interface IWebBrowser { }

    public interface IBrowser { }

    public interface IRequestHandler { }

    public enum KeyType { RawKeyDown, KeyDown, KeyUp, Char }

    [Flags]
    public enum CefEventFlags { None = 0 }

    public interface IKeyboardHandler
    {
        bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey);
    }

    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }
    }

    public interface IBeforeDownloadCallback
    {
        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadHandler
    {
        bool OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
    }

    public enum LogSeverity { Info = 2 }

    public class ConsoleMessageEventArgs : EventArgs
    {
        public LogSeverity Level { get; }
        public string Message { get; }
        public int Line { get; }
        public string Source { get; }

        public ConsoleMessageEventArgs(LogSeverity level, string message, string source, int line)
        {
            Level = level;
            Message = message;
            Source = source;
            Line = line;
        }
    }

    public class JavascriptBindingSettings
    {
        public bool LegacyBindingEnabled { get; set; }
    }

    public class JavascriptObjectRepository
    {
        internal readonly Dictionary<string, object> _objects = new Dictionary<string, object>();

        public JavascriptBindingSettings Settings { get; } = new JavascriptBindingSettings();

        /// <summary>
        /// isAsync is ignored in this stub.
        /// </summary>
        public void Register(string name, object objectToBind, bool isAsync = false)
        {
            _objects[name] = objectToBind;
        }
    }
}

namespace CefSharp.Handler
{
    public class RequestHandler : IRequestHandler { }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly JavaScriptSerializer _json = new JavaScriptSerializer();

        public IRequestHandler RequestHandler { get; set; }
        public IKeyboardHandler KeyboardHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public JavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();
        public string Address { get; private set; }

        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;

        /// <summary>
        /// CefSharp navigates the browser to the URL. This stub only records Address and, when
        /// CEF_STUB_PAGE names a file, runs that file's lines on a pool task.
        /// </summary>
        public void LoadUrl(string url)
        {
            Address = url;
            var page = Environment.GetEnvironmentVariable("CEF_STUB_PAGE");
            if (!string.IsNullOrEmpty(page))
            {
                Task.Run(() => RunPage(File.ReadAllLines(page)));
            }
        }

        public async Task RunPage(string[] lines)
        {
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                int dot = line.IndexOf('.'), open = line.IndexOf('(');
                if (dot < 0 || open < dot)
                {
                    continue;
                }
                var target = JavascriptObjectRepository._objects[line.Substring(0, dot)];
                var method = target.GetType().GetMethod(line.Substring(dot + 1, open - dot - 1));
                var args = _json.Deserialize<object[]>("[" + line.Substring(open + 1, line.LastIndexOf(')') - open - 1) + "]");
                var values = method.GetParameters().Select((p, n) => _json.ConvertToType(args[n], p.ParameterType)).ToArray();
                object result = method.Invoke(target, values);
                if (result is Task task)
                {
                    await task;
                    result = method.ReturnType.GetProperty("Result")?.GetValue(task);
                }
                log(line + " => " + _json.Serialize(result), i + 1);
            }
        }

        /// <summary>
        /// CefSharp runs the named JavaScript function in the page. This stub only raises
        /// ConsoleMessage with the call text, such as transferImage("a.jpg",false), with Line set
        /// to 0.
        /// </summary>
        public void ExecuteScriptAsync(string methodName, params object[] args)
        {
            log(methodName + "(" + string.Join(",", args.Select(_json.Serialize)) + ")", 0);
        }

        /// <summary>
        /// Prints the address instead of opening a DevTools window as CefSharp does.
        /// </summary>
        public void ShowDevTools()
        {
            Console.WriteLine("DevTools: " + Address);
        }

        private void log(string message, int line)
        {
            ConsoleMessage?.Invoke(this, new ConsoleMessageEventArgs(LogSeverity.Info, message, Address, line));
        }
    }
}
