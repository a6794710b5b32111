// Stand-in for Internet Explorer's frame, which doesn't exist here: it does the host's part for
// the Latency Simulator bar and no more. It creates the browser object and the windows that the
// bar looks for, sites the bar and shows it, and keeps an address box and a View item for the bar.
namespace iexplore
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using BandObjectsLib;
    using Galsavo.LatencySimulator;
    using SHDocVw;

    public class Frame : Form, IInputObjectSite, _IServiceProvider, IOleWindow
    {
        [DllImport("user32.dll")]
        static extern IntPtr CreateWindowEx(int dwExStyle, string lpClassName, string lpWindowName, int dwStyle,
            int x, int y, int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);

        public readonly WebBrowserClass Browser = new WebBrowserClass();
        public readonly LatencyToolbar Bar = new LatencyToolbar();
        public readonly TextBox AddressBox = new TextBox { Dock = DockStyle.Top };
        readonly ToolStripStatusLabel _status = new ToolStripStatusLabel();

        public Frame(string address)
        {
            Text = "Internet Explorer";
            Width = 800;
            Height = 700;

            ToolStripMenuItem barItem = new ToolStripMenuItem(Bar.Title) { Checked = true, CheckOnClick = true };
            barItem.Click += (sender, e) => Bar.ShowDW(barItem.Checked);
            MenuStrip menu = new MenuStrip();
            menu.Items.Add(new ToolStripMenuItem("View", null, barItem));

            StatusStrip statusBar = new StatusStrip();
            statusBar.Items.Add(_status);
            Timer statusTimer = new Timer { Interval = 250, Enabled = true };
            statusTimer.Tick += (sender, e) => _status.Text = Browser.StatusText;

            AddressBox.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                    Navigate(AddressBox.Text);
            };
            Browser.BeforeNavigate += Browser_BeforeNavigate;

            DESKBANDINFO info = new DESKBANDINFO { dwMask = DBIM.MINSIZE | DBIM.ACTUAL | DBIM.TITLE };
            Bar.GetBandInfo(0, 0, ref info);
            Bar.Width = info.ptActual.X;
            Bar.Dock = DockStyle.Left;
            Controls.Add(Bar);
            Controls.Add(AddressBox);
            Controls.Add(menu);
            Controls.Add(statusBar);

            IntPtr docObjectView = CreateWindowEx(0, "Shell DocObject View", null, 0, 0, 0, 0, 0, Handle, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            CreateWindowEx(0, "Internet Explorer_Server", null, 0, 0, 0, 0, 0, docObjectView, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);

            Bar.SetSite(this);
            Bar.ShowDW(true);
            if (address != null)
                Navigate(address);
        }

        public void Navigate(string address)
        {
            object url = address, none = null;
            Browser.Navigate2(ref url, ref none, ref none, ref none, ref none);
        }

        void Browser_BeforeNavigate(string URL, int Flags, string TargetFrameName, ref object PostData, string Headers, ref bool Cancel)
        {
            AddressBox.Text = URL;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Bar.CloseDW(0);
            Bar.SetSite(null);
            base.OnFormClosed(e);
        }

        public int OnFocusChangeIS(object punkObj, int fSetFocus)
        {
            return 0;
        }

        /// <summary>
        /// For IID_IWebBrowserApp this stub hands out the browser whatever riid asks for, whereas
        /// an IServiceProvider is to return the interface that riid names.
        /// </summary>
        public void QueryService(ref Guid guid, ref Guid riid, out object Obj)
        {
            if (guid == ExplorerGUIDs.IID_IWebBrowserApp)
                Obj = Browser;
            else if (guid == ExplorerGUIDs.SID_SShellBrowser && riid == ExplorerGUIDs.IID_IOleWindow)
                Obj = this;
            else
                throw new COMException("No such service", unchecked((int)0x80004002));
        }

        public void GetWindow(out IntPtr phwnd)
        {
            phwnd = Handle;
        }

        public void ContextSensitiveHelp(bool fEnterMode)
        {
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new Frame(args.Length > 0 ? args[0] : null));
        }
    }
}
