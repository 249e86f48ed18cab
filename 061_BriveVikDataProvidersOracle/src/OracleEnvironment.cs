/*
 * Loads the ODP.NET Oracle client and helps Windows find its native DLLs.
 * Oracle102OrHigherIsInstalled loads the client assembly by reflection and runs its static
 * Initialize, returning false on any missing piece or exception. ODPNetInstallPath reads the
 * DllPath registry value stored under the loaded assembly's version. EnsureDllPathsAvailable opens
 * a throwaway connection, and when that fails with a FileLoadException naming ORAOPS and the
 * expected code, it calls AddODPDllSearchPaths, which hands that registry path to SetDllDirectory.
 */
using BriveVik.Common.Logging;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace BriveVik.Data.Providers.Oracle
{
	public static class OracleEnvironment
	{
		/// <summary>
		/// Set only after an install path was found, so a call that finds no path can be retried
		/// later.
		/// </summary>
		private static bool s_bSetAddODPDllSearchPathsCalled;
		/// <summary>
		/// Set before the probe runs, so the probe happens at most once per process, even when it
		/// fails.
		/// </summary>
		private static bool s_bEnsureDllPathsAvailable;

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool SetDllDirectory(string lpPathName);

		public static bool Oracle102OrHigherIsInstalled()
		{
			try
			{
				Assembly _ass = Assembly.LoadWithPartialName("Oracle.DataAccess");
				if (_ass == null)
					return false;

				Type _initType = _ass.GetType("Oracle.DataAccess.Client.OracleInit");
				if (_initType == null)
					return false;

				MethodInfo _initech = _initType.GetMethod("Initialize", BindingFlags.Public | BindingFlags.Static);
				if (_initech == null)
					return false;

				// An exception thrown by Initialize lands in the catch below and yields false.
				_initech.Invoke(null, null);
			}
			catch (Exception _Ex)
			{
				TraceHelper.TraceInformation("OracleProvider", _Ex);
				return false;
			}

			return true;

		}

		public static string ODPNetInstallPath
		{
			get
			{
				try
				{
					var oracleDataAccessClientAssembly = Assembly.GetAssembly(typeof(global::Oracle.DataAccess.Client.OracleConnection));
					if (oracleDataAccessClientAssembly == null)
						return null;
					var assemblyVersion = oracleDataAccessClientAssembly.GetName().Version.ToString();

					string subKey = string.Format(Registry.LocalMachine.ToString() + @"\SOFTWARE\Oracle\ODP.NET\{0}", assemblyVersion);

					var valTemp = Registry.GetValue(subKey, "DllPath", ((object) null));
					return valTemp == null ? null : valTemp.ToString();
				}
				catch (Exception _exc)
				{
					return null;
				}
			}
		}

		public static void AddODPDllSearchPaths()
		{
			if (s_bSetAddODPDllSearchPathsCalled)
				return;
			var _dllFilePath = ODPNetInstallPath;
			if (_dllFilePath == null)
				return;

			s_bSetAddODPDllSearchPathsCalled = true;
			try
			{
				SetDllDirectory(_dllFilePath);
			}
			catch (Exception _exc)
			{
				TraceHelper.TraceError(_exc, true);
			}
		}

		public static void EnsureDllPathsAvailable()
		{
			if (s_bEnsureDllPathsAvailable)
				return;
			s_bEnsureDllPathsAvailable = true;
			try
			{
				var connStrBuilder = new global::Oracle.DataAccess.Client.OracleConnectionStringBuilder();
				// A full descriptor is used as DataSource, so opening triggers loading of the
				// client libraries; only a FileLoadException is acted on, and any other failure,
				// such as the host not resolving, is ignored.
				connStrBuilder.DataSource = "(DESCRIPTION=(ADDRESS_LIST=(ADDRESS=(PROTOCOL=TCP)(HOST=EASYMAP_CONNECTION_TEST)(PORT=1521)))(CONNECT_DATA=(SERVER=DEDICATED)(SERVICE_NAME=EASYMAP_CONNECTION_TEST)))";

				using (var conn = new global::Oracle.DataAccess.Client.OracleConnection(connStrBuilder.ConnectionString))
				{
					conn.Open();
					conn.Close();
				}
			}
			catch (FileLoadException _exc)
			{
				// Upper-casing makes both substring checks case-insensitive.
				if (_exc.Message.ToUpper().Contains("ORAOPS") && _exc.Message.ToUpper().Contains("0X8007007E"))
				{
					AddODPDllSearchPaths();
				}
			}
			catch (Exception _exc)
			{
			}
		}
	}
}
