/*
 * Routes browser downloads by file extension. A ".tewzip" file is saved without a dialog into the
 * shared download folder and tracked as a row in the observable list the window displays; any
 * other file goes through the save dialog and is not tracked. Progress callbacks find the tracked
 * row by URL, update its status text with the percentage and, on completion, mark it finished. The
 * list is owned by the caller and shared with the window's UI.
 */
using CefSharp;
using EcpDownloader.Controllers;
using EwAPI;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;

namespace EcpDownloader.Handlers
{
    /// <summary>
    /// Handle and Manage file download main task so the main method is called OnDownloadUpdated
    /// </summary>
    internal class DownloadHandler : IDownloadHandler
    {
        private static SemaphoreSlim semaphore;
        private DirectoryInfo baseDownloadFolderPath;
        private ObservableCollection<DownloadSerieItem> listOfDownload;

        public DownloadHandler(ObservableCollection<DownloadSerieItem> listOfDownload)
        {
            semaphore = new SemaphoreSlim(1);
            this.listOfDownload = listOfDownload;
        }


        public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            // Lower-casing makes ".TEWZIP" match too; a name with no extension yields an empty
            // string and takes the dialog path.
            var extensionFile = Path.GetExtension(downloadItem.SuggestedFileName).ToLower();

            if (extensionFile != ".tewzip")
            {
                // The callback is disposed once Continue has been issued for the non-series file.
                using (callback)
                {
                    // Display File Save Dialog
                    callback.Continue(downloadItem.SuggestedFileName, showDialog: true);
                }
                return;
            }

            // Create DownloadFolder
            if (baseDownloadFolderPath == null)
            {
                // Resolved lazily on the first series download and reused for every later one by
                // this handler.
                baseDownloadFolderPath = new DirectoryInfo(SweManipulator.GetECPTewzipDownloadFolderPath());
            }

            var filePathToDownload = Path.Combine(baseDownloadFolderPath.FullName, downloadItem.SuggestedFileName);

            // The status starts as the download-progress text formatted with 0; if the resource
            // string was not loaded it is empty.
            var currentDownloadSerieItem = new DownloadSerieItem
            {
                Name = downloadItem.SuggestedFileName,
                Status = string.Format(SweManipulator.LoadStrEwiUiRc(EwUiCommonResourceText.k_EW_STR_ECP_IMPORT_PROCESS_STATUS_DOWNLOAD), 0),
                Url = downloadItem.Url
            };
            // An item the list already considers equal is not added twice.
            if (!listOfDownload.Contains(currentDownloadSerieItem))
            {
                listOfDownload.Add(currentDownloadSerieItem);
            }

            // Auto Download File
            callback.Continue(filePathToDownload, showDialog: false);
        }

        public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            // Rows are matched by URL, taking the first match, so non-series downloads, which
            // never got a row, are ignored below.
            var serieInfo = listOfDownload.Where(item => item.Url.Equals(downloadItem.Url)).FirstOrDefault();
            if (serieInfo == null)
            {
                return;
            }

            if (downloadItem.IsComplete)
            {
                // On completion the status shows the file name, which the window later uses to
                // locate the file for import or deletion.
                serieInfo.Status = serieInfo.Name;
                serieInfo.ProcessFinished = true; // Must put value here because status proprety is used for various purposes
            }
            else
            {
                serieInfo.Status = string.Format(SweManipulator.LoadStrEwiUiRc(EwUiCommonResourceText.k_EW_STR_ECP_IMPORT_PROCESS_STATUS_DOWNLOAD), downloadItem.PercentComplete);
            }
        }
    }
}
