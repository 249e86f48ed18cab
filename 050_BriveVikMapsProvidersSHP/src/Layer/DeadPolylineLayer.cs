using BriveVik.Common.Xml;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.LegendEntries;
using BriveVik.Maps.Providers.SHP.Layer.SpecialLineStyle;
using BriveVik.OGRWrapper;
using System.IO;
using System.Xml.Schema;

namespace BriveVik.Maps.Providers.SHP.Layer
{
	/// <summary>
	///     Ein Polylinelayer für das SHP-Internal-DeadLayer.
	/// </summary>
	public class DeadPolylineLayer : PolylineLayer, ILogicalDeadBorderLayer
	{
		public DeadPolylineLayer()
			: base()
		{ }

		public DeadPolylineLayer(ShapeFile shpFile, string filename)
			: base(shpFile, filename)
		{ }


		/// <summary>
		/// Registers the type once for the property grid's descriptions.
		/// </summary>
		static DeadPolylineLayer()
		{
			Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(DeadPolylineLayer));
		}
	}


	/// <summary>
	///     Ein static-Helfer, der die UniqueFilename nachrüstet, wenn noch nicht vorhanden
	///     und ein Bindeglied zwischen Mask und Styles schafft. 
	///     Alte Masken werden dabei ebenfalls korrigiert.
	/// </summary>
	public static class ShapeLogicalLayerFix1
	{
		/// <summary>
		///     Dieser Fix sucht bei ShpLogicalLayer, die noch keine UniqueFilename hat, eine mit
		///		einem bestmöglichen Inhalt.
		/// </summary>
		public static void FixUniqueFilename(ILogicalLayer ll)
		{
			// Only ShpLogicalLayers without a UniqueFilename are fixed, and only when the file
			// exists on disk.
			if (!(ll is ShpLogicalLayer sll) || !string.IsNullOrEmpty(sll.UniqueFilename))
				return;
			string fn = sll.ShapeFile?.Filename;
			if (string.IsNullOrEmpty(fn) || !File.Exists(fn))
				return;
			sll.UniqueFilename = LTXmlWriterHelper.GetUniqueFilename(fn);

			// The mask is corrected only after the name is set, using the same file path.
			if (sll.Mask is Masks.ShpMask mask)
				Masks.ShapeMaskFix2.FixMaskMitVorschlag(mask, fn);
		}
	}
}
