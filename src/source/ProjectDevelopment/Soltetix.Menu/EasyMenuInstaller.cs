/*
 * Copies EasyMenu.dll, after install, from the folder of the executing assembly into
 * Controls\Soltetix under the "Visual Studio 2008" and "Visual Studio 2005" folders in the user's
 * Personal folder, but only where those folders already exist. After each copy it starts a Visual
 * Studio automation object to run Tools.InstallCommunityControls, then quits it. Before uninstall
 * it deletes those copies, removes each Soltetix folder if it is empty, and reruns the same
 * command. InitializeComponent, called from the constructor, wires both handlers.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using EnvDTE;

namespace Soltetix
{
	/// <summary>
	/// A custom installer for the EasyMenu dll.  This attempts to install the dll in the Visual Studio 2008 and Visual Studio 2005
	/// Toolbox directories only if they exist.
	/// </summary>
	[RunInstaller(true)]
	public class EasyMenuInstaller : Installer
	{
		#region Member Variables
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Constructor
		public EasyMenuInstaller()
		{
			//This call is required by the Windows Component Designer.
			InitializeComponent();
		}
		#endregion

		#region Installer Events
		private void EasyMenuInstaller_AfterInstall(object sender, InstallEventArgs e)
		{
			// The dll must sit beside the installer assembly; a missing file throws and aborts the
			// install before anything is copied.
			string csInstallPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "EasyMenu.dll");
			if (!System.IO.File.Exists(csInstallPath))
				throw new Exception("EasyMenu.dll was not found in the install directory: " + csInstallPath);

			string csHomeDir;

			csHomeDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			csHomeDir = System.IO.Path.Combine(csHomeDir, "Visual Studio 2008");
			// Each version is handled only when its folder exists; Controls and Soltetix are then
			// created as needed, one level at a time.
			if (System.IO.Directory.Exists(csHomeDir))
			{
				csHomeDir = System.IO.Path.Combine(csHomeDir, "Controls");
				if (!System.IO.Directory.Exists(csHomeDir))
					System.IO.Directory.CreateDirectory(csHomeDir);

				csHomeDir = System.IO.Path.Combine(csHomeDir, "Soltetix");
				if (!System.IO.Directory.Exists(csHomeDir))
					System.IO.Directory.CreateDirectory(csHomeDir);

				csHomeDir = System.IO.Path.Combine(csHomeDir, "EasyMenu.dll");
				// Overwrite is true, so a reinstall replaces an earlier copy instead of failing.
				System.IO.File.Copy(csInstallPath, csHomeDir, true);

				// An unregistered ProgID gives a null type and CreateInstance throws; the catch
				// keeps the copied dll and lets the install go on.
				try
				{
					Type csDTE = Type.GetTypeFromProgID("VisualStudio.DTE.9.0");
					DTE csDTEObj = Activator.CreateInstance(csDTE) as DTE;
					csDTEObj.ExecuteCommand("Tools.InstallCommunityControls", string.Empty);
					// Quit closes the automation instance this step started.
					csDTEObj.Quit();
				}
				catch
				{ }  //not a single issue, the install will continue
			}

			// The path is rebuilt from Personal because csHomeDir now holds the 2008 dll path.
			csHomeDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			csHomeDir = System.IO.Path.Combine(csHomeDir, "Visual Studio 2005");
			if (System.IO.Directory.Exists(csHomeDir))
			{
				csHomeDir = System.IO.Path.Combine(csHomeDir, "Controls");
				if (!System.IO.Directory.Exists(csHomeDir))
					System.IO.Directory.CreateDirectory(csHomeDir);

				csHomeDir = System.IO.Path.Combine(csHomeDir, "Soltetix");
				if (!System.IO.Directory.Exists(csHomeDir))
					System.IO.Directory.CreateDirectory(csHomeDir);

				csHomeDir = System.IO.Path.Combine(csHomeDir, "EasyMenu.dll");
				System.IO.File.Copy(csInstallPath, csHomeDir, true);

				try
				{
					Type csDTE = Type.GetTypeFromProgID("VisualStudio.DTE.8.0");
					DTE csDTEObj = Activator.CreateInstance(csDTE) as DTE;
					csDTEObj.ExecuteCommand("Tools.InstallCommunityControls", string.Empty);
					csDTEObj.Quit();
				}
				catch
				{ } //not a single issue, the install will continue
			}
		}

		private void EasyMenuInstaller_BeforeUninstall(object sender, InstallEventArgs e)
		{
			// This outer catch swallows every failure, so cleanup problems never stop the
			// uninstall.
			try
			{
				string csHomeDir;

				csHomeDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				csHomeDir = System.IO.Path.Combine(csHomeDir, "Visual Studio 2008");
				if (System.IO.Directory.Exists(csHomeDir))
				{
					csHomeDir = System.IO.Path.Combine(csHomeDir, "Controls");
					if (System.IO.Directory.Exists(csHomeDir))
					{
						csHomeDir = System.IO.Path.Combine(csHomeDir, "Soltetix");
						if (System.IO.Directory.Exists(csHomeDir))
						{
							//found, delete it
							string csDLL = System.IO.Path.Combine(csHomeDir, "EasyMenu.dll");
							if (System.IO.File.Exists(csDLL))
								System.IO.File.Delete(csDLL);

							try
							{
								// A non-recursive delete throws if the folder still holds other
								// files; the folder is then left in place.
								System.IO.Directory.Delete(csHomeDir);
							}
							catch
							{
							} //not a big deal, don't delete the directory in the user folder
						}
					}

					// The refresh runs whenever the version folder exists, even if Controls or
					// Soltetix was missing.
					try
					{
						Type csDTE = Type.GetTypeFromProgID("VisualStudio.DTE");
						DTE csDTEObj = Activator.CreateInstance(csDTE) as DTE;
						csDTEObj.ExecuteCommand("Tools.InstallCommunityControls", string.Empty);
						csDTEObj.Quit();
					}
					catch
					{ } //not a big deal, it's just a refresh
				}

				// csHomeDir is reset again, since the 2008 branch rewrote it.
				csHomeDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				csHomeDir = System.IO.Path.Combine(csHomeDir, "Visual Studio 2005");
				if (System.IO.Directory.Exists(csHomeDir))
				{
					csHomeDir = System.IO.Path.Combine(csHomeDir, "Controls");
					if (System.IO.Directory.Exists(csHomeDir))
					{
						csHomeDir = System.IO.Path.Combine(csHomeDir, "Soltetix");
						if (System.IO.Directory.Exists(csHomeDir))
						{
							//found, delete it
							string csDLL = System.IO.Path.Combine(csHomeDir, "EasyMenu.dll");
							if (System.IO.File.Exists(csDLL))
								System.IO.File.Delete(csDLL);

							try
							{
								System.IO.Directory.Delete(csHomeDir);
							}
							catch
							{
							} //not a big deal, don't delete the directory in the user folder
						}
					}

					try
					{
						Type csDTE = Type.GetTypeFromProgID("VisualStudio.DTE.8.0");
						DTE csDTEObj = Activator.CreateInstance(csDTE) as DTE;
						csDTEObj.ExecuteCommand("Tools.InstallCommunityControls", string.Empty);
						csDTEObj.Quit();
					}
					catch
					{ } //not a single issue, the install will continue
				}
			}
			catch
			{
			} //not a single issue, the install will continue
		}
		#endregion

		#region Cleanup
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// The base Dispose runs whether or not components was set.
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Hooks BeforeUninstall and AfterInstall; without this call from the constructor, neither
		/// copy nor cleanup would run.
		/// </summary>
		private void InitializeComponent()
		{
			this.BeforeUninstall += new System.Configuration.Install.InstallEventHandler(this.EasyMenuInstaller_BeforeUninstall);
			this.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.EasyMenuInstaller_AfterInstall);

		}
	}
}
