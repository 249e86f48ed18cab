/*
 * Runs the license manager executable as a child process with command-line switches, then checks
 * its exit code and the Edition value it leaves under the local-machine registry key. Both tests
 * end with a remove run so the key is taken away again.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Easymap.Tests.Programs
{
    public class ClientLicenseManagerTests
    {
        // Registry key the program keeps the edition in: Software\<Company>\<ProductNameShort>\<ProductVersion>.
        private const string LicenseKey = "Software\\Evnetro+Tellerix\\EasyMap\\10.0.0.0";

        /// <summary>
        /// Starts the executable from the test output folder and waits up to 60 seconds for it to
        /// exit, failing the test if it does not. Under Mono, the mono host is started with the
        /// quoted executable path in front of the switches.
        /// </summary>
        private static int Run(string arguments)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ClientLicenseManager.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + arguments : arguments);
            start.UseShellExecute = false;
            using (Process process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(60000));
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Returns null when the key is missing (through ?.) as well as when it has no Edition
        /// value.
        /// </summary>
        private static object Edition()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(LicenseKey))
                return key?.GetValue("Edition");
        }

        [Fact]
        public void DemoSetsTheEditionAndRemoveTakesItAway()
        {
            // With the districtmanager edition, demo mode exits with 0 and stores 1. After remove,
            // the value is gone.
            Assert.Equal(0, Run("/mode:demo /edition:districtmanager /noui"));
            Assert.Equal(1, Convert.ToInt32(Edition()));

            Assert.Equal(0, Run("/mode:remove /noui"));
            Assert.Null(Edition());
        }

        [Fact]
        public void AnUnknownModeChangesNothing()
        {
            // Demo mode without an edition stores 0, and a mode the program does not know gives
            // exit code 1 and leaves that 0 alone.
            Assert.Equal(0, Run("/mode:demo /noui"));
            Assert.Equal(1, Run("/mode:unknown /noui"));
            Assert.Equal(0, Convert.ToInt32(Edition()));
            // Cleanup only: its exit code is not checked.
            Run("/mode:remove /noui");
        }
    }
}
