using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BriveVik.WinApi
{
	public static partial class Win32
	{
		/// <summary>
		/// secur32 functions.
		/// </summary>
		public static class Secur32
		{
			/// <summary>EXTENDED_NAME_FORMAT.NameDisplay</summary>
			private const int NameDisplay = 3;

			[DllImport("secur32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
			private static extern bool GetUserNameEx(int nameFormat, StringBuilder userName, ref uint userNameSize);

			/// <summary>
			/// The display name of the current user ("Vorname Nachname"); where it cannot be had
			/// (no domain, no secur32), the login name. Never throws.
			/// </summary>
			public static string GetUserDisplayNameSafe()
			{
				try
				{
					uint size = 256;
					var sb = new StringBuilder((int)size);
					if (GetUserNameEx(NameDisplay, sb, ref size) && sb.Length > 0)
					{
						return sb.ToString();
					}
				}
				catch (Exception)
				{
					// secur32 not available (e.g. not on Windows): fall back to the login name.
				}
				return Environment.UserName;
			}
		}
	}
}
