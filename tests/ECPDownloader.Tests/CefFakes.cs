/*
 * Test doubles for the CefSharp interfaces that the handlers call, each recording what it receives
 * so that tests can assert on it. FakeBrowser serves as both the browser and the menu model.
 */
using CefSharp;
using System.Collections.Generic;

namespace EcpDownloader.Tests
{
    /// <summary>
    /// The browser engine's side of the handlers, played by the tests
    /// </summary>
    internal class FakeBrowser : IWebBrowser, IMenuModel
    {
        public string LoadedUrl { get; private set; }

        public bool Cleared { get; private set; }

        public void Load(string url)
        {
            LoadedUrl = url;
        }

        public void Clear()
        {
            Cleared = true;
        }
    }

    internal class FakeRequest : IRequest
    {
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        public string Url { get; set; }

        public string GetHeaderByName(string name)
        {
            // The dictionary indexer throws KeyNotFoundException for a header that was never set,
            // so a test must seed every header the handler reads.
            return Headers[name];
        }

        public void SetHeaderByName(string name, string value, bool overwrite)
        {
            Headers[name] = value;
        }
    }

    internal class FakeDownloadCallback : IBeforeDownloadCallback
    {
        public string DownloadPath { get; private set; }

        /// <summary>
        /// This is nullable so that null shows Continue was never called.
        /// </summary>
        public bool? ShowDialog { get; private set; }

        public void Continue(string downloadPath, bool showDialog)
        {
            DownloadPath = downloadPath;
            ShowDialog = showDialog;
        }

        public void Dispose()
        {
        }
    }
}
