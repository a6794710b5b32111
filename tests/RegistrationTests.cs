using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Galsavo.LatencySimulator.Tests
{
    public class RegistrationTests
    {
        static void InstallUtil(string options)
        {
            string assembly = typeof(LatencyToolbar).Assembly.Location;
            ProcessStartInfo start = new ProcessStartInfo("mono", "/usr/lib/mono/4.5/installutil.exe " + options + Path.GetFileName(assembly))
            {
                UseShellExecute = false,
                WorkingDirectory = Path.GetDirectoryName(assembly)
            };
            using (Process process = Process.Start(start))
                process.WaitForExit();
        }

        [Fact]
        public void InstallUtil_RegistersTheExplorerBar_AndRemovesItAgain()
        {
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

            InstallUtil("/u ");
            Assert.DoesNotContain(guid, Registry.ClassesRoot.OpenSubKey("CLSID").GetSubKeyNames());
            Assert.DoesNotContain(guid, Registry.LocalMachine.OpenSubKey("Software\\Classes\\CLSID").GetSubKeyNames());
        }
    }
}
