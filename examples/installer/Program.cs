// Stand-in for the host that runs installers (InstallUtil or a setup project), which is not here.
using System;
using System.Collections;
using System.Configuration.Install;
using System.Reflection;

namespace InstallerExample
{
    /// <summary>
    /// Does the part of the host that runs installers (InstallUtil or a setup project): runs
    /// Installer1's install steps with the VDIR parameter from the command line.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            WebSetUpComponent.Installer1 installer = new WebSetUpComponent.Installer1();
            installer.Context = new InstallContext();
            installer.Context.Parameters["VDIR"] = args.Length > 0 ? args[0] : "SmartGrid";
            Hashtable savedState = new Hashtable();
            installer.Install(savedState);
            // Mono's Installer.Install calls no OnBeforeInstall or OnAfterInstall, so the host
            // calls the after-install step itself there.
            if (Type.GetType("Mono.Runtime") != null)
                typeof(Installer).GetMethod("OnAfterInstall", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(installer, new object[] { savedState });
            installer.Commit(savedState);
            Console.WriteLine("Installed SmartGrid Samples for http://localhost/" + installer.Context.Parameters["VDIR"] + "/");
        }
    }
}
