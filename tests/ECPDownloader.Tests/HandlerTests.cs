/*
 * Drives the downloader's request, download, context-menu and popup handlers directly through the
 * fakes, passing null for most browser arguments. The tests check which urls may be browsed, the
 * user-agent header added to resource loads, how tewzip downloads are saved and listed with a
 * progress status, and that other files prompt for a location.
 */
using CefSharp;
using EcpDownloader.Controllers;
using EcpDownloader.Handlers;
using System.Collections.ObjectModel;
using System.IO;
using Xunit;

namespace EcpDownloader.Tests
{
    public class HandlerTests
    {
        [Fact]
        public void BrowsesOnlyAllowedDomains()
        {
            var handler = new RequestHandler();

            // OnBeforeBrowse returns true to cancel a navigation, so only the localhost url is
            // allowed. A host that merely starts with localhost is still blocked, and so is
            // localhost appearing only in the query.
            Assert.False(handler.OnBeforeBrowse(null, null, null, new FakeRequest { Url = "http://localhost:8080/series" }, true, false));
            Assert.True(handler.OnBeforeBrowse(null, null, null, new FakeRequest { Url = "http://example.org/" }, true, false));
            Assert.True(handler.OnBeforeBrowse(null, null, null, new FakeRequest { Url = "http://localhost.example.org/" }, true, false));
            Assert.True(handler.OnBeforeBrowse(null, null, null, new FakeRequest { Url = "http://example.org/?next=localhost" }, true, false));
        }

        [Fact]
        public void ResourceRequestsCarryPlatformLevelInUserAgent()
        {
            var request = new FakeRequest { Url = "http://localhost/" };
            request.Headers["user-agent"] = "Mozilla/5.0";
            bool disableDefaultHandling = false;

            // The request handler supplies the resource handler. That handler lets the load
            // continue and appends " 3DX/423" after the existing user-agent.
            IResourceRequestHandler resourceHandler = new RequestHandler().GetResourceRequestHandler(null, null, null, request, true, false, null, ref disableDefaultHandling);

            Assert.Equal(CefReturnValue.Continue, resourceHandler.OnBeforeResourceLoad(null, null, null, request, null));
            Assert.Equal("Mozilla/5.0 3DX/423", request.Headers["user-agent"]);
        }

        [Fact]
        public void TewzipDownloadIsSavedAndListedWithProgress()
        {
            // The status text comes from CommonResources.ecpres in the ECP temporary folder, where
            // the key line is followed by its format text. The test therefore writes and loads
            // that file first.
            Directory.CreateDirectory(SweManipulator.GetECPTemporaryFolderPath());
            File.WriteAllLines(Path.Combine(SweManipulator.GetECPTemporaryFolderPath(), "CommonResources.ecpres"),
                new[] { "k_EW_STR_ECP_IMPORT_PROCESS_STATUS_DOWNLOAD", "Downloading {0}%" });
            SweManipulator.LoadCommonTextResources();
            var list = new ObservableCollection<DownloadSerieItem>();
            var handler = new DownloadHandler(list);
            var item = new DownloadItem { Url = "http://localhost/serie", SuggestedFileName = "Serie.TEWZIP" };
            var callback = new FakeDownloadCallback();

            handler.OnBeforeDownload(null, null, item, callback);

            // A .TEWZIP goes straight to the tewzip download folder with no dialog and gets one
            // row starting at 0%.
            Assert.Equal(Path.Combine(SweManipulator.GetECPTewzipDownloadFolderPath(), "Serie.TEWZIP"), callback.DownloadPath);
            Assert.False(callback.ShowDialog);
            var row = Assert.Single(list);
            Assert.Equal("Downloading 0%", row.Status);
            string changed = null;
            row.PropertyChanged += (sender, args) => changed = args.PropertyName;

            // An update for the same url formats its percent into the row's status and raises
            // PropertyChanged for Status.
            item.PercentComplete = 40;
            handler.OnDownloadUpdated(null, null, item, null);
            Assert.Equal("Downloading 40%", row.Status);
            Assert.Equal("Status", changed);

            item.IsComplete = true;
            handler.OnDownloadUpdated(null, null, item, null);
            Assert.Equal("Serie.TEWZIP", row.Status);
            Assert.True(row.ProcessFinished);

            // A repeated OnBeforeDownload for the same url adds no row, and an update for an
            // unknown url changes nothing, so the finished row keeps its name.
            handler.OnBeforeDownload(null, null, item, new FakeDownloadCallback());
            handler.OnDownloadUpdated(null, null, new DownloadItem { Url = "http://localhost/other", PercentComplete = 10 }, null);
            Assert.Same(row, Assert.Single(list));
            Assert.Equal("Serie.TEWZIP", row.Status);
        }

        [Fact]
        public void OtherDownloadAsksWhereToSave()
        {
            var list = new ObservableCollection<DownloadSerieItem>();
            var callback = new FakeDownloadCallback();

            new DownloadHandler(list).OnBeforeDownload(null, null, new DownloadItem { Url = "http://localhost/doc", SuggestedFileName = "doc.pdf" }, callback);

            // Any other file keeps its bare suggested name, opens the save dialog, and is not
            // listed.
            Assert.Equal("doc.pdf", callback.DownloadPath);
            Assert.True(callback.ShowDialog);
            Assert.Empty(list);
        }

        [Fact]
        public void ContextMenuIsClearedAndPopupOpensInSameBrowser()
        {
            var browser = new FakeBrowser();
            bool noJavascriptAccess = false;

            // FakeBrowser serves as both browser and menu model. The popup is cancelled with no
            // new browser and its url loads in the same browser.
            new ContextMenuHandler().OnBeforeContextMenu(browser, null, null, null, browser);
            bool cancelled = new BrowserLifeSpanHandler().OnBeforePopup(browser, null, null, "http://localhost/popup", null, default(WindowOpenDisposition), true, null, null, null, ref noJavascriptAccess, out IWebBrowser newBrowser);

            Assert.True(browser.Cleared);
            Assert.True(cancelled);
            Assert.Null(newBrowser);
            Assert.Equal("http://localhost/popup", browser.LoadedUrl);
        }
    }
}
