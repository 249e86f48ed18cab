/*
 * Calls the setup launcher's private static members through reflection. Main, run without a
 * payload, must fail and log why, and GetArguments must rebuild the command line from the argument
 * array.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Easymap.Tests.Programs
{
    public class SetupLauncherTests
    {
        private static readonly Assembly Launcher = Assembly.Load("SetupLauncher");

        private static object CallPrivate(string typeName, string method, params object[] args)
        {
            // Only non-public static methods are found, and an exception thrown inside the call
            // arrives wrapped in a TargetInvocationException.
            return Launcher.GetType(typeName).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        [Fact]
        public void WithoutPayloadTheLauncherFailsAndLogsWhy()
        {
            string tempFolder = (string)Launcher.GetType("SetupLauncher.Config").GetField("TempFolder").GetValue(null);
            // The log sits in the temp path and is named after the last part of TempFolder plus
            // .log. Deleting it first keeps an earlier run's text out of the check.
            string log = Path.Combine(Path.GetTempPath(), Path.GetFileName(tempFolder) + ".log");
            File.Delete(log);

            int exitCode = (int)CallPrivate("SetupLauncher.Program", "Main");

            Assert.Equal(1, exitCode);
            Assert.Contains("Win32Exception", File.ReadAllText(log));
        }

        [Fact]
        public void ArgumentsArePassedOnWithoutTheLauncherPathAndQuotedWhenSpaced()
        {
            string args = (string)CallPrivate("SetupLauncher.Program", "GetArguments",
                (object)new[] { "launcher.exe", "/quiet", "C:\\My Dir", "\"x y\"" });

            // The first element, the launcher's path, is dropped. Every argument is followed by a
            // space, an argument containing a space gets quotes, and one already quoted stays as
            // it is.
            Assert.Equal("/quiet \"C:\\My Dir\" \"x y\" ", args);
        }

        [Fact]
        public void AFolderArgumentEndingInABackslashStaysOneArgument()
        {
            string args = (string)CallPrivate("SetupLauncher.Program", "GetArguments",
                (object)new[] { "launcher.exe", "C:\\My Dir\\", "/quiet" });

            // The trailing backslash is doubled before the closing quote, so it cannot escape that
            // quote and merge the folder with /quiet.
            Assert.Equal("\"C:\\My Dir\\\\\" /quiet ", args);
        }
    }
}
