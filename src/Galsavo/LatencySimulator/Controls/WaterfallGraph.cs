/*
 * Draws a waterfall chart of the HTTP requests tracked by a PageLoadObserver, one row per request
 * sorted by request time. Each row has a green bar from request to first byte and a blue bar from
 * first byte to last byte. Assigning Observer subscribes to its events: page-load start clears the
 * chart, and each response triggers a repaint and scrolls the parent to the end on the UI thread.
 * Painting rebuilds the request list under _lockObj and resizes the control to fit. Mouse movement
 * maps the pointer row back to that list to show the URL as a tooltip.
 */
namespace Galsavo.LatencySimulator.Controls {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    internal class WaterfallGraph : UserControl {
        private PageLoadObserver _observer = null;
        /// <summary>
        /// Guards _requests, which painting rebuilds while page-start events may clear it.
        /// </summary>
        private object _lockObj = new object();
        private List<HttpRequestResponsePair> _requests = null;

        private System.ComponentModel.IContainer components = null;
        private ToolTip _toolTip;

        public WaterfallGraph() {
            InitializeComponent();
            
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // Double buffering with all painting in WM_PAINT stops the bars flickering on the
            // frequent repaints caused by arriving responses.
            MouseMove += new MouseEventHandler(WaterfallGraph_MouseMove);
        }


        public ToolTip ToolTip {
            set {
                _toolTip = value;
            }
        }

        public PageLoadObserver Observer {
            set {
                // Null is ignored, so an existing observer subscription is kept.
                if (value == null)
                    return;
                
                this._observer = value;
                this._observer.PageLoadStart += new EventHandler(Observer_PageLoadStart);
                this._observer.ResponseReceived +=new EventHandler(Observer_ResponseReceived);
            }
        }


        void Observer_PageLoadStart(object sender, EventArgs e) {
            Clear();
        }

        /// <summary>
        /// Clears out the waterfall display
        /// </summary>
        public void Clear() {
            lock (_lockObj) {
                if (_requests != null)
                    _requests.Clear();
            }

            // Invalidating the parent and its children repaints the now empty chart.
            Parent.Invalidate(true);
        }


        /// <summary>
        /// Row height in pixels; rows are laid out with a pitch of BarHeight + 1, leaving a
        /// one-pixel gap between bars.
        /// </summary>
        int _BarHeight;

        [System.ComponentModel.Browsable(true)]
        public int BarHeight {
            get { return _BarHeight; }
            set { _BarHeight = value; }
        }

        /// <summary>
        /// Pixels per second of elapsed time since the page started.
        /// </summary>
        int _HorizontalScale;

        [System.ComponentModel.Browsable(true)]
        public int HorizontalScale {
            get { return _HorizontalScale; }
            set { _HorizontalScale = value; }
        }


        private void WaterfallGraph_MouseMove(object sender, MouseEventArgs e) {

            if (_toolTip == null || _requests == null)
                return;

            // Converts the pointer Y into a row, e.g. BarHeight 10 and Y 25 give 25 / 11 = 2, the
            // third row; rows match list positions because painting advances the index for every
            // request.
            int index = e.Location.Y / (BarHeight + 1);

            if (index >= 0 && index < _requests.Count) {
                _toolTip.SetToolTip(this, _requests[index].Url);
            }
        }

        void Observer_ResponseReceived(object sender, EventArgs e) {
            // Responses arrive on other threads, so the update is marshalled to the UI thread.
            BeginInvoke((MethodInvoker)(() => {
                Parent.Invalidate(true);
                UpdateControlScrollers();
            }));
        }


        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            ManualPaint(e.Graphics);
        }

        private void ManualPaint(Graphics gfx) {
            lock (_lockObj) {
                if (_observer == null)
                    return;

                try {
                    List<RectangleF> startToFirstByte = new List<RectangleF>();
                    List<RectangleF> firstByteToLastByte = new List<RectangleF>();

                    long ticks = _observer.PageStartTime.Ticks;
                    int index = 0;
                    float maxx = 0;
                    
                    // The list is rebuilt on every paint from the observer's log and sorted so the
                    // earliest request is the top row.
                    _requests = new List<HttpRequestResponsePair>( _observer.HttpLog.Values );
                    _requests.Sort((a1, a2) => a1.RequestTime.CompareTo(a2.RequestTime));

                    foreach (HttpRequestResponsePair r in _requests) {
                        if (r.ResponseHeaders != null) {
                            // Offsets are seconds since page start times the scale, e.g. 0.5 s at
                            // scale 100 gives 50 px.
                            float fromLeft = (float)new TimeSpan(r.RequestTime.Ticks - ticks).TotalSeconds * HorizontalScale;
                            float firstRight = (float)new TimeSpan(r.ResponseFirstByte.Ticks - ticks).TotalSeconds * HorizontalScale;
                            float lastRight = (float)new TimeSpan(r.ResponseLastByte.Ticks - ticks).TotalSeconds * HorizontalScale;

                            // A response whose first and last byte times coincide would get a
                            // zero-width blue bar, so it is widened by half a second, e.g. 50 px
                            // at scale 100.
                            if (firstRight == lastRight)
                                lastRight += HorizontalScale * 0.5f;

                            if (lastRight > maxx)
                                maxx = lastRight;

                            // DateTime.MinValue marks a timestamp that was never set, so no bar is
                            // drawn for that phase.
                            if (r.ResponseFirstByte != DateTime.MinValue)
                                startToFirstByte.Add(new RectangleF(fromLeft, index * (BarHeight + 1), firstRight - fromLeft, BarHeight));

                            if (r.ResponseLastByte != DateTime.MinValue)
                                firstByteToLastByte.Add(new RectangleF(firstRight, index * (BarHeight + 1), lastRight - firstRight, BarHeight));
                        }

                        index++;
                    }

                    // The height covers every row, including requests without headers that drew
                    // nothing.
                    int newheight = index * (BarHeight + 1);

                    if (Height != newheight && newheight > 1)
                        Height = newheight;

                    // Width follows the furthest bar end, truncated to whole pixels.
                    if (Width != maxx && maxx > 1)
                        Width = (int)maxx;
                    
                    if (startToFirstByte.Count > 0)
                        gfx.FillRectangles(Brushes.SpringGreen, startToFirstByte.ToArray());

                    if (firstByteToLastByte.Count > 0)
                        gfx.FillRectangles(Brushes.DodgerBlue, firstByteToLastByte.ToArray());
                }
                catch (Exception) { }
            }

        }

        private void UpdateControlScrollers() {

            try {
                // Scrolls the hosting Panel to its maximum so the newest requests stay in view; if
                // the parent is not a Panel the cast throws and the catch skips scrolling.
                Panel fp = (Panel)Parent;

                if (fp.VerticalScroll.Enabled && fp.VerticalScroll.Value != fp.VerticalScroll.Maximum)
                    fp.VerticalScroll.Value = fp.VerticalScroll.Maximum;


                if (fp.HorizontalScroll.Enabled && fp.HorizontalScroll.Value != fp.HorizontalScroll.Maximum)
                    fp.HorizontalScroll.Value = fp.HorizontalScroll.Maximum;
            }
            catch { }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
