namespace BandObjectsLib
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using SHDocVw;

    /// <summary>
    /// The base class of an Explorer Bar: a user control that the browser sites, shows, hides and
    /// closes through the band object interfaces.
    /// </summary>
    public class BandObject : UserControl, IObjectWithSite, IDeskBand, IDockingWindow, IOleWindow, IInputObject, IPersistStream
    {
        private IInputObjectSite _site;

        /// <summary>
        /// The title the browser shows above the band.
        /// </summary>
        public string Title { get; set; }

        public Size MinSize { get; set; }

        /// <summary>
        /// The browser of the site, or null while the band is not sited.
        /// </summary>
        public WebBrowserClass Browser { get; private set; }

        public IntPtr ShellBrowserWindowHwnd { get; private set; }

        /// <summary>
        /// Occurs when the band is sited in a browser, and again with a null Browser when it is
        /// detached.
        /// </summary>
        protected virtual void OnExplorerAttached(EventArgs ea)
        {
        }

        public virtual void SetSite(object pUnkSite)
        {
            _site = pUnkSite as IInputObjectSite;
            Browser = null;

            if (pUnkSite != null)
            {
                _IServiceProvider provider = (_IServiceProvider)pUnkSite;
                object service;

                Guid guid = ExplorerGUIDs.IID_IWebBrowserApp;
                Guid riid = ExplorerGUIDs.IID_IUnknown;
                provider.QueryService(ref guid, ref riid, out service);
                Browser = (WebBrowserClass)service;

                guid = ExplorerGUIDs.SID_SShellBrowser;
                riid = ExplorerGUIDs.IID_IOleWindow;
                provider.QueryService(ref guid, ref riid, out service);
                IntPtr hwnd;
                ((IOleWindow)service).GetWindow(out hwnd);
                ShellBrowserWindowHwnd = hwnd;
            }

            OnExplorerAttached(EventArgs.Empty);
        }

        public virtual void GetSite(ref Guid riid, out object ppvSite)
        {
            ppvSite = _site;
        }

        public virtual void GetWindow(out IntPtr phwnd)
        {
            phwnd = Handle;
        }

        public virtual void ContextSensitiveHelp(bool fEnterMode)
        {
        }

        public virtual void ShowDW(bool fShow)
        {
            Visible = fShow;
        }

        public virtual void CloseDW(uint dwReserved)
        {
            Dispose();
        }

        public virtual void ResizeBorderDW(IntPtr prcBorder, object punkToolbarSite, bool fReserved)
        {
        }

        public virtual void GetBandInfo(uint dwBandID, uint dwViewMode, ref DESKBANDINFO dbi)
        {
            if ((dbi.dwMask & DBIM.MINSIZE) != 0)
                dbi.ptMinSize = new Point(MinSize.Width, MinSize.Height);

            if ((dbi.dwMask & DBIM.ACTUAL) != 0)
                dbi.ptActual = new Point(Size.Width, Size.Height);

            if ((dbi.dwMask & DBIM.TITLE) != 0)
                dbi.wszTitle = Title;
        }

        public virtual void UIActivateIO(int fActivate, ref MSG msg)
        {
            if (fActivate != 0)
                Focus();
        }

        /// <summary>
        /// S_OK (0) while the band holds the focus, else S_FALSE (1).
        /// </summary>
        public virtual int HasFocusIO()
        {
            return ContainsFocus ? 0 : 1;
        }

        public virtual int TranslateAcceleratorIO(ref MSG msg)
        {
            return 1;
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            if (_site != null)
                _site.OnFocusChangeIS(this, 1);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (_site != null)
                _site.OnFocusChangeIS(this, 0);
        }

        void IPersistStream.GetClassID(out Guid pClassID)
        {
            pClassID = GetType().GUID;
        }

        /// <summary>
        /// The band keeps no state, so there is nothing to load or save.
        /// </summary>
        void IPersistStream.IsDirty()
        {
        }

        void IPersistStream.Load(object pStm)
        {
        }

        void IPersistStream.Save(object pStm, bool fClearDirty)
        {
        }

        void IPersistStream.GetSizeMax(out ulong pcbSize)
        {
            pcbSize = 0;
        }
    }
}
