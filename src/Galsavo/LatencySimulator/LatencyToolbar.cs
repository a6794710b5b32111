/*
 * Hosts the latency simulator as a vertical band inside the browser. The constructor fills the
 * four profile radio buttons from LatencyProfile and creates one PageLoadObserver, shared with the
 * waterfall graph and the progress indicator. When the host process is explorer.exe, it disables
 * everything. Attach, show, hide and close calls from the host start or stop observing the
 * Browser, and _simulationRunning keeps starts and stops paired. The reload buttons navigate again
 * to the current URL, the cold one after clearing the cache.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

using SHDocVw;
using BandObjectsLib;

namespace Galsavo.LatencySimulator
{
	/// <summary>
	/// IE Toolbar host window.
	/// </summary>
	[Guid(Constants.ToolbarGuid)]
	[BandObject("Galsavo Latency Simulator", BandObjectStyle.Vertical, HelpText="Galsavo Latency Simulator")]
    public partial class LatencyToolbar : BandObject
	{
        /// <summary>
        /// The one observer shared by this toolbar and both child views; profile choices are
        /// written into it.
        /// </summary>
        PageLoadObserver _observer;
        /// <summary>
        /// Set only after StartObserving and the view clears succeed, so a failed start leaves it
        /// false and a later call retries.
        /// </summary>
        bool _simulationRunning = false;
        /// <summary>
        /// Set only in the constructor; once true, StartSimulation and StopSimulation do nothing.
        /// </summary>
        bool _hostIsWindowsExplorer;

        public LatencyToolbar()
		{
            // Any failure here is only written to debug output, so the control can end up partly
            // set up.
            try
            {
                InitializeComponent();

                Title = "Galsavo Latency Simulator";

                this.Profile4RadioButton.CheckedChanged += new System.EventHandler(radioButtonLatency_CheckedChanged);
                this.Profile2RadioButton.CheckedChanged += new System.EventHandler(radioButtonLatency_CheckedChanged);
                this.Profile1RadioButton.CheckedChanged += new System.EventHandler(radioButtonLatency_CheckedChanged);
                this.Profile3RadioButton.CheckedChanged += new System.EventHandler(radioButtonLatency_CheckedChanged);
                this.Profile4RadioButton.CheckedChanged += new System.EventHandler(radioButtonLatency_CheckedChanged);

                // These replace the designer's texts with the names and descriptions from
                // LatencyProfile.
                Profile1RadioButton.Text = LatencyProfile.Profile1.Name;
                Profile1Label.Text = LatencyProfile.Profile1.Description;

                Profile2RadioButton.Text = LatencyProfile.Profile2.Name;
                Profile2Label.Text = LatencyProfile.Profile2.Description;

                Profile3RadioButton.Text = LatencyProfile.Profile3.Name;
                Profile3Label.Text = LatencyProfile.Profile3.Description;

                Profile4RadioButton.Text = LatencyProfile.Profile4.Name;
                Profile4Label.Text = LatencyProfile.Profile4.Description;

                // The views get the observer before any browser is attached, so their event
                // handlers are already in place when observing starts.
                _observer = new PageLoadObserver();
                waterfallGraph1.Observer = _observer;
                waterfallGraph1.ToolTip = toolTip1;
                progressIndicator1.Observer = _observer;

                // The module name is compared case-insensitively.
                if (string.Equals(Process.GetCurrentProcess().MainModule.ModuleName, "explorer.exe", StringComparison.OrdinalIgnoreCase))
                {
                    Enabled = false;
                    _hostIsWindowsExplorer = true;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
            }
		}


		/// <summary>
		/// Occurs when the toolbar window is associated with a shell browser.
		/// </summary>
		protected override void OnExplorerAttached(EventArgs ea)
		{
            try
            {
                // A null Browser means the band was detached, so observing stops.
                if (Browser == null)
                {
                    StopSimulation();
                    return;
                }

                StartSimulation();

                // If a page is already loading at attach time, the start is signalled by hand so
                // the views track that load too.
                if (Browser.ReadyState != tagREADYSTATE.READYSTATE_COMPLETE)
                    _observer.OnPageLoadStart();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
            }
		}

        /// <summary>
        /// Maps whichever button raised CheckedChanged to its profile, without looking at its
        /// Checked state.
        /// </summary>
        private void radioButtonLatency_CheckedChanged(object sender, EventArgs e)
        {
            if (sender == Profile1RadioButton)
            {
                _observer.CurrentProfile = LatencyProfile.Profile1;
            }
            if (sender == Profile2RadioButton)
            {
                _observer.CurrentProfile = LatencyProfile.Profile2;
            }
            else if (sender == Profile3RadioButton)
            {
                _observer.CurrentProfile = LatencyProfile.Profile3;
            }
            else if (sender == Profile4RadioButton)
            {
                _observer.CurrentProfile = LatencyProfile.Profile4;
            }
        }

        private void ReloadColdButton_Click(object sender, EventArgs e)
        {
            try
            {
                // DoEvents lets the status text paint before CacheClearer.Clear blocks the UI
                // thread.
                Browser.StatusText = "Clearing cache...";
                Application.DoEvents();

                CacheClearer.Clear();
            }
            catch (Exception x)
            {
                Debug.WriteLine(x.Message);
            }
            finally
            {
                // In finally, so the page reloads even if clearing the cache throws.
                Navigate(Browser.LocationURL);
            }
        }

        private void ReloadWarmButton_Click(object sender, EventArgs e)
        {
            Navigate(Browser.LocationURL);
        }

        private void Navigate(string url)
        {
            // A load still in progress is stopped, with a 300 ms pause, before the new navigation
            // is issued.
            if (Browser.ReadyState != tagREADYSTATE.READYSTATE_COMPLETE)
            {
                Browser.Stop();
                Thread.Sleep(300);
            }

            // Navigate2 takes its arguments as ref object; the shared null fills the flags, target
            // frame, post data and headers.
            object o = null;
            object address = url;
            Browser.Navigate2(ref address, ref o, ref o, ref o, ref o);
        }

        private void StartSimulation()
        {
            try
            {
                if (_simulationRunning || _hostIsWindowsExplorer)
                    return;

                // Starts observing with the browser and its shell window handle, then resets both
                // views for a fresh measurement.
                _observer.StartObserving(Browser, ShellBrowserWindowHwnd);
                waterfallGraph1.Clear();
                progressIndicator1.Clear();

                _simulationRunning = true;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
            }
        }

        private void StopSimulation()
        {
            try
            {
                if (!_simulationRunning || _hostIsWindowsExplorer)
                    return;

                _observer.StopObserving();
                _simulationRunning = false;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
            }
        }


		/// <summary>
		/// Occurs when the toolbar window is shown or hidden.
		/// </summary>
		public override void ShowDW(bool fShow)
		{
            // Observing is started or stopped before the base class handles the show or hide.
            if (!fShow)
                StopSimulation();
            else
                StartSimulation();

			base.ShowDW(fShow);
		}


		/// <summary>
		/// Occurs when the toolbar window is closed.
		/// </summary>
		public override void CloseDW(uint dwReserved)
		{
            // Observing stops before the base class closes the window.
            StopSimulation();

			base.CloseDW(dwReserved);
		}

        /// <summary>
        /// Navigates the hosted browser to a fixed address when the logo is clicked.
        /// </summary>
        private void logoImage_Click(object sender, EventArgs e)
        {
            object address = "http://www.galsavo.example/?utm_source=app&utm_medium=logo&utm_campaign=latency%2Bsimulator";

            object o = null;
            Browser.Navigate2(
                ref address,
                ref o,
                ref o,
                ref o,
                ref o);
        }
    }
}
