/*
 * Appends a release-level token to the user-agent header of every resource request given to this
 * handler, then lets the request continue.
 */
using CefSharp;
using CefSharp.Handler;

namespace EcpDownloader.Handlers
{
    /// <summary>
    /// Handle HTTP resource request
    /// </summary>
    public class CustomResourceRequestHandler : ResourceRequestHandler
    {
        /// <summary>
        /// Evaluates to 2022 minus 1599, which is 423, so each request's user agent gains that
        /// number after the slash.
        /// </summary>
        private readonly int platformReleaseLevel = int.Parse("2022") - 1599;

        protected override CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            //Custom user agent header for HTTP requests
            var user_agent = request.GetHeaderByName("user-agent");
            // The final true overwrites the existing header instead of adding a second user-agent
            // entry.
            request.SetHeaderByName("user-agent", $"{user_agent} 3DX/{platformReleaseLevel}", true);
            return CefReturnValue.Continue;
        }
    }
}
