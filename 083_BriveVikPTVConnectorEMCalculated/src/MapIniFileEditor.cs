/*
 * Configures the base file editor with a map.ini filter, an all-files fallback and "ini".
 */
using BriveVik.Common.Controls.TypeEditors;

namespace BriveVik.PTVConnector.EM.CalculatedData
{
	public class MapIniFileEditor : FileEditor
	{
		public MapIniFileEditor() : base($"{GeocodingColumn_Resources.PtvKarten} (map.ini)|map.ini|{GeocodingColumn_Resources.AlleDateien} (*.*)|*.*", "ini")
		{
		}
	}
}
