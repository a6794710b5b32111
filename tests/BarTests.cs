using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using iexplore;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Galsavo.LatencySimulator.Tests
{
    /// <summary>
    /// The jobs of the bar, run in the browser stand-in over a page served from loopback: a
    /// document in each folder with three pictures of different sizes.
    /// </summary>
    public class BarTests
    {
        /// <summary>
        /// Keyed by file name alone, so /watch/b.png and /warm/b.png are both 20,000 zero bytes.
        /// </summary>
        static readonly Dictionary<string, int> PictureSizes = new Dictionary<string, int> { { "a.png", 1000 }, { "b.png", 20000 }, { "c.png", 60000 } };
        /// <summary>
        /// Requests per absolute path, written by the listener thread and read by the test thread,
        /// hence the locks in Serve and ServedCount.
        /// </summary>
        static readonly Dictionary<string, int> Served = new Dictionary<string, int>();
        static readonly string Site;

        static BarTests()
        {
            // Gives the process a fresh, empty config home in the temp folder. It also puts the
            // test output folder first on PATH, so programs started by name, such as RunDll32.exe
            // by CacheClearer, are looked for there first.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName);
            Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            ReloadSettings();

            // Binding to port 0 lets the system pick a free port, which is read back and released
            // for the HttpListener to claim.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Site = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(Site);
            listener.Start();
            // Answers one request at a time for the life of the test process; as a background
            // thread it doesn't keep the process alive.
            new Thread(() =>
            {
                while (true)
                    Serve(listener.GetContext());
            }) { IsBackground = true }.Start();
        }

        static void Serve(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            // Counts before answering, so a count already includes a request whose response is
            // still being written.
            lock (Served)
                Served[path] = ServedCount(path) + 1;

            // A path ending in a slash, such as /warm/, is a document; any other path is a picture
            // looked up by file name, so /warm/c.png gives 60,000 zero bytes.
            bool document = path.EndsWith("/");
            byte[] body = document ? Encoding.UTF8.GetBytes("<img src=\"a.png\"><img src=\"b.png\"><img src=\"c.png\">") : new byte[PictureSizes[Path.GetFileName(path)]];
            context.Response.ContentType = document ? "text/html" : "image/png";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static int ServedCount(string path)
        {
            lock (Served)
                return Served.ContainsKey(path) ? Served[path] : 0;
        }

        static void ReloadSettings()
        {
            // Nulls SimulatorSettings' private static _instance by reflection. The first test
            // relies on the frame built next listing the profiles of whatever Settings.xml is
            // present at that moment.
            typeof(SimulatorSettings).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        static void WithFrame(string folder, Action<Frame> test)
        {
            // A null folder opens the frame on no page; otherwise the frame navigates to Site +
            // folder + "/" while it is being built.
            Frame frame = new Frame(folder == null ? null : Site + folder + "/");
            frame.Show();
            try
            {
                test(frame);
            }
            finally
            {
                // Closing runs the frame's OnFormClosed, which closes and detaches the bar, even
                // when the test has failed.
                frame.Close();
            }
        }

        /// <summary>
        /// Runs the frame's messages until the condition holds, for 30 seconds at the most.
        /// </summary>
        static bool Pump(Func<bool> condition)
        {
            // DoEvents lets the frame's timers and posted messages run on this thread while the
            // browser loads on its own thread. The condition is tested once more after the loop,
            // so one that turned true during the last wait still passes.
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        static Control Find(Frame frame, string name)
        {
            // Searches nested controls too; a name that isn't found throws here rather than giving
            // null.
            return frame.Bar.Controls.Find(name, true)[0];
        }

        static T Field<T>(Frame frame, string name)
        {
            // Reads a private instance field of the bar by name; the cast throws if the field
            // holds another type.
            return (T)typeof(LatencyToolbar).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Bar);
        }

        static bool Loaded(Frame frame, int requests)
        {
            Control label = Find(frame, "PageLoadTimeLabel");
            // This also matches text left by an earlier load with the same count. Callers that
            // reload therefore either wait for a different count, or first wait for the server to
            // see the new requests.
            return Pump(() => label.Text.StartsWith("Loaded in") && label.Text.EndsWith(", " + requests + " requests"));
        }

        [Fact]
        public void OpenTheBar_ListsTheProfilesOfSettingsXml_OrTheBuiltInOnes()
        {
            string[] builtIn = { "Local Computer", "Domestic broadband", "International broadband", "International dialup" };
            Func<string[]> listed = () =>
            {
                string[] names = null;
                ReloadSettings();
                // Settings are reset before each frame is built, so the frame lists Settings.xml
                // as it stands now.
                WithFrame(null, frame => names = Array.ConvertAll(new[] { 1, 2, 3, 4 }, i => Find(frame, "Profile" + i + "RadioButton").Text));
                return names;
            };
            Assert.Equal(builtIn, listed());

            string settings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Galsavo\Latency Simulator", "Settings.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(settings));
            StringBuilder profiles = new StringBuilder();
            for (int i = 1; i <= 4; i++)
                profiles.Append("<LatencyProfile><Name>Mine " + i + "</Name><Description>Mine</Description></LatencyProfile>");
            File.WriteAllText(settings, "<SimulatorSettings><IndirectionFactor>1</IndirectionFactor><Profiles>" + profiles + "</Profiles></SimulatorSettings>");
            Assert.Equal(new[] { "Mine 1", "Mine 2", "Mine 3", "Mine 4" }, listed());

            // Unclosed XML, from which the bar is expected to fall back to the built-in names.
            File.WriteAllText(settings, "<SimulatorSettings><Profiles>");
            Assert.Equal(builtIn, listed());
            // Deleting the file and resetting the settings leaves the built-in profiles for the
            // tests that follow.
            File.Delete(settings);
            ReloadSettings();
        }

        [Fact]
        public void ChooseAProfile_DelaysEachResponseByItsInitialLatencyDistanceAndBandwidth()
        {
            WithFrame(null, frame =>
            {
                ((RadioButton)Find(frame, "Profile2RadioButton")).Checked = true;
                frame.Navigate(Site + "profile/");
                // Four requests: the document and its three pictures.
                Assert.True(Loaded(frame, 4));

                Dictionary<string, HttpRequestResponsePair> log = Field<PageLoadObserver>(frame, "_observer").HttpLog;
                // From a.png to b.png, the extra 19,000 bytes add 73 ms; from b.png to c.png, the
                // extra 40,000 bytes add 152 ms, about 3.8 ms per 1,000 bytes either way.
                Assert.Equal(182, log[Site + "profile/a.png"].AppliedLatency);
                Assert.Equal(255, log[Site + "profile/b.png"].AppliedLatency);
                Assert.Equal(407, log[Site + "profile/c.png"].AppliedLatency);
                HttpRequestResponsePair c = log[Site + "profile/c.png"];
                // The delay has to show in the timing too: c.png's last byte comes at least its
                // applied 407 ms after its request.
                Assert.True((c.ResponseLastByte - c.RequestTime).TotalMilliseconds >= 407);
            });
        }

        [Fact]
        public void WatchAPageLoad_TimesCountsAndDrawsEachResponse()
        {
            WithFrame("watch", frame =>
            {
                // The frame's BeforeNavigate handler fills the address box before the load starts.
                Assert.Equal(Site + "watch/", frame.AddressBox.Text);
                Assert.True(Loaded(frame, 4));

                PageLoadObserver observer = Field<PageLoadObserver>(frame, "_observer");
                Assert.All(observer.HttpLog.Values, r =>
                {
                    // No profile radio button is touched in this test, and no latency is expected.
                    Assert.Equal(0, r.AppliedLatency);
                    Assert.InRange(r.ResponseFirstByte, r.RequestTime, r.ResponseLastByte);
                });

                // Bars are 8 pixels high with a gap of 1, in the order of their requests; hovering
                // over the fourth shows its URL once it is drawn.
                Control waterfall = Find(frame, "waterfallGraph1");
                Assert.True(Pump(() =>
                {
                    // OnMouseMove is protected, so it is invoked by reflection. With rows at 0-7,
                    // 9-16, 18-25 and 27-34, y = 31 falls on the fourth bar: the document is first
                    // and c.png fourth.
                    typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(waterfall, new object[] { new MouseEventArgs(MouseButtons.None, 0, 1, 31, 0) });
                    return Field<ToolTip>(frame, "toolTip1").GetToolTip(waterfall) == Site + "watch/c.png";
                }));
            });
        }

        [Fact]
        public void ReloadWarm_RequestsOnlyTheDocumentAgain()
        {
            WithFrame("warm", frame =>
            {
                Assert.True(Loaded(frame, 4));
                ((Button)Find(frame, "ReloadWarmButton")).PerformClick();
                Assert.True(Loaded(frame, 1));
                // The document has been served twice, while c.png stays at the one request of the
                // first load.
                Assert.Equal(2, ServedCount("/warm/"));
                Assert.Equal(1, ServedCount("/warm/c.png"));
            });
        }

        [Fact]
        public void ReloadCold_ClearsTheCacheAndRequestsEverythingAgain()
        {
            WithFrame("cold", frame =>
            {
                Assert.True(Loaded(frame, 4));
                ((Button)Find(frame, "ReloadColdButton")).PerformClick();
                // Loaded alone could match the label left by the first load, which also counted 4
                // requests. Waiting first for c.png, the last resource fetched, to be served again
                // ensures the second load has got that far. Resources are fetched in order, so
                // a.png has been served twice by then.
                Assert.True(Pump(() => ServedCount("/cold/c.png") == 2));
                Assert.True(Loaded(frame, 4));
                Assert.Equal(2, ServedCount("/cold/a.png"));
            });
        }

        [Fact]
        public void ClickingTheLogo_NavigatesToTheWebSite()
        {
            WithFrame(null, frame =>
            {
                // The navigation is cancelled, so that no request leaves this machine.
                frame.Browser.BeforeNavigate += (string url, int flags, string target, ref object postData, string headers, ref bool cancel) => cancel = true;
                // OnClick is protected and invoked by reflection. The frame added its own
                // BeforeNavigate handler in its constructor, before the cancelling one, so that
                // handler still writes the URL into the address box.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find(frame, "logoImage"), new object[] { EventArgs.Empty });
                Assert.StartsWith("http://www.galsavo.example/", frame.AddressBox.Text);
            });
        }

        [Fact]
        public void HidingOrDetachingTheBar_StopsObserving_AndShowingItStartsAgain()
        {
            WithFrame(null, frame =>
            {
                PageLoadObserver observer = Field<PageLoadObserver>(frame, "_observer");
                ((RadioButton)Find(frame, "Profile4RadioButton")).Checked = true;
                frame.Bar.ShowDW(false);
                Assert.False(observer.IsObserving);

                // The page still loads while the bar is hidden, as the server's count shows, yet
                // the observer logs none of it.
                frame.Navigate(Site + "hidden/");
                Assert.True(Pump(() => ServedCount("/hidden/c.png") == 1));
                Assert.Empty(observer.HttpLog);

                frame.Bar.ShowDW(true);
                Assert.True(observer.IsObserving);
                // Detaching with a null site stops observing as well, while the bar stays shown.
                frame.Bar.SetSite(null);
                Assert.False(observer.IsObserving);
            });
        }
    }
}
