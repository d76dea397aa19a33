/*
 * Runs InstallerExample.exe under mono in a throwaway home directory with stub programs first on
 * PATH, then checks the desktop shortcut, the Programs-folder shortcut and the URL recorded as
 * opened.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SmartGrid.Tests
{
    public class InstallerTests
    {
        [Fact]
        public void InstallWritesBothShortcutsAndOpensTheSamples()
        {
            // Four levels above the test binaries is the folder that holds "stubs".
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            string home = Path.Combine(Path.GetTempPath(), "smartgrid-home-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, "Desktop"));
            // A random suffix keeps the virtual directory name distinct between runs.
            string vdir = "Samples" + Guid.NewGuid().ToString("N").Substring(0, 6);

            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallerExample.exe") + "\" " + vdir);
            start.UseShellExecute = false;
            start.EnvironmentVariables["HOME"] = home;
            // Putting the stubs directory first on PATH makes the installer find those programs
            // before any system ones.
            start.EnvironmentVariables["PATH"] = Path.Combine(root, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH");
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process install = Process.Start(start))
            {
                Assert.True(install.WaitForExit(60000));
                Assert.Equal(0, install.ExitCode);
            }

            string shortcut = "[InternetShortcut]\nURL=http://localhost/" + vdir + "/\n";
            Assert.Equal(shortcut, File.ReadAllText(Path.Combine(home, "Desktop", "SmartGrid Samples.url")).Replace("\r", ""));
            // Mono's Programs folder is the empty string, so this shortcut is written under /SmartGrid/.
            Assert.Equal(shortcut, File.ReadAllText("/SmartGrid/SmartGrid Samples.url").Replace("\r", ""));
            // The log may be written after the installer exits, so this polls up to 100 times at
            // 100 ms, about ten seconds.
            for (int i = 0; i < 100 && !File.Exists(Path.Combine(home, "IExplore.log")); i++)
                System.Threading.Thread.Sleep(100);
            Assert.Equal("http://localhost/" + vdir + "/index.htm\n", File.ReadAllText(Path.Combine(home, "IExplore.log")));
        }
    }
}
