using System;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Diagnostics;
using PSC = System.Drawing.Printing.PrinterSettings.StringCollection;

namespace BriveVik.Common.Printing
{
	/// <summary>
	/// Access-Class für die installierten Drucker.
	/// </summary>
	public static class InstalledPrinters
	{
		#region Fields
		private static bool s_checkedInstalledPrinter;
		private static bool s_hasInstalledPrinter;
		#endregion

		#region InstalledPrinters
		/// <summary>
		/// Returns a list of printers currently installed on the computer.
		/// </summary>
		/// <returns>A <see cref="T:System.Drawing.Printing.PrinterSettings.StringCollection"/> that represents all printers installed on the computer.</returns>
		/// <PermissionSet>
		/// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="C:\Windows\win.ini"/>
		/// 	<IPermission class="System.Security.Permissions.RegistryPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1">
		/// 		<Read>
		/// 			<Path Path="HKEY_CURRENT_USER\Software\Microsoft\Windows NT\CurrentVersion\Windows"/>
		/// 			<Path Path="HKEY_CURRENT_USER\Software\Microsoft\Windows NT\CurrentVersion\Devices"/>
		/// 			<Path Path="HKEY_CURRENT_USER\Software\Microsoft\Windows NT\CurrentVersion\PrinterPorts"/>
		/// 		</Read>
		/// 	</IPermission>
		/// </PermissionSet>
		public static PSC GetInstalledPrinters()
		{
			try
			{
				return PrinterSettings.InstalledPrinters;
			}
			catch (Win32Exception)
			{
				// Enumerating printers can fail with a Win32Exception, for example when the
				// spooler is unavailable. An empty collection is returned instead, so callers only
				// need to handle an empty list.
				Trace.TraceError("Win32Exception beim Aufruf von PrinterSettings.InstalledPrinters.");
				return new PSC(new string[0]);
			}
		}

		/// <summary>
		/// Gibt true zurück, falls dieser Computer installierte Drucker hat. Wenn das nicht der Fall ist, fangen
		/// .NET-PrintDokumente an zu heulen und zu kreischen sobald man husten muß.
		/// </summary>
		public static bool HasInstalledPrinters
		{
			// Callers should check this before creating print documents, because PrintDocument
			// operations fail when no printer exists.
			get
			{
				// The result is cached for the process lifetime, so printers installed later are
				// not detected.
				if (!s_checkedInstalledPrinter)
					s_hasInstalledPrinter = GetInstalledPrinters().Count > 0;
				s_checkedInstalledPrinter = true;
				return s_hasInstalledPrinter;
			}
		}
		#endregion
	}
}
