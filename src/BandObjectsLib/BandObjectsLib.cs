/*
 * Declares managed COM interop definitions for shell band objects. It covers interfaces for window
 * handles, docking, band sizing info, input focus, stream persistence, site attachment and service
 * lookup, plus the structs and flag enums those calls exchange. An attribute and style enum mark
 * where a band is offered. Each interface uses ComImport with an IUnknown-based layout, so calls
 * map straight onto the native vtable. Structs use sequential layout so their fields sit in native
 * memory order.
 */
namespace BandObjectsLib
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    /// <summary>
    /// Each value is a style bit; Horizontal takes the implicit value 2, so every member is a
    /// distinct bit and styles combine with |, e.g. Vertical | Horizontal = 3.
    /// </summary>
    [Serializable, Flags]
    internal enum BandObjectStyle : uint
    {
        Vertical = 1,
        Horizontal,
        ExplorerToolbar = 4,
        TaskbarToolBar = 8
    }

    /// <summary>
    /// Specifies the attributes of a BandObject, 
    /// most are currently unused.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal class BandObjectAttribute : Attribute
    {
        /// <summary>
        /// The style of the Band object, defines
        /// where it will be initially presented.
        /// </summary>
        public BandObjectStyle Style;
        /// <summary>
        /// Band object name. 
        /// Currently unused.
        /// </summary>
        public string Name;
        /// <summary>
        /// Band object help text.
        /// Currently unused.
        /// </summary>
        public string HelpText;

        public BandObjectAttribute() { }

        /// <summary>
        /// Sets only Name and Style; HelpText stays null unless it is assigned as a named argument
        /// on the attribute.
        /// </summary>
        public BandObjectAttribute(string name, BandObjectStyle style)
        {
            this.Name = name;
            this.Style = style;
        }
    }

    #region C# definitions of Win32 API structures and enumerations

    [ComImport, Guid("f1db8392-7331-11d0-8c99-00a0c92dbfe8"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInputObjectSite
    {
        /// <summary>
        /// PreserveSig hands back the native HRESULT as an int instead of turning a failure code
        /// into an exception, as happens for the methods without it.
        /// </summary>
        [PreserveSig]
        //HRESULT IInputObjectSite::OnFocusChangeIS(IUnknown* pUnkObj, BOOL fSetFocus)
        int OnFocusChangeIS(
            [MarshalAs (UnmanagedType.IUnknown)]

        object punkObj,
            int fSetFocus);
    }

    [ComImport, Guid("00000114-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleWindow
    {
        void GetWindow(out System.IntPtr phwnd);
        void ContextSensitiveHelp([In] bool fEnterMode);
    }

    [ComImport, Guid("012dd920-7b26-11d0-8ca9-00a0c92dbfe8"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDockingWindow
    {
        /// <summary>
        /// The IOleWindow members are repeated first because COM interop interfaces do not inherit
        /// vtable slots from other interfaces; the declaration order must match the native vtable
        /// or calls reach the wrong method.
        /// </summary>
        void GetWindow(out System.IntPtr phwnd);
        void ContextSensitiveHelp([In] bool fEnterMode);

        void ShowDW([In] bool fShow);
        void CloseDW([In] uint dwReserved);
        void ResizeBorderDW(
            System.IntPtr prcBorder,
            [In, MarshalAs(UnmanagedType.IUnknown)]
            object punkToolbarSite,
            bool fReserved);
    }

    [ComImport, Guid("EB0FE172-1A3A-11D0-89B3-00A0C90A90AC"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDeskBand
    {
        void GetWindow(out System.IntPtr phwnd);
        void ContextSensitiveHelp([In] bool fEnterMode);

        void ShowDW([In] bool fShow);
        void CloseDW([In] uint dwReserved);
        void ResizeBorderDW(
            System.IntPtr prcBorder,
            [In, MarshalAs(UnmanagedType.IUnknown)]
            object punkToolbarSite,
            bool fReserved);

        /// <summary>
        /// dwMask in pdbi names the fields the caller wants; the struct is passed by ref so the
        /// filled values are copied back.
        /// </summary>
        void GetBandInfo(
            uint dwBandID,
            uint dwViewMode,
            ref DESKBANDINFO pdbi);
    }

    [ComImport, Guid("68284faa-6a48-11d0-8c78-00c04fd918b4"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInputObject
    {
        void UIActivateIO(
            int fActivate,
            ref MSG msg);

        /// <summary>
        /// Returns the HRESULT directly; S_OK means the object holds focus and S_FALSE means it
        /// does not.
        /// </summary>
        [PreserveSig]
        int HasFocusIO();

        [PreserveSig]
        int TranslateAcceleratorIO(
            ref MSG msg);
    }

    /// <summary>
    /// Sequential layout keeps the declared field order so the struct can be passed by ref to
    /// native code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MSG
    {
        public System.IntPtr hwnd;
        public uint message;
        public uint wParam;
        public int lParam;
        public uint time;
        public POINT pt;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }


    [ComImport, Guid("00000109-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersistStream
    {
        void GetClassID(out Guid pClassID);
        void IsDirty();
        void Load(
            [In, MarshalAs(UnmanagedType.Interface)]
            object pStm);
        void Save(
            [In, MarshalAs(UnmanagedType.Interface)]
            object pStm,
            [In] bool fClearDirty);
        void GetSizeMax(out ulong pcbSize);
    }

    [ComImport, Guid("FC4801A3-2BA9-11CF-A229-00AA003D7352"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectWithSite
    {
        void SetSite([In, MarshalAs(UnmanagedType.IUnknown)]
		object pUnkSite);
        void GetSite(ref Guid riid,
            [MarshalAs(UnmanagedType.IUnknown)]out object ppvSite);
    }


    [ComImport(), Guid("6d5140c1-7436-11ce-8034-00aa006009fa"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _IServiceProvider
    {
        void QueryService(ref Guid guid, ref Guid riid,
            [MarshalAs(UnmanagedType.Interface)] out object Obj);
    }

    /// <summary>
    /// System.Drawing.Point holds two int coordinates, matching the native point layout; ByValTStr
    /// with the Unicode charset marshals the title inline as a fixed buffer of 255 UTF-16
    /// characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DESKBANDINFO
    {
        public DBIM dwMask;
        public Point ptMinSize;
        public Point ptMaxSize;
        public Point ptIntegral;
        public Point ptActual;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string wszTitle;
        public DBIMF dwModeFlags;
        public int crBkgnd;
    }

    /// <summary>
    /// Each bit names one DESKBANDINFO field being requested, e.g. MINSIZE | TITLE = 0x0011 asks
    /// only for the minimum size and the title.
    /// </summary>
    [Flags]
    public enum DBIM : uint
    {
        MINSIZE = 0x0001,
        MAXSIZE = 0x0002,
        INTEGRAL = 0x0004,
        ACTUAL = 0x0008,
        TITLE = 0x0010,
        MODEFLAGS = 0x0020,
        BKCOLOR = 0x0040
    }

    /// <summary>
    /// Mode bits are combined with |, e.g. VARIABLEHEIGHT | USECHEVRON = 0x0088.
    /// </summary>
    [Flags]
    public enum DBIMF : uint
    {
        NORMAL = 0x0001,
        FIXED = 0x0002,
        FIXEDBMP = 0x0004,
        VARIABLEHEIGHT = 0x0008,
        UNDELETEABLE = 0x0010,
        DEBOSSED = 0x0020,       // band will be drawn debossed
        BKCOLOR = 0x0040,
        USECHEVRON = 0x0080,       // chevron will appear when band is not shown
        BREAK = 0x0100,       // break to new line instead of wrapping
        ADDTOFRONT = 0x0200,	     // add the band at the front
        TOPALIGN = 0x0400,	 // chevron is aligned with top instead of
        // next to title
        NOGRIPPER = 0x0800,	 // never show a gripper.
        ALWAYSGRIPPER = 0x1000,       // always show a gripper.
        NOMARGINS = 0x2000	    // don't show margins
    }

    #endregion C#-to-COM Win32 API structs

}
