/*
 * Checks the assembly's installer from start to finish by running the Mono installutil against a
 * copy of EasyMenu.dll, with HOME pointed at a scratch folder. Install must place the DLL under
 * Controls/Soltetix in every Visual Studio folder found in that home. Uninstall must remove that
 * folder again. A home holding only a 2005 folder gets only that copy, and no 2008 folder is
 * created.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class InstallerTests
{
    /// <summary>
    /// Runs installutil with the given arguments from pFolder and fails the test unless it exits
    /// with 0. pHome becomes HOME for that one process only, so each call decides which Visual
    /// Studio folders the installer sees.
    /// </summary>
    private static void InstallUtil(string pFolder, string pHome, string pArguments)
    {
        ProcessStartInfo l_start = new ProcessStartInfo("mono", "/usr/lib/mono/4.5/installutil.exe " + pArguments) { UseShellExecute = false, WorkingDirectory = pFolder };
        l_start.EnvironmentVariables["HOME"] = pHome;
        using (Process l_process = Process.Start(l_start))
        {
            l_process.WaitForExit();
            Assert.Equal(0, l_process.ExitCode);
        }
    }

    [Fact]
    public void InstallCopiesTheDllIntoEachToolboxFolderAndUninstallRemovesIt()
    {
        // A fresh GUID-named folder keeps runs apart, and the finally block deletes all of it
        // whether the asserts pass or fail.
        string l_temp = Path.Combine(Path.GetTempPath(), "easymenu-install-" + Guid.NewGuid().ToString("N"));
        string l_folder = Path.Combine(l_temp, "app");
        string l_home = Path.Combine(l_temp, "home");
        string l_home2005 = Path.Combine(l_temp, "home2005");
        Directory.CreateDirectory(l_folder);
        // Both assemblies come from the test output and go into the folder that becomes
        // installutil's working directory.
        foreach (string l_dll in new string[] { "EasyMenu.dll", "Microsoft.VisualStudio.Interop.dll" })
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, l_dll), Path.Combine(l_folder, l_dll));
        Directory.CreateDirectory(Path.Combine(l_home, "Visual Studio 2008"));
        Directory.CreateDirectory(Path.Combine(l_home, "Visual Studio 2005"));
        Directory.CreateDirectory(Path.Combine(l_home2005, "Visual Studio 2005"));
        try
        {
            InstallUtil(l_folder, l_home, "EasyMenu.dll");
            Assert.True(File.Exists(Path.Combine(l_home, "Visual Studio 2008", "Controls", "Soltetix", "EasyMenu.dll")));
            Assert.True(File.Exists(Path.Combine(l_home, "Visual Studio 2005", "Controls", "Soltetix", "EasyMenu.dll")));

            InstallUtil(l_folder, l_home, "/u EasyMenu.dll");
            Assert.False(Directory.Exists(Path.Combine(l_home, "Visual Studio 2008", "Controls", "Soltetix")));
            Assert.False(Directory.Exists(Path.Combine(l_home, "Visual Studio 2005", "Controls", "Soltetix")));

            InstallUtil(l_folder, l_home2005, "EasyMenu.dll");
            Assert.True(File.Exists(Path.Combine(l_home2005, "Visual Studio 2005", "Controls", "Soltetix", "EasyMenu.dll")));
            Assert.False(Directory.Exists(Path.Combine(l_home2005, "Visual Studio 2008")));
        }
        finally
        {
            Directory.Delete(l_temp, true);
        }
    }
}
