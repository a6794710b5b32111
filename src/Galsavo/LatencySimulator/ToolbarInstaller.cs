/*
 * Registers a toolbar type as an in-process COM class during setup and removes that registration
 * after uninstall. Install calls Register, which writes matching CLSID entries under HKCR and
 * HKLM\Software\Classes that point InprocServer32 at the runtime shim. It then adds category
 * subkeys and an Internet Explorer Toolbar value according to the type's BandObjectAttribute style
 * flags, sets a per-user bar size and clears Explorer's category cache. OnAfterUninstall calls
 * Unregister, which reads the same attribute to decide whether to remove the Toolbar value,
 * deletes both CLSID trees and clears the cache again. Both directions key everything on the
 * type's GUID in braced form.
 */
namespace Galsavo.LatencySimulator
{
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Configuration.Install;
    using System.Windows.Forms;
    using System.Security.Permissions;
    using System.Security.AccessControl;
    using Microsoft.Win32;
 
    /// http://eprints.ecs.soton.ac.uk/10824/1/IETB_Deployment.pdf
    [RunInstaller(true)]
    public class ToolbarInstaller : System.Configuration.Install.Installer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
 
        /// <summary>
        /// InitializeComponent creates the container that Dispose releases.
        /// </summary>
        public ToolbarInstaller()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }
        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            // The base call runs first, so if it throws, Register is never reached and no registry
            // entries are written.
            base.Install(stateSaver);
 
            // http://support.microsoft.com/default.aspx?scid=kb;en-us;834788
            // Where the CLSID is outside the HKEY_CLASSES_ROOT hive, the Windows Shell does
            // expect to see entries under this Software\Classes .. subkey.
            Register(typeof(LatencyToolbar));
        }
 
        protected override void OnAfterUninstall(System.Collections.IDictionary savedState)
        {
            // Unregister runs only after the base uninstall has finished.
            base.OnAfterUninstall(savedState);
 
            try
            {
                // Any exception from Unregister is caught and shown in a message box, so it never
                // propagates out of OnAfterUninstall.
                Unregister(typeof(LatencyToolbar));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }
 
        private void Register(Type t)
        {
            // The "B" format gives the GUID in braces with hyphens, the form used both for CLSID
            // key names and for the Toolbar value name below.
            string guid = t.GUID.ToString("B");
            // The assembly's full name is written verbatim rather than read from the running
            // assembly, so a change of version or signing key needs this string updated.
            string asm = "Galsavo.LatencySimulator, Version=1.0.0.0, Culture=neutral, PublicKeyToken=791188a36d75bc39";
            // 1) HKCR\CLSID
            RegistryKey rkCLSIDCurrent = Registry.ClassesRoot.CreateSubKey("CLSID\\" + guid);
            // Every value below is written once to the HKCR key and once to this HKLM key, so the
            // two copies stay identical.
            RegistryKey rkCLSIDMachine = Registry.LocalMachine.CreateSubKey("Software\\Classes\\CLSID\\" + guid);
            // 1.1) HKCR\CLSID\Implemented Categories
            RegistryKey rkCICurrent = rkCLSIDCurrent.CreateSubKey("Implemented Categories");
            RegistryKey rkCIMachine = rkCLSIDMachine.CreateSubKey("Implemented Categories");
            // 1.2) HKCR\CLSID\InprocServer32
            RegistryKey rkInprocServer32Current = rkCLSIDCurrent.CreateSubKey("InprocServer32");
            RegistryKey rkInprocServer32Machine = rkCLSIDMachine.CreateSubKey("InprocServer32");
            // 1.3) HKCR\CLSID\Toolbar
            BandObjectsLib.BandObjectAttribute[] boas =
                (BandObjectsLib.BandObjectAttribute[])t.GetCustomAttributes(typeof(BandObjectsLib.BandObjectAttribute), false);
            // Name and help text fall back to the type name, and style falls back to zero. With no
            // attribute, or with more than one, none of the flag tests below pass, so only the
            // CLSID, InprocServer32 and bar size entries are written.
            string name = t.Name;
            string helpText = t.Name;
            BandObjectsLib.BandObjectStyle style = default(BandObjectsLib.BandObjectStyle);
            if (boas.Length == 1)
            {
                if (boas[0].Name != null)
                    name = boas[0].Name;
                if (boas[0].HelpText != null)
                    helpText = boas[0].HelpText;
                style = boas[0].Style;
            }
            // A null value name sets the key's default value.
            rkCLSIDCurrent.SetValue(null, name);
            rkCLSIDCurrent.SetValue("MenuText", name);
            rkCLSIDCurrent.SetValue("HelpText", helpText);
            rkCLSIDMachine.SetValue(null, name);
            rkCLSIDMachine.SetValue("MenuText", name);
            rkCLSIDMachine.SetValue("HelpText", helpText);
            // 1.4) HKCR\CLSID\InprocServer32
            rkInprocServer32Current.SetValue(null, "mscoree.dll");
            rkInprocServer32Current.SetValue("ThreadingModel", "Both");
            rkInprocServer32Current.SetValue("Class", t.FullName);
            rkInprocServer32Current.SetValue("Assembly", asm);
            rkInprocServer32Current.SetValue("RuntimeVersion", "v2.0.50727");
            rkInprocServer32Machine.SetValue(null, "mscoree.dll");
            rkInprocServer32Machine.SetValue("ThreadingModel", "Both");
            rkInprocServer32Machine.SetValue("Class", t.FullName);
            rkInprocServer32Machine.SetValue("Assembly", asm);
            rkInprocServer32Machine.SetValue("RuntimeVersion", "v2.0.50727");
            // 1.1.1) HKCR\CLSID\Implemented Categories\{00021493-0000-0000-C000-000000000046}
            // HKCR\CLSID\{CLSID}\Implemented Categories\Vertical Explorer Bar subcategory
            // http://msdn2.microsoft.com/en-us/library/ms647005.aspx
            // http://support.microsoft.com/?scid=kb%3Ben-us%3B280935&x=8&y=15
            if ((BandObjectsLib.BandObjectStyle.Vertical & style) != 0)
            {
                // Each style flag is tested on its own. A style that combines Vertical and
                // ExplorerToolbar writes this category key and the Toolbar value but skips the
                // horizontal and deskband keys.
                rkCICurrent.CreateSubKey("{00021493-0000-0000-C000-000000000046}");
                rkCIMachine.CreateSubKey("{00021493-0000-0000-C000-000000000046}");
            }

            // 1.1.2) HKCR\CLSID\Implemented Categories\{00021494-0000-0000-C000-000000000046}
            // HKCR\CLSID\{CLSID}\Implemented Categories\Horizontal Explorer Bar subcategory
            // http://msdn2.microsoft.com/en-us/library/ms646015.aspx
            if ((BandObjectsLib.BandObjectStyle.Horizontal & style) != 0)
            {
                rkCICurrent.CreateSubKey("{00021494-0000-0000-C000-000000000046}");
                rkCIMachine.CreateSubKey("{00021494-0000-0000-C000-000000000046}");
            }

            // 1.1.3) HKCR\CLSID\Implemented Categories\{00021492-0000-0000-C000-000000000046}
            // HKCR\CLSID\{CLSID}\Implemented Categories\Deskband subcategory
            // http://msdn2.microsoft.com/en-us/library/ms646025.aspx
            if ((BandObjectsLib.BandObjectStyle.TaskbarToolBar & style) != 0)
            {
                rkCICurrent.CreateSubKey("{00021492-0000-0000-C000-000000000046}");
                rkCIMachine.CreateSubKey("{00021492-0000-0000-C000-000000000046}");
            }
            
            // 2) HKLM\SOFTWARE\Microsoft\Internet Explorer\Toolbar
            // http://msdn2.microsoft.com/en-us/library/bb761758.aspx
            // http://msdn2.microsoft.com/en-us/library/bb761757.aspx
            if ((BandObjectsLib.BandObjectStyle.ExplorerToolbar & style) != 0)
            {
                RegistryKey rkIEToolbar =
                    Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Internet Explorer\\Toolbar");
                // The value is named by the braced GUID and holds the display name. It is written
                // only under HKLM, not mirrored elsewhere.
                rkIEToolbar.SetValue(guid, name);
            }

            // This per-user key is written whatever the style flags are, holding an eight-byte
            // binary BarSize value.
            RegistryKey rkDefaultBarSize =
                Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Internet Explorer\\Explorer Bars\\" + guid);
            rkDefaultBarSize.SetValue("BarSize", new byte[] { 0xe7, 0, 0, 0, 0, 0, 0, 0 });
            // The cache is cleared last, after every key exists, so Explorer's next enumeration
            // sees the complete registration.
            ForceExplorerExtensionsCacheClear();
        }

        private void Unregister(Type t)
        {
            // Formatted the same way as in Register, so the names looked up here match the ones
            // written there.
            string guid = t.GUID.ToString("B");
            // 1) HKCR\CLSID
                //   1.1)  HKCR\CLSID\{CLSID}
                //     1.1.1)    Implemented Categories
                //       1.1.1.1)  {00021493-0000-0000-C000-000000000046}
                //               http://msdn2.microsoft.com/en-us/library/ms647005.aspx
                //       1.1.1.2)  {00021494-0000-0000-C000-000000000046}
                //               http://msdn2.microsoft.com/en-us/library/ms646015.aspx
                //       1.1.1.3)  {00021492-0000-0000-C000-000000000046}
                //               http://msdn2.microsoft.com/en-us/library/ms646025.aspx
                //     1.1.2)    InprocServer32

            // 2) HKLM\SOFTWARE\Microsoft\Internet Explorer\Toolbar
            // http://msdn2.microsoft.com/en-us/library/bb761758.aspx
            // http://msdn2.microsoft.com/en-us/library/bb761757.aspx
            BandObjectsLib.BandObjectAttribute[] boas =
                (BandObjectsLib.BandObjectAttribute[])t.GetCustomAttributes(typeof(BandObjectsLib.BandObjectAttribute), false);
            // Only the style is needed here. The attribute as it stands at uninstall decides, so
            // it must still carry the ExplorerToolbar flag for the Toolbar value to be removed.
            BandObjectsLib.BandObjectStyle style = default(BandObjectsLib.BandObjectStyle);
            if (boas.Length == 1)
                style = boas[0].Style;
            // 2) HKLM\SOFTWARE\Microsoft\Internet Explorer\Toolbar
            if ((BandObjectsLib.BandObjectStyle.ExplorerToolbar & style) != 0)
            {
                RegistryKey rkIEToolbar =
                    Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Internet Explorer\\Toolbar");
                // Passing false means a missing value is not an error, so a repeated uninstall
                // passes this step.
                rkIEToolbar.DeleteValue(guid, false);
            }

            // The HKCR delete throws when the key is missing. That skips the HKLM delete and the
            // cache clear, and ends in the message box shown by OnAfterUninstall. Deleting through
            // HKCR may already have removed the HKLM key, so a missing one there is no error.
            Registry.ClassesRoot.CreateSubKey("CLSID").DeleteSubKeyTree(guid);
            Registry.LocalMachine.CreateSubKey("SOFTWARE\\Classes\\CLSID").DeleteSubKeyTree(guid, false);
            // Runs only if both deletes above succeeded.
            ForceExplorerExtensionsCacheClear();
        }

        /// <summary>
        /// Deletes explorer extensions (Toolbars, Deskbands, etc.) cache, forcing Explorer to enumerate them again.
        /// Helps when troubleshooting your toolbar.
        /// </summary>
        private void ForceExplorerExtensionsCacheClear()
        {
            // CreateSubKey opens the Enum key, or creates it if absent. Only the cache for the
            // vertical category is touched; the horizontal and deskband caches are left as they
            // are.
            RegistryKey rkCICurrent =
                Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Discardable\\PostSetup\\Component Categories\\{00021493-0000-0000-C000-000000000046}\\Enum");
            // The empty catch swallows the exception DeleteValue throws when "Implementing" is
            // absent, so a cache that was never built is not treated as an error.
            try
            {
                // "Tell Explorer that it needs to expire its cache and recalculate the category data"
                rkCICurrent.DeleteValue("Implementing");
            }
            catch
            {
            }
        }
 
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The container is released only on an explicit dispose. The base class is called in
            // both cases.
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
 
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
