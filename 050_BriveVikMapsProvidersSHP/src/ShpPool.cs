using System.Text;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.BasicImplementations;
using BriveVik.OGRWrapper;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.SHP
{
	/// <summary>
	///     Eine Static-Klasse zur verwaltung von geladenen SHP-Dateien. Wird die gleiche Datei mehrfach
	///     verwendet, dann bekommt man die gleiche Instanz.
	/// </summary>
	public static class ShpPool
	{
		/// <summary>
		/// One pool for the whole process; the same file name gives the same ShapeFile instance.
		/// </summary>
		static InternalShpMapPool s_shpMapPool = new InternalShpMapPool();

		class InternalShpMapPool : MapPool<ShapeFile>
		{
			protected override SpatialReference GetProjectionSettings(ShapeFile geo)
			{
				return geo.ProjectionSettings;
			}
		}


		/// <summary>
		///		Gibt die Geodatei <see cref="ShapeFile">ShapeFile</see> mit diesem Dateinamen
		///		zurück. 
		///		Gibt es diese Datei nicht, soll null zurückgeliefert werden.
		/// </summary>
		public static ShapeFile GetMap(string dateiname)
		{
			return s_shpMapPool.GetMap(dateiname);
		}


		/// <summary>
		///     Variante mit ProjektionSettings
		/// </summary>
		public static ShapeFile GetMap(string dateiname, SpatialReference projectionsettings)
		{
			ShapeFile geo = s_shpMapPool.GetMap(dateiname, projectionsettings);
			// Only a debug check: a pooled file with a different projection is still returned.
			TraceHelper.Assert(projectionsettings == null || geo?.ProjectionSettings == null || projectionsettings.IsEquivalentTo(geo.ProjectionSettings), false);
			return geo;
		}

		/// <summary>
		///		Fügt die ShapeFile <b>geo</b> mit dem Dateinamen als Schlüssel
		///		der Datei-Liste hinzu
		/// </summary>
		public static void AddMap(ShapeFile geo, string filename)
		{
			s_shpMapPool.AddMap(geo, filename);
		}

		/// <summary>
		///		Fügt die ShapeFile <b>geo</b> mit dem Dateinamen als Schlüssel
		///		der Datei-Liste hinzu
		/// </summary>
		public static void AddMap(ShapeFile geo, string filename, SpatialReference projectionsettings)
		{
			// Checks that the given projection matches the file's own before the file is stored
			// under it.
			TraceHelper.Assert(projectionsettings == null || projectionsettings.IsEquivalentTo(geo.ProjectionSettings), false);
			s_shpMapPool.AddMap(geo, filename, projectionsettings);
		}

		public static void Dump(StringBuilder sb)
		{
			s_shpMapPool.Dump(sb);
		}
	}
}
