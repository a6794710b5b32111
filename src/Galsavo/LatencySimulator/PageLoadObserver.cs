namespace Galsavo.LatencySimulator
{
    using System;
    using System.Runtime.InteropServices;
    using SHDocVw;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;
    using ComUtilitiesLib;

    internal delegate void PageLoadCompleteHandler(TimeSpan LoadTime);

    /// <summary>
    /// Tracks one top-level page load at a time: it logs its requests and responses by URL, delays
    /// each response by CurrentProfile, and reports the total load time.
    /// </summary>
    class PageLoadObserver
    {
        internal event EventHandler PageLoadStart;
        internal event PageLoadCompleteHandler PageLoadComplete;
        internal event EventHandler ResponseReceived;

        private UtilManClass _comUtilLib;
        private IntPtr _shellBrowserHwnd;
        private WebBrowserClass _browser;
        private DateTime _lastProgress = DateTime.MinValue;

        public LatencyProfile CurrentProfile { get; set; }
        /// <summary>
        /// Keyed by URL, so a URL requested twice on one page keeps only its first entry.
        /// </summary>
        public Dictionary<string, HttpRequestResponsePair> HttpLog { get; private set; }
        public DateTime PageStartTime { get; private set; }
        public bool PageIsLoading { get; private set; }
        public bool IsObserving { get; private set; }
        public string Url
        {
            get
            {
                return _browser.LocationURL;
            }
        }

        #region COM interop

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter,
         string lpszClass, string lpszWindow);

        #endregion

        public PageLoadObserver()
        {
            CurrentProfile = LatencyProfile.Profile1;
            HttpLog = new Dictionary<string, HttpRequestResponsePair>();
        }

        /// <summary>
        /// Joins the browser's navigation events and the COM utilities' request and response
        /// events, so that each page load is logged and delayed.
        /// </summary>
        public void StartObserving(WebBrowserClass browser, IntPtr shellBrowserHwnd)
        {
            _browser = browser;
            _shellBrowserHwnd = shellBrowserHwnd;

            _comUtilLib = new UtilManClass();
            _comUtilLib.OnStartManagedAPP += new _IUtilManEvents_OnStartManagedAPPEventHandler(ComUtilitiesLib_OnStartManagedAPP);
            _comUtilLib.ManagedAppOnResponse += new _IUtilManEvents_ManagedAppOnResponseEventHandler(ComUtilitiesLib_ManagedAppOnResponse);
            _comUtilLib.ManagedAppDataFullyRead += new _IUtilManEvents_ManagedAppDataFullyReadEventHandler(ComUtilitiesLib_ManagedAppDataFullyRead);
            SetComUtilitiesLibWindowHook();

            _browser.BeforeNavigate += new DWebBrowserEvents_BeforeNavigateEventHandler(Browser_BeforeNavigate);
            _browser.ProgressChange += new DWebBrowserEvents2_ProgressChangeEventHandler(Browser_ProgressChange);

            IsObserving = true;
        }

        /// <summary>
        /// Undoes StartObserving and turns protocol management off, so responses are no longer
        /// delayed.
        /// </summary>
        public void StopObserving()
        {
            _browser.BeforeNavigate -= new DWebBrowserEvents_BeforeNavigateEventHandler(Browser_BeforeNavigate);
            _browser.ProgressChange -= new DWebBrowserEvents2_ProgressChangeEventHandler(Browser_ProgressChange);

            _comUtilLib.OnStartManagedAPP -= new _IUtilManEvents_OnStartManagedAPPEventHandler(ComUtilitiesLib_OnStartManagedAPP);
            _comUtilLib.ManagedAppOnResponse -= new _IUtilManEvents_ManagedAppOnResponseEventHandler(ComUtilitiesLib_ManagedAppOnResponse);
            _comUtilLib.ManagedAppDataFullyRead -= new _IUtilManEvents_ManagedAppDataFullyReadEventHandler(ComUtilitiesLib_ManagedAppDataFullyRead);
            _comUtilLib.HTTPprotocolManaged = _comUtilLib.HTTPSprotocolManaged = false;

            IsObserving = false;
        }

        public void OnPageLoadStart()
        {
            // Only the HTTP flag is checked, and both flags are switched on together the first
            // time. _comUtilLib must already be set, or this throws.
            if (!_comUtilLib.HTTPprotocolManaged)
                _comUtilLib.HTTPprotocolManaged = _comUtilLib.HTTPSprotocolManaged = true;

            // State is reset before PageLoadStart is raised, so handlers see an empty log and the
            // new start time. The event passes null as its arguments.
            PageStartTime = DateTime.Now;
            PageIsLoading = true;
            HttpLog.Clear();
            if (PageLoadStart != null)
                PageLoadStart(this, null);
        }

        private void Browser_BeforeNavigate(string URL, int Flags, string TargetFrameName, ref object PostData, string Headers, ref bool Cancel)
        {
            // An empty target frame means a top-level navigation. Frame navigations neither
            // restart the timing nor clear the log.
            if (string.IsNullOrEmpty(TargetFrameName))
            {
                OnPageLoadStart();
            }
        }

        private void Browser_ProgressChange(int progress, int progressMax)
        {
            if (progress == -1)
            {
                // called throughout the lifetime of each frame
                return;
            }
                     
            _lastProgress = DateTime.Now;

            if (_browser.ReadyState == tagREADYSTATE.READYSTATE_COMPLETE)
            {
                // PageIsLoading makes PageLoadComplete fire at most once per page load.
                if (progressMax == 0 && PageIsLoading)
                {
                    PageIsLoading = false;
                    // For example, a start at 10:00:00.000 and completion at 10:00:02.500 give a
                    // LoadTime of 2.5 seconds.
                    TimeSpan LoadTime = new TimeSpan(DateTime.Now.Ticks - PageStartTime.Ticks);
                    if (PageLoadComplete != null)
                        PageLoadComplete(LoadTime);
                }
                else
                {
                    // called when an iframe has finished loading
                }
            }
        }

        // http://support.microsoft.com/kb/183235/#4a
        private void SetComUtilitiesLibWindowHook()
        {
            if (_comUtilLib != null && _comUtilLib.HWNDInternetExplorerServer == 0)
            {
                // Blocks the calling thread, polling every 50 ms, until the Internet
                // Explorer_Server window exists.
                while (_comUtilLib.HWNDInternetExplorerServer == 0)
                {
                    // The server window is a child of Shell DocObject View, which is a child of
                    // the shell browser window. Each lookup takes the first match.
                    IntPtr hwndFrame = FindWindowEx(_shellBrowserHwnd, IntPtr.Zero, "Shell DocObject View", null);
                    IntPtr hwndBrowser = FindWindowEx(hwndFrame, IntPtr.Zero, "Internet Explorer_Server", null);
                    if (hwndBrowser != IntPtr.Zero)
                    {
                        _comUtilLib.HWNDInternetExplorerServer = (int)hwndBrowser;
                        Debug.WriteLine("Reset IE server handle");
                        break;
                    }
                    Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// Every handler increments this on entry and decrements it on every exit path, so any new
        /// early return must decrement it too.
        /// </summary>
        private int _comUtilLibThreadCount = 0;

        /// <summary>
        /// Adds this request to the internal log, but does not apply latency, because the response has not yet been identified. This is
        /// called synchronously, so analyzing later responses here is the best solution.
        /// </summary>
        private void ComUtilitiesLib_OnStartManagedAPP(
            string URL, string RequestHeaders, string PostData, string PostDataMime,
            object pDispManagedAppBrigde,
            bool bNeedFileName,
            ref string sLocalFileName,
            ref bool bClientHandled,
            bool bAsynchDownload,
            ref bool bCancelDownload)
        {
            _comUtilLibThreadCount++;

            // Step 1 in COM utilities workflow, determine if the browser wants this request to be handled by COM
            // as opposed to surfaced to an event handler in the DOM
            bClientHandled = false;

            // Requests made outside a page load are neither logged nor delayed.
            if (!this.PageIsLoading)
            {
                // ignore only
                _comUtilLibThreadCount--;
                return;
            }

            Debug.WriteLine("Request " + URL);


            // Add this request to the internal log
                HttpRequestResponsePair req = new HttpRequestResponsePair(URL);

                // Skipping duplicates keeps the first entry, where Add would throw on the repeated
                // key.
                if (HttpLog.ContainsKey(URL))
                    Debug.Write(URL + " is already logged!");
                else
                    HttpLog.Add(URL, req);

            _comUtilLibThreadCount--;
        }



        /// <summary>
        /// Adds response info to the HTTP log. Note that the CancelDownload bool can cancel the download,
        /// which should be used if debug mode is active and there's already a response in the log.
        /// </summary>
        private void ComUtilitiesLib_ManagedAppOnResponse(string sURL, string sResponseHeaders, string sRedirectedUrl, string sRedirectHeaders, ref bool Cancel)
        {
            _comUtilLibThreadCount++;

            Debug.WriteLine("OnResponse " + sURL);

                // A response whose URL was never logged passes through with no delay.
                if (HttpLog.ContainsKey(sURL))
                {
                    HttpRequestResponsePair req = HttpLog[sURL];

                    // Only the first response per URL is delayed. Later responses for the same URL
                    // return at once.
                    if (req.ResponseHeaders != null)
                    {
                        _comUtilLibThreadCount--;
                        return;
                    }

                    HttpHeaders headers = new HttpHeaders(sResponseHeaders);
                    req.ResponseHeaders = headers;

                    // start at the initial latency value, ..........
                    int Added = CurrentProfile.ApplyInitialLatency();

                    // Stamped after the initial delay, so the first-byte time includes it. Video
                    // responses get only that initial delay.
                    req.ResponseFirstByte = DateTime.Now;

                    // will be ticking applied if streaming video
                    if (!headers.IsVideo)
                    {
                        // if we get here, we know we want to simulate some latency
                        // on a binary response ...

                        Added += CurrentProfile.ApplyLatency(headers.ContentLength);
                    }

                    req.ResponseLastByte = DateTime.Now;

                    // The sum of the initial delay and the content-length delay, as returned by
                    // the profile.
                    req.AppliedLatency = Added;

                }
                else
                {
                    // shouldn't get here
                    Debug.WriteLine(">> Response not in RequestResponse list!");
                }

            _comUtilLibThreadCount--;
        }

        private void ComUtilitiesLib_ManagedAppDataFullyRead(string sURL)
        {
            _comUtilLibThreadCount++;
                if (HttpLog.ContainsKey(sURL))
                {
                    HttpRequestResponsePair req = HttpLog[sURL];

                    Debug.WriteLine("DataFullyRead " + sURL);
                    // Overwrites the last-byte time set in OnResponse with the time all data was
                    // read.
                    req.ResponseLastByte = DateTime.Now;

                    if (ResponseReceived != null)
                        ResponseReceived(this, null);
                }
            _comUtilLibThreadCount--;
        }
    }
}
