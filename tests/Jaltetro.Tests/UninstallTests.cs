/*
 * Runs Uninstall.exe under mono from the folder above the test directory, then checks that the
 * msiexec it starts got the same working folder and arguments, as written to the file named by
 * MSIEXEC_LOG.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using NUnit.Framework;

namespace Jaltetro.Tests
{
    /// <summary>Uninstall, started as the README's command starts it, with the msiexec stand-in on the PATH.</summary>
    [TestFixture]
    public class UninstallTests
    {
        [Test]
        public void UninstallHandsItsArgumentsToMsiexec()
        {
            string root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..")), log = Path.GetTempFileName();
            ProcessStartInfo start = new ProcessStartInfo("mono", "bin/Uninstall.exe /x {11111111-2222-3333-4444-555555555555} /qb");
            // UseShellExecute must be false for the PATH and MSIEXEC_LOG changes to reach the
            // child process. stubs/msiexec goes first so its msiexec is found.
            start.UseShellExecute = false;
            start.WorkingDirectory = root;
            start.EnvironmentVariables["PATH"] = Path.Combine(root, "stubs/msiexec") + ":" + start.EnvironmentVariables["PATH"];
            start.EnvironmentVariables["MSIEXEC_LOG"] = log;
            Process.Start(start).WaitForExit();
            // Uninstall does not wait for msiexec.
            for (int i = 0; i < 50 && new FileInfo(log).Length == 0; i++)
                Thread.Sleep(100);
            Assert.AreEqual("cwd=" + root + " args=/x {11111111-2222-3333-4444-555555555555} /qb\n", File.ReadAllText(log));
        }
    }
}
