// Stand-in for the COM utilities library's HTTP protocol handler, which doesn't exist here: while
// a UtilManClass manages a protocol, every request of the process made through WebRequest.Create
// for it goes through that instance, which raises its events around the real request.
namespace ComUtilitiesLib
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;

    public delegate void _IUtilManEvents_OnStartManagedAPPEventHandler(
        string URL, string RequestHeaders, string PostData, string PostDataMime,
        object pDispManagedAppBrigde,
        bool bNeedFileName,
        ref string sLocalFileName,
        ref bool bClientHandled,
        bool bAsynchDownload,
        ref bool bCancelDownload);

    public delegate void _IUtilManEvents_ManagedAppOnResponseEventHandler(string sURL, string sResponseHeaders, string sRedirectedUrl, string sRedirectHeaders, ref bool Cancel);

    public delegate void _IUtilManEvents_ManagedAppDataFullyReadEventHandler(string sURL);

    public class UtilManClass
    {
        private static UtilManClass _http;
        private static UtilManClass _https;

        static UtilManClass()
        {
            WebRequest.RegisterPrefix("http://", new Protocol());
            WebRequest.RegisterPrefix("https://", new Protocol());
        }

        public event _IUtilManEvents_OnStartManagedAPPEventHandler OnStartManagedAPP;
        public event _IUtilManEvents_ManagedAppOnResponseEventHandler ManagedAppOnResponse;
        public event _IUtilManEvents_ManagedAppDataFullyReadEventHandler ManagedAppDataFullyRead;

        public int HWNDInternetExplorerServer { get; set; }

        public bool HTTPprotocolManaged
        {
            get { return _http == this; }
            set { _http = value ? this : _http == this ? null : _http; }
        }

        public bool HTTPSprotocolManaged
        {
            get { return _https == this; }
            set { _https = value ? this : _https == this ? null : _https; }
        }

        /// <summary>
        /// Hands a request to the instance that manages its protocol, or to the plain
        /// HttpWebRequest when none does.
        /// </summary>
        private class Protocol : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                UtilManClass manager = uri.Scheme == Uri.UriSchemeHttps ? _https : _http;
                return manager == null ? WebRequest.CreateDefault(uri) : new ManagedRequest(manager, uri);
            }
        }

        private class ManagedRequest : WebRequest
        {
            private readonly UtilManClass _manager;
            private readonly Uri _uri;

            public ManagedRequest(UtilManClass manager, Uri uri)
            {
                _manager = manager;
                _uri = uri;
            }

            public override Uri RequestUri
            {
                get { return _uri; }
            }

            /// <summary>
            /// The response waits until the handlers of ManagedAppOnResponse return, and its
            /// whole body is read before ManagedAppDataFullyRead; an error status is a response
            /// like any other.
            /// </summary>
            public override WebResponse GetResponse()
            {
                string url = _uri.AbsoluteUri;
                string localFileName = null;
                bool clientHandled = false, cancel = false;
                if (_manager.OnStartManagedAPP != null)
                    _manager.OnStartManagedAPP(url, "", null, null, null, false, ref localFileName, ref clientHandled, false, ref cancel);
                if (cancel)
                    throw new WebException(url + " was cancelled", WebExceptionStatus.RequestCanceled);

                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)WebRequest.CreateDefault(_uri).GetResponse();
                }
                catch (WebException e) when (e.Response != null)
                {
                    response = (HttpWebResponse)e.Response;
                }

                using (response)
                {
                    StringBuilder headers = new StringBuilder();
                    headers.AppendFormat("HTTP/{0} {1} {2}\r\n", response.ProtocolVersion, (int)response.StatusCode, response.StatusDescription);
                    foreach (string name in response.Headers.AllKeys)
                        headers.AppendFormat("{0}: {1}\r\n", name, response.Headers[name]);

                    string redirectedUrl = response.ResponseUri == _uri ? "" : response.ResponseUri.AbsoluteUri;
                    if (_manager.ManagedAppOnResponse != null)
                        _manager.ManagedAppOnResponse(url, headers.ToString(), redirectedUrl, "", ref cancel);
                    if (cancel)
                        throw new WebException(url + " was cancelled", WebExceptionStatus.RequestCanceled);

                    MemoryStream body = new MemoryStream();
                    response.GetResponseStream().CopyTo(body);
                    body.Position = 0;
                    if (_manager.ManagedAppDataFullyRead != null)
                        _manager.ManagedAppDataFullyRead(url);

                    return new ManagedResponse(body);
                }
            }
        }

        private class ManagedResponse : WebResponse
        {
            private readonly Stream _body;

            public ManagedResponse(Stream body)
            {
                _body = body;
            }

            public override Stream GetResponseStream()
            {
                return _body;
            }
        }
    }
}
