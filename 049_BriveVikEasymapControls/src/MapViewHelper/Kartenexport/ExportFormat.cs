/*
 * Holds one export choice: its key, a caption that ToString returns, a file extension and a
 * physical map creator that it owns. Dispose nulls the creator after disposing it, so repeated
 * calls dispose it only once.
 */
using System;

namespace BriveVik.Easymap.Controls.MapViewHelper.Kartenexport {
	public class ExportFormat : IDisposable {
		public ExportFormat(string key, string caption, string fileExtension, Maps.Providers.Creation.IPhysicalMapCreator physicalMapCreator) {
			Key = key;
			Caption = caption;
			PhysicalMapCreator = physicalMapCreator;
			FileExtension = fileExtension;
		}
		public void Dispose() {
			if (PhysicalMapCreator != null) {
				PhysicalMapCreator.Dispose();
				PhysicalMapCreator = null;
			}
		}
		public string Key { get; internal set; }
		public string Caption { get; internal set; }
		public Maps.Providers.Creation.IPhysicalMapCreator PhysicalMapCreator { get; internal set; }
		public string FileExtension { get; internal set; }
		public override string ToString() => Caption;
	}
}
