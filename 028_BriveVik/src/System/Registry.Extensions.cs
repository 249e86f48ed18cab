/*
 * Opens a key at path, relative to the Registry's CurrentRegistryPath, through the default
 * WinForms provider, and creates it when asked.
 */
using Microsoft.Win32;
using BriveVik.Common.Winforms.Registry;

namespace System {
	public static class RegistryExtensionMethods {
		public static RegistryKey OpenUserKey (this BriveVik.Common.Registry.Registry registry, string path, bool createIfNotExists) {
			return WinFormsRegistryProvider.Default.OpenUserKey(registry.CurrentRegistryPath, path, createIfNotExists);
		}
	}
}
