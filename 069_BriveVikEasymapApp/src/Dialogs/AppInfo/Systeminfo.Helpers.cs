/*
 * Collects pieces of system information: the kind of session the process runs in, one property of
 * a WMI class, the installed version of an Office application found through reflection, and the
 * desktop screen resolution. The session and WMI helpers turn any exception into Unknown or the
 * caller's default. The Office helper returns null when its reflection targets are missing or a
 * call fails. Two type converters supply display texts for the session kind and for the 64/32 bit
 * flag.
 */
using System.ComponentModel;
using System.Linq;
using System.Management;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.App.Dialogs.AppInfo
{
	/// <summary>
	/// Verwaltet den aktuellen SessionTyp
	/// </summary>
	static class SessionEnvironmentHelper
	{
		//http://www.codeguru.com/csharp/csharp/cs_misc/miscellaneous/article.php/c11915/
		//http://support.microsoft.com/default.aspx?scid=kb;en-us;165677
		public static SessionEnvironment GetSessionEnvironment()
		{
			try
			{
				// Without a SessionName variable, the terminal-server flag alone decides between
				// TerminalServer and Local.
				string sSessionName = System.Environment.GetEnvironmentVariable("SessionName");
				if (sSessionName == null)
				{
					if (System.Windows.Forms.SystemInformation.TerminalServerSession)
						return SessionEnvironment.TerminalServer;
					return SessionEnvironment.Local;
				}

				// Only the first three letters count, e.g. RDP-Tcp#2 gives RDP; a name shorter
				// than three characters makes Substring throw, which the catch turns into Unknown.
				string sTrimmedSessionName = sSessionName.ToUpper().Substring(0, 3);
				if (sTrimmedSessionName == "RDP") 
					return SessionEnvironment.RemoteDesktop;
				// The terminal-server flag is checked before CON, so a console-named session on a
				// terminal server reports TerminalServer.
				if (sTrimmedSessionName == "ICA" || 
					System.Windows.Forms.SystemInformation.TerminalServerSession) 
					return SessionEnvironment.TerminalServer;
				if (sTrimmedSessionName == "CON") 
					return SessionEnvironment.Console;
				return SessionEnvironment.Local;
			}
			catch
			{
				return SessionEnvironment.Unknown;
			}
		}

		public enum SessionEnvironment
		{
			Unknown = 0,
			Local = 1,
			TerminalServer = 2,
			Console = 3,
			RemoteDesktop = 4,
		}

		/// <summary>
		/// Summary description for SessionEnvironmentConverter.
		/// </summary>
		public class SessionEnvironmentConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
		{
			/// <summary>
			/// Values and display texts are paired by position, so both arrays must keep the same
			/// order; that order differs from the enum's numeric order.
			/// </summary>
			public SessionEnvironmentConverter() : base
				(
					new object[]{SessionEnvironmentHelper.SessionEnvironment.Unknown,
						SessionEnvironmentHelper.SessionEnvironment.Local,
						SessionEnvironmentHelper.SessionEnvironment.Console,
						SessionEnvironmentHelper.SessionEnvironment.RemoteDesktop,
						SessionEnvironmentHelper.SessionEnvironment.TerminalServer},
					new string[]{BriveVik.Easymap.App.Dialogs.AppInfo.SystemInfo_Resources.SessionEnvironment_Unknown,
						BriveVik.Easymap.App.Dialogs.AppInfo.SystemInfo_Resources.SessionEnvironment_Local,
						BriveVik.Easymap.App.Dialogs.AppInfo.SystemInfo_Resources.SessionEnvironment_Console,
						BriveVik.Easymap.App.Dialogs.AppInfo.SystemInfo_Resources.SessionEnvironment_RemoteDesktop,
						BriveVik.Easymap.App.Dialogs.AppInfo.SystemInfo_Resources.SessionEnvironment_Terminalserver}
					)
			{
			}
		}
	}

	public class SystemtypTypeConverter : BoolTypeConverter
	{
		public static BoolDefaultTypeConverter Instance = new BoolDefaultTypeConverter();
		public SystemtypTypeConverter() : base
			(
				BriveVik.Easymap.App.Dialogs.AppInfo.SystemInfo_Resources.Systemtyp_64,
				BriveVik.Easymap.App.Dialogs.AppInfo.SystemInfo_Resources.Systemtyp_32
			)
		{
		}
	}

	static class WMIHelper
	{
		public static string GetWMISettings(string wmiClass, string wmiProperty, string def)
		{
			try
			{
				// Only class names made of letters, digits and underscores are put into the query
				// text; anything else returns def without querying.
				if (wmiClass == null || !System.Text.RegularExpressions.Regex.IsMatch(wmiClass, "^[A-Za-z0-9_]+$"))
					return def;
				using (var searcher = new ManagementObjectSearcher(string.Format("SELECT * FROM {0}", wmiClass)))
				using (var results = searcher.Get())
				{
					// The results are materialised into a list so every returned object can be
					// disposed in the finally block.
					var objects = results.OfType<ManagementObject>().ToList();
					try
					{
						// Only the first object's property is read; an empty result makes First
						// throw and an unknown property name also throws, and both end in def
						// through the outer catch.
						var who =
							(from r in objects
							 select r.GetPropertyValue(wmiProperty)).First();
						return who != null ? who.ToString() : def;
					}
					finally
					{
						foreach (var o in objects)
							o.Dispose();
					}
				}
			}
			catch
			{
				return def;
			}
		}
	}

	public static class OfficeVerHelper
	{
		/// <summary>
		/// Ermittelt die Informationen über eine installierte Office-Anwendung und baut
		/// daraus einen einfachen informativen String für die Sysinfo.
		/// </summary>
		public static string GetInstalledOfficeProduct(string progID, string friendlyProductName)
		{
			// via Reflection, um Handling der Optionalen Referenz auf
			// MsOfficeInterObja zu erklaeren!
			//
			var type = System.Type.GetType("BriveVik.Easymap.MSOfficeInterop.DocumentFormats.MSOfficeInstallation, BriveVik.Easymap.MSOfficeInterop");
			if (type == null)
			{
				return null;
			}
			var methodbyProgId = type.GetMethod("GetInstalledVersionByRegistryProgID", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			if (methodbyProgId == null)
			{
				return null;
			}
			var methodExbyProgId = type.GetMethod("GetInstalledVersionExByRegistryProgID", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			if (methodExbyProgId == null)
			{
				return null;
			}
			var methodName = type.GetMethod("OfficeVersionToProductName", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			if (methodName == null)
			{
				return null;
			}
			try
			{
				// A version of 0 from the ProgID lookup means not installed, and so does a null
				// version string.
				int nVersion = (int)methodbyProgId.Invoke(null, new object[] { progID });
				if (nVersion == 0)
				{
					return SystemInfo_Resources.NichtInstalliert;
				}

				string sVersion = (string)methodExbyProgId.Invoke(null, new object[] { progID });
				if (sVersion == null)
				{
					return SystemInfo_Resources.NichtInstalliert;
				}
				
				string sProdName = (string)methodName.Invoke(null, new object[] { nVersion });
				// For example, the arguments Word, version string 1.2 and product name X give Word
				// 1.2 (X).
				return string.Format("{0} {1} ({2})", friendlyProductName, sVersion, sProdName);
			}
			catch
			{
				return null;
			}
		}
	}


	public static class DesktopGraphicsHelper
	{
		public static ResolutionInformation GetScreenResolutionInfos()
		{
			// The desktop graphics object is disposed once the resolution data has been read from
			// it.
			using (IGraphics gDesktop = Desktop.GetGraphics())
			{
				ResolutionInformation res = gDesktop.GetResolutionInformation();
				return res;
			}
		}
	}
}
