// Stand-in for the CefSharp.Wpf package (the Chromium Embedded Framework for .NET), which the package
// registry here does not serve. It holds only the CefSharp types and members that ECPDownloader uses or
// implements; its ChromiumWebBrowser loads and renders nothing. On Windows the real package replaces it.
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp
{
    public interface IWebBrowser
    {
        void Load(string url);
    }

    public interface IBrowser { }

    public interface IFrame { }

    public interface ISslInfo { }

    public interface IContextMenuParams { }

    public interface IPopupFeatures { }

    public interface IWindowInfo { }

    public interface IBrowserSettings { }

    public interface IMenuModel
    {
        void Clear();
    }

    public interface IRequest
    {
        string Url { get; }

        string GetHeaderByName(string name);

        void SetHeaderByName(string name, string value, bool overwrite);
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadItemCallback : IDisposable { }

    public interface IAuthCallback : IDisposable { }

    public interface IRequestCallback : IDisposable { }

    public interface ISelectClientCertificateCallback : IDisposable { }

    public interface IRunContextMenuCallback : IDisposable { }

    public enum CefReturnValue { Continue }

    public enum WindowOpenDisposition { }

    public enum CefTerminationStatus { }

    public enum CefErrorCode { }

    public enum CefMenuCommand { }

    public enum CefEventFlags { }

    /// <summary>
    /// State of a download as the browser reports it
    /// </summary>
    public class DownloadItem
    {
        public string Url { get; set; }

        public string SuggestedFileName { get; set; }

        public bool IsComplete { get; set; }

        public int PercentComplete { get; set; }
    }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);

        void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public interface IRequestHandler
    {
        bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect);

        IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling);

        void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser);

        bool OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture);

        void OnPluginCrashed(IWebBrowser chromiumWebBrowser, IBrowser browser, string pluginPath);

        void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status);

        void OnRenderViewReady(IWebBrowser chromiumWebBrowser, IBrowser browser);

        bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback);

        bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback);

        bool OnQuotaRequest(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, long newSize, IRequestCallback callback);

        bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback);
    }

    public interface IResourceRequestHandler
    {
        CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback);
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);

        bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);

        void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame);

        bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }

    public interface ILifeSpanHandler
    {
        bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);

        void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser);

        bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser);

        void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser);
    }

    public abstract class CefSettingsBase
    {
        public string CachePath { get; set; }

        public bool PersistSessionCookies { get; set; }

        public string AcceptLanguageList { get; set; }
    }

    /// <summary>
    /// The browser engine: nothing to start in this stand-in
    /// </summary>
    public static class Cef
    {
        /// <summary>
        /// Initialize has an empty body here, so no engine starts. The real Cef.Initialize sets up
        /// Chromium with these settings before any browser control can work.
        /// </summary>
        public static void Initialize(CefSettingsBase settings)
        {
        }
    }

    /// <summary>
    /// Both extensions are empty in this stub. In CefSharp, ShowDevTools opens the Chromium
    /// developer tools window for the browser and CloseDevTools closes it.
    /// </summary>
    public static class WebBrowserExtensions
    {
        public static void ShowDevTools(this IWebBrowser browser)
        {
        }

        public static void CloseDevTools(this IWebBrowser browser)
        {
        }
    }
}

namespace CefSharp.Handler
{
    /// <summary>
    /// Base of the resource request handlers: the browser calls the interface, which hands on to the overridable method
    /// </summary>
    public class ResourceRequestHandler : IResourceRequestHandler
    {
        CefReturnValue IResourceRequestHandler.OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            return OnBeforeResourceLoad(chromiumWebBrowser, browser, frame, request, callback);
        }

        protected virtual CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            return CefReturnValue.Continue;
        }
    }
}

namespace CefSharp.Wpf
{
    public class CefSettings : CefSettingsBase { }

    /// <summary>
    /// The browser control: it keeps its address and handlers, and loads and renders nothing
    /// </summary>
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        public string Address { get; set; }

        /// <summary>
        /// This is never set, so it is always false in this stub. CefSharp reports true once the
        /// control has been disposed.
        /// </summary>
        public bool IsDisposed { get; }

        public IContextMenuHandler MenuHandler { get; set; }

        public IDownloadHandler DownloadHandler { get; set; }

        public ILifeSpanHandler LifeSpanHandler { get; set; }

        public IRequestHandler RequestHandler { get; set; }

        /// <summary>
        /// Handlers added here are dropped, so this event never fires in this stub. CefSharp raises
        /// it once the underlying browser has been created.
        /// </summary>
        public event DependencyPropertyChangedEventHandler IsBrowserInitializedChanged { add { } remove { } }

        /// <summary>
        /// This only records the url in Address. CefSharp's Load navigates the browser to the url.
        /// </summary>
        public void Load(string url)
        {
            Address = url;
        }
    }
}
