/*
 * Implements the browser's request callbacks. Navigation is cancelled for any host outside the
 * configured allow list, and every resource request gets a new CustomResourceRequestHandler.
 * Authentication, certificate-error, quota and client-certificate callbacks all dispose their
 * callback and return false. The remaining callbacks do nothing.
 */
using CefSharp;
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Configuration;

namespace EcpDownloader.Handlers
{
    /// <summary>
    /// Process request of CEF so like above resource request handler class but the oppsite side
    /// </summary>
    internal class RequestHandler : IRequestHandler
    {
        public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            var host = new Uri(request.Url).Host;
            return ConfigurationManager.AppSettings.Get("DomainAllowList").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Where(allowed => host == allowed || host.EndsWith("." + allowed)).FirstOrDefault() == null;
        }

        /// <summary>
        /// A new handler per request; it holds only its computed constant, so instances are
        /// interchangeable.
        /// </summary>
        public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            //Build and return your custom implementation of IResourceRequestHandler.
            return new CustomResourceRequestHandler();
        }

        public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public bool OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            // False lets the browser apply its default handling to links opened from a tab.
            return false;
        }

        public void OnPluginCrashed(IWebBrowser chromiumWebBrowser, IBrowser browser, string pluginPath)
        {
        }

        public void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status)
        {
        }

        public void OnRenderViewReady(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            // Disposing the callback without continuing and returning false cancels the
            // authentication request.
            callback.Dispose();
            return false;
        }

        public bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            // With false and no continuation, the request with the certificate error is cancelled.
            callback.Dispose();
            return false;
        }

        public bool OnQuotaRequest(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
        {
            // The storage quota request is denied.
            callback.Dispose();
            return false;
        }

        public bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            // False hands client-certificate selection back to CEF's default handling.
            callback.Dispose();
            return false;
        }
    }
}
