// Stand-in for Internet Explorer's browser object (SHDocVw), which doesn't exist here: it loads a
// document and each src="..." that it names through WebRequest, keeping responses in a cache
// folder, and raises the events that the Latency Simulator observes.
namespace SHDocVw
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    public enum tagREADYSTATE
    {
        READYSTATE_UNINITIALIZED = 0,
        READYSTATE_LOADING = 1,
        READYSTATE_LOADED = 2,
        READYSTATE_INTERACTIVE = 3,
        READYSTATE_COMPLETE = 4
    }

    public delegate void DWebBrowserEvents_BeforeNavigateEventHandler(string URL, int Flags, string TargetFrameName, ref object PostData, string Headers, ref bool Cancel);

    public delegate void DWebBrowserEvents2_ProgressChangeEventHandler(int Progress, int ProgressMax);

    public class WebBrowserClass
    {
        /// <summary>
        /// The browser's temporary internet files.
        /// </summary>
        private static readonly string CacheFolder = Path.Combine(Path.GetTempPath(), "Temporary Internet Files");

        /// <summary>
        /// Identifies the load in progress; a load whose token is no longer current has been stopped.
        /// </summary>
        private object _load;

        public event DWebBrowserEvents_BeforeNavigateEventHandler BeforeNavigate;
        public event DWebBrowserEvents2_ProgressChangeEventHandler ProgressChange;

        public string LocationURL { get; private set; }
        public string StatusText { get; set; }

        /// <summary>
        /// Nothing is loading until the first navigation.
        /// </summary>
        public tagREADYSTATE ReadyState { get; private set; } = tagREADYSTATE.READYSTATE_COMPLETE;

        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            string url = (string)URL;
            bool cancel = false;
            if (BeforeNavigate != null)
                BeforeNavigate(url, 0, "", ref PostData, "", ref cancel);
            if (cancel)
                return;

            object load = new object();
            _load = load;
            LocationURL = url;
            ReadyState = tagREADYSTATE.READYSTATE_LOADING;
            new Thread(() => Load(url, load)) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _load = null;
        }

        private void Load(string url, object load)
        {
            List<string> resources = new List<string> { url };

            for (int i = 0; i < resources.Count && _load == load; i++)
            {
                try
                {
                    byte[] body = Fetch(resources[i], i == 0);
                    if (i == 0)
                    {
                        foreach (Match src in Regex.Matches(Encoding.UTF8.GetString(body), "src=\"([^\"]*)\""))
                            resources.Add(new Uri(new Uri(url), src.Groups[1].Value).AbsoluteUri);
                    }
                }
                catch (Exception e)
                {
                    StatusText = e.Message + ": " + resources[i];
                }

                if (_load == load && ProgressChange != null)
                    ProgressChange(i + 1, resources.Count);
            }

            if (_load != load)
                return;

            ReadyState = tagREADYSTATE.READYSTATE_COMPLETE;
            if (ProgressChange != null)
                ProgressChange(resources.Count, 0);
        }

        /// <summary>
        /// Takes a cached resource from the cache folder with no request, unless it must be
        /// requested, as the document always is.
        /// </summary>
        private static byte[] Fetch(string url, bool request)
        {
            string cached = Path.Combine(CacheFolder, Uri.EscapeDataString(url));
            if (!request && File.Exists(cached))
                return File.ReadAllBytes(cached);

            byte[] body;
            using (WebResponse response = WebRequest.Create(url).GetResponse())
            using (MemoryStream stream = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(stream);
                body = stream.ToArray();
            }

            Directory.CreateDirectory(CacheFolder);
            File.WriteAllBytes(cached, body);
            return body;
        }
    }
}
