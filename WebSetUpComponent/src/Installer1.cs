/*
 * After installation, writes an Internet shortcut to the virtual directory named by the VDIR
 * install parameter onto the desktop and into a new Programs-menu subfolder, then opens the site's
 * index page in Internet Explorer.
 */
namespace WebSetUpComponent
{
	using System.Collections; 
	using System.ComponentModel;
	using System.Configuration.Install;
	using System.Diagnostics;
	using System.IO;
	using System;

	/// <summary>
	/// RunInstaller(true) lets install tooling find and run this class.
	/// </summary>
	[
		RunInstaller( true )
	]
	public class Installer1 : System.Configuration.Install.Installer
	{
		private System.ComponentModel.Container components;

		public Installer1()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

		protected override void OnAfterInstall(IDictionary savedState)
		{
			base.OnAfterInstall(savedState);

			// With VDIR "Samples" the path ends "/Samples/"; a missing VDIR leaves an empty
			// segment.
			string samplesUrl = "http://localhost/" + Context.Parameters["VDIR"] + "/";


			string folderToUse = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);


			FileInfo uriFile = new FileInfo(folderToUse + "\\SmartGrid Samples.url");
			// CreateText overwrites any existing shortcut, so reinstalling replaces it.
			StreamWriter s = uriFile.CreateText();
			s.WriteLine( "[InternetShortcut]" );
			s.WriteLine( "URL=" + samplesUrl );
			s.Close();



			folderToUse = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Programs);

			// CreateDirectory does nothing when the folder already exists.
			System.IO.Directory.CreateDirectory(folderToUse + "/SmartGrid/");
			folderToUse = folderToUse + "/SmartGrid/";

			uriFile = new FileInfo(folderToUse + "\\SmartGrid Samples.url");
			s = uriFile.CreateText();
			s.WriteLine( "[InternetShortcut]" );
			s.WriteLine( "URL=" + samplesUrl );
			s.Close();

			// Starts only after both shortcut files are written.
			System.Diagnostics.Process.Start("IExplore.exe", "http://localhost/" + Context.Parameters["VDIR"] + "/index.htm");

		}




	}
}
