/*
 * Shows a one-line page-load status in a label driven by a PageLoadObserver. Setting Observer
 * subscribes to its PageLoadStart event, and each start launches a background thread. Every 500 ms
 * that thread writes the elapsed whole seconds and the HttpLog count, until the observer stops
 * loading or stops observing. It then writes a final time rounded to one decimal. All label writes
 * go through Invoke onto the UI thread, and any failure there is swallowed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galsavo.LatencySimulator.Controls
{
    class ProgressIndicator : UserControl
    {
        PageLoadObserver _observer;
        private Label PageLoadTimeLabel;
        private System.ComponentModel.IContainer components = null;

        public ProgressIndicator()
        {
            InitializeComponent();
        }

        public PageLoadObserver Observer
        {
            set
            {
                // A null value is ignored, so the control keeps any observer it already had.
                if (value == null)
                    return;

                _observer = value;
                // Each assignment adds one more handler to the new observer.
                _observer.PageLoadStart += new EventHandler(Observer_PageLoadStart);
            }
        }

        void Observer_PageLoadStart(object sender, EventArgs e)
        {
            // The polling loop sleeps, so it runs on its own thread to keep the UI responsive; a
            // thread is started for every load start.
            new System.Threading.Thread(new System.Threading.ThreadStart(UpdateControl)).Start();
        }

        public void Clear()
        {
            SafeUpdateLabel("");
        }

        void UpdateControl()
        {
            while (_observer.PageIsLoading && _observer.IsObserving)
            {
                // The cast truncates: a load begun 3.27 s ago shows "3 secs", while the final
                // message below shows 3.3.
                SafeUpdateLabel(String.Format("Loading... {0} secs, {1} requests",
                                              (int)new TimeSpan(System.DateTime.Now.Ticks - _observer.PageStartTime.Ticks).TotalSeconds, 
                                              _observer.HttpLog.Count));
                System.Threading.Thread.Sleep(500);
            }

            SafeUpdateLabel(String.Format("Loaded in {0} secs, {1} requests", 
                                          Math.Round(new TimeSpan(System.DateTime.Now.Ticks - _observer.PageStartTime.Ticks).TotalSeconds, 1),
                                          _observer.HttpLog.Count));
        }

        private void SafeUpdateLabel(string text)
        {
            try
            {
                // This runs on the polling thread, so Invoke marshals the write to the UI thread
                // and waits for it to finish.
                Invoke((MethodInvoker) (() => PageLoadTimeLabel.Text = text));
            }
            //Control has been disposed
            catch (Exception)
            {
            }           
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.PageLoadTimeLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // PageLoadTimeLabel
            // 
            this.PageLoadTimeLabel.BackColor = System.Drawing.SystemColors.Window;
            this.PageLoadTimeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PageLoadTimeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PageLoadTimeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PageLoadTimeLabel.Location = new System.Drawing.Point(0, 0);
            this.PageLoadTimeLabel.Name = "PageLoadTimeLabel";
            this.PageLoadTimeLabel.Size = new System.Drawing.Size(203, 26);
            this.PageLoadTimeLabel.TabIndex = 17;
            this.PageLoadTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ProgressIndicator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PageLoadTimeLabel);
            this.Name = "ProgressIndicator";
            this.Size = new System.Drawing.Size(203, 26);
            this.ResumeLayout(false);
        }
    }
}
