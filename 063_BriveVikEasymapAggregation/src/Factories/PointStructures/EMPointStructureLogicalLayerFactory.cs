using BriveVik.Maps.Providers;
using System;
using System.Collections.Generic;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.Bindings.PointStructures;
using BriveVik.Easymap.Aggregation.Factories.Internal;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Factories;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Factories;

namespace BriveVik.Easymap.Aggregation.Factories.PointStructures
{
	/// <summary>
	/// Fügt die Layer einer Punktebene (<see cref="PointStructure"/>) in eine Karte ein und bindet sie an die Struktur.
	/// </summary>
	public class EMPointStructureLogicalLayerFactory : EMGeographicLayerFactory, IFactoryBindingInformation
	{
		public EMPointStructureLogicalLayerFactory()
		{
		}

		public EMPointStructureLogicalLayerFactory(PointStructure structure)
		{
			this.Structure = structure;
		}

		public PointStructure Structure { get; set; }

		protected virtual bool InsertBindings
		{
			get { return true; }
		}

		/// <summary>
		/// Die Karte der Struktur (eine neue Struktur bekommt ihre eigene); ohne Struktur wird die Verbindungszeichenfolge geöffnet.
		/// </summary>
		public override GeographicLayerFactory._PhysicalMaps CreatePhysicalMaps(IServiceProvider factory)
		{
			if (Structure == null)
				return base.CreatePhysicalMaps(factory);
			var map = Structure.PhysicalLayer?.PhysicalMap ?? new PointStructurePhysicalMap(Structure);

			var entry = new GeographicLayerFactory._PhysicalMaps();
			entry.DefaultProviderName = map.GetProviderName();
			entry.Maps.Add(map);
			return entry;
		}

		public override void Finish(object[] createdObjects)
		{
			if (this.InsertBindings)
			{
				// The layers as inserted, also those in the level's compound layer.
				foreach (var gl in ToGeographicLayers(createdObjects))
				{
					if (gl.LogicalLayer is PointStructureLogicalLayer)
						((IFactoryBindingInformation)this).CreateBindings(gl);
				}
			}

			// The labels take the settings' font (Punktebenen > Beschriftung) at its size on paper, as a district level's labels take theirs.
			foreach (var gl in ToGeographicLayers(createdObjects))
			{
				if ((gl.LogicalLayer as PointStructureLogicalTextLayer)?.DefaultStyle is BriveVik.Maps.Layout.Styles.BasicTextualStyle2 style)
				{
					var font = AggregationGlobalSettings.Instance.PointTextLayerFont.AssignUnitRaw(GraphicsUnit.World);
					style.Unit = BriveVik.Maps.Layout.Styles.Units.Coord;
					style.Font = new Font(font.FontFamily, font.Size.ChangeUnit(MetricUnit.Means, MetricUnit.Centimeter) * BriveVik.WindowlessComponents.LayoutMetricHelper.GetCoordsPerCm(gl), font.Style, GraphicsUnit.World);
				}
			}

			base.Finish(createdObjects);
		}

		/// <summary>
		/// Standardsymbol für Kundenstandorte (Raute), im globalen Bildcache abgelegt.
		/// </summary>
		public static TransparentImage GetKundenstandortImage()
		{
			TransparentImage symbol = new TransparentImage();
			symbol.ColorizeMode = ColorizeMode.Colorize;
			symbol.EmbedPicture = true;
			symbol.FileName = "Kundenstandortsymbol";
			symbol.LocalizedDescription = Factories_PointStructures_Resources.StandardsymbolFuerKundenstandorte;

			IBitmap image = BriveVik.Drawing.Factories.Instance.CreateBitmap(400, 400);
			IGraphics g = image.CreateGraphics();
			PointF[] raute = new PointF[] {
				new PointF(200f, 0f), new PointF(400f, 200f), new PointF(200f, 400f), new PointF(0f, 200f)
			};
			// Magenta only marks the background for MakeTransparent.
			g.Clear(Color.Magenta);
			g.FillPolygon(Brushes.DarkGray, raute);
			g.DrawPolygon(Pens.Black, raute);
			g.Dispose();
			image.MakeTransparent(Color.Magenta);

			GlobalImageCache.PutImage(symbol.FileName, image);
			return symbol;
		}

		#region IFactoryBindingInformation-Member

		IEnumerable<IDataBinding> IFactoryBindingInformation.GetBindings(GeographicLayer gl)
		{
			foreach (var b in this.Document.DataBindingManager.FindFrom<PointStructureLogicalLayerBinding>(gl.Name))
			{
				yield return b;
			}
		}

		void IFactoryBindingInformation.CreateBindings(GeographicLayer gl)
		{
			PointStructureLogicalLayerBinding binding = new PointStructureLogicalLayerBinding(gl);
			DocumentHelper.CreateBinding(this.Document, binding, binding.BindFrom, binding.BindTo, false, true);
		}

		#endregion
	}
}
