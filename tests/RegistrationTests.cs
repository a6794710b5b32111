/*
 * Checks that the assembly's installer registers the Latency Simulator as an Explorer bar and
 * removes it again. The first test runs Mono's installutil on the built assembly and reads the
 * registry keys it leaves behind. The second test calls the installer's OnAfterUninstall by
 * reflection, with only the HKCR class key and a cached category value in place.
 */
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace Galsavo.LatencySimulator.Tests
{
    public class RegistrationTests
    {
        static void InstallUtil(string options)
        {
            string assembly = typeof(LatencyToolbar).Assembly.Location;
            // options is placed directly before the file name, so a non-empty one has to end in a
            // space, as "/u " does. The working directory is the assembly's folder, so the bare
            // file name resolves there.
            ProcessStartInfo start = new ProcessStartInfo("mono", "/usr/lib/mono/4.5/installutil.exe " + options + Path.GetFileName(assembly))
            {
                UseShellExecute = false,
                WorkingDirectory = Path.GetDirectoryName(assembly)
            };
            // Only waits for installutil to exit; the tests judge the outcome by the registry
            // rather than by an exit code.
            using (Process process = Process.Start(start))
                process.WaitForExit();
        }

        [Fact]
        public void InstallUtil_RegistersTheExplorerBar_AndRemovesItAgain()
        {
            // The "B" format gives the braced GUID form used as the CLSID key name.
            string guid = typeof(LatencyToolbar).GUID.ToString("B");
            InstallUtil("");

            using (RegistryKey clsid = Registry.ClassesRoot.OpenSubKey("CLSID\\" + guid))
            {
                Assert.Equal("Galsavo Latency Simulator", clsid.GetValue(null));
                Assert.Equal("Galsavo Latency Simulator", clsid.GetValue("MenuText"));
                Assert.Equal("Galsavo Latency Simulator", clsid.GetValue("HelpText"));
                Assert.Equal("Galsavo.LatencySimulator.LatencyToolbar", clsid.OpenSubKey("InprocServer32").GetValue("Class"));
                Assert.NotNull(clsid.OpenSubKey("Implemented Categories\\{00021493-0000-0000-C000-000000000046}"));
            }
            Assert.Contains(guid, Registry.LocalMachine.OpenSubKey("Software\\Classes\\CLSID").GetSubKeyNames());
            Assert.Equal(new byte[] { 0xe7, 0, 0, 0, 0, 0, 0, 0 }, Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Internet Explorer\\Explorer Bars\\" + guid).GetValue("BarSize"));

            // Uninstalling has to take the CLSID key out of both HKCR and HKLM\Software\Classes.
            InstallUtil("/u ");
            Assert.DoesNotContain(guid, Registry.ClassesRoot.OpenSubKey("CLSID").GetSubKeyNames());
            Assert.DoesNotContain(guid, Registry.LocalMachine.OpenSubKey("Software\\Classes\\CLSID").GetSubKeyNames());
        }

        [Fact]
        public void Uninstalling_WhereDeletingThroughClassesRootRemovedTheMachineKey_ClearsTheCacheWithNoError()
        {
            // On Windows, HKCR shows the machine's Software\Classes, so deleting the CLSID key through
            // HKCR leaves none under HKLM; Mono keeps the two apart, so only the HKCR copy is written here.
            string guid = typeof(LatencyToolbar).GUID.ToString("B");
            Registry.ClassesRoot.CreateSubKey("CLSID\\" + guid).Close();
            RegistryKey cache = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Discardable\\PostSetup\\Component Categories\\{00021493-0000-0000-C000-000000000046}\\Enum");
            cache.SetValue("Implementing", new byte[] { 1 });

            // As installutil /u does. A failure shows a message box, which waits for a click.
            MethodInfo afterUninstall = typeof(ToolbarInstaller).GetMethod("OnAfterUninstall", BindingFlags.NonPublic | BindingFlags.Instance);
            // Runs on a background thread, so a message box waiting for a click fails the Join
            // after 20 seconds instead of blocking the run. Being a background thread, it also
            // doesn't keep the process alive.
            Thread uninstall = new Thread(() => afterUninstall.Invoke(new ToolbarInstaller(), new object[] { new Hashtable() })) { IsBackground = true };
            uninstall.Start();
            Assert.True(uninstall.Join(20000));
            Assert.DoesNotContain(guid, Registry.ClassesRoot.OpenSubKey("CLSID").GetSubKeyNames());
            // The cached category enumeration value is expected to be deleted as well.
            Assert.Null(cache.GetValue("Implementing"));
        }
    }
}
