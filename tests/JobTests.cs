/*
 * Runs xUnit tests against the real MainForm, driving its browser through the stubs. Page scripts
 * run line by line with RunPage, and each test checks the text that reaches the console. xUnit
 * makes a new JobTests instance for each test, so each test gets a new form and browser. Parallel
 * runs are disabled because the tests swap Console.Out and set process-wide environment variables.
 * The class also serves as the download callback and records what Continue receives.
 */
using CefSharp;
using CefSharp.WinForms;
using LorroLor.src;
using NAPS2.Scan;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorroLor.Tests
{
    public class JobTests : IBeforeDownloadCallback
    {
        private static readonly string WorkPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The browser is the first control because MainForm adds it before anything else.
        /// </summary>
        private readonly ChromiumWebBrowser _browser = (ChromiumWebBrowser)new MainForm().Controls[0];
        private string _download;

        public void Continue(string downloadPath, bool showDialog)
        {
            // Joins both arguments into one string, such as "report.pdf True", for the download
            // test to compare.
            _download = downloadPath + " " + showDialog;
        }

        /// <summary>
        /// Swaps Console.Out for a StringWriter while the action runs and restores it even if the
        /// action throws, then returns everything written.
        /// </summary>
        private static string output(Action action)
        {
            var output = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(stdout);
            }
            return output.ToString();
        }

        // On a task of its own, as LoadUrl runs the page.
        private string runPage(params string[] lines) => output(() => Task.Run(() => _browser.RunPage(lines)).Wait());

        [Fact]
        public void StartLoadsThePageWithTheHandlers()
        {
            // Only the start of the address is checked; the t query value is left open.
            Assert.StartsWith("https://dictation.example?t=", _browser.Address);
            Assert.IsType<CustomRequestHandler>(_browser.RequestHandler);
            Assert.IsType<DevToolsKeyboardHandler>(_browser.KeyboardHandler);
            Assert.IsType<LorroLor.src.DownloadHandler>(_browser.DownloadHandler);
        }

        [Fact]
        public void PageListsChoosesAndScansEachPageIntoTheWorkFolder()
        {
            // Builds a throwaway scanner folder in the layout the NAPS2 stub reads: Office with
            // two pages and Home with one.
            var scanners = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            foreach (var page in new[] { "Office/1.png", "Office/2.png", "Home/1.png" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(scanners, page)));
                new System.Drawing.Bitmap(8, 8).Save(Path.Combine(scanners, page));
            }
            Environment.SetEnvironmentVariable("SCANNER_STUB_DIR", scanners);
            var printed = runPage("swbridge.listDevices()", "swbridge.setDevice(\"Office\")",
                "swbridge.setDeviceOptions({\"PaperSource\":\"Feeder\"})", "swbridge.startScan()");
            // The variable is cleared and the folder deleted before the asserts run.
            Environment.SetEnvironmentVariable("SCANNER_STUB_DIR", null);
            Directory.Delete(scanners, true);

            // Devices come back in ordinal name order, so Home comes before Office.
            Assert.Contains("swbridge.listDevices() => [\"Home\",\"Office\"]", printed);
            // Each scanned page is reported as a transferImage call with a .jpg name and false.
            // The Feeder source makes both Office files scan, which gives a count of 2.
            var saved = Regex.Matches(printed, "transferImage\\(\"(\\w+\\.jpg)\",false\\)").Cast<Match>()
                .Select(m => Path.Combine(WorkPath, m.Groups[1].Value)).ToList();
            Assert.Equal(2, saved.Count);
            Assert.All(saved, file => Assert.True(File.Exists(file)));
            // Exactly one finishing call, with an empty name and true, ends the scan.
            Assert.Single(Regex.Matches(printed, "transferImage\\(\"\",true\\)"));
            saved.ForEach(File.Delete);
            // No listener and nothing to scan: the scan still ends without an error.
            new Scanner(null).ProcessImagesAsync(null, null).Wait();
        }

        [Fact]
        public void PageSavesAFileInTheWorkFolder()
        {
            var path = Path.Combine(WorkPath, "note.txt");
            // The printed result is the full path in the work folder. The base64 argument must
            // decode to the text the next assert reads back from that file.
            Assert.Contains("=> \"" + path + "\"", runPage("fileSaver.saveFile(\"note.txt\",\"aGVsbG8=\")"));
            Assert.Equal("hello", File.ReadAllText(path));
            File.Delete(path);
        }

        [Fact]
        public void DeviceOptionTurnsNamesIntoScanSettingsWithFallbacks()
        {
            var named = new DeviceOption { PaperSource = "duplex", PageSize = "Letter" };
            Assert.Equal(PaperSource.Duplex, named.getScanPaperSource());
            // Assert.Same holds because each PageSize value is a single shared static instance.
            Assert.Same(PageSize.Letter, named.getScanPageSize());
            var unknown = new DeviceOption { PaperSource = "Tray", PageSize = "B9" };
            Assert.Equal(PaperSource.Auto, unknown.getScanPaperSource());
            Assert.Same(PageSize.A4, unknown.getScanPageSize());
        }

        [Fact]
        public void F12OpensTheDeveloperToolsAndOtherKeysPass()
        {
            // F12 must return true, and the stub then prints "DevTools: " followed by the browser
            // address. F5 must return false.
            var printed = output(() => Assert.True(_browser.KeyboardHandler.OnKeyEvent(_browser, null, KeyType.RawKeyDown, (int)Keys.F12, 0, CefEventFlags.None, false)));
            Assert.Equal("DevTools: " + _browser.Address, printed.Trim());
            Assert.False(_browser.KeyboardHandler.OnKeyEvent(_browser, null, KeyType.RawKeyDown, (int)Keys.F5, 0, CefEventFlags.None, false));
        }

        [Fact]
        public void DownloadGoesAheadWithTheSaveDialog()
        {
            // This test object is the callback, so _download shows the file name and the
            // showDialog flag that the handler passed.
            Assert.True(_browser.DownloadHandler.OnBeforeDownload(_browser, null, new DownloadItem { SuggestedFileName = "report.pdf" }, this));
            Assert.Equal("report.pdf True", _download);
        }
    }
}
