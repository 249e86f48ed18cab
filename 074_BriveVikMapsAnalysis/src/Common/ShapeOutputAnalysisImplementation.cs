using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Undo;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;
using LTDrawing = BriveVik.Drawing;

namespace BriveVik.Maps.Analysis.Common
{
	[DefaultResourceClass(typeof(ShapeOutputAnalysisImplementation_Resources))]
	public class ShapeOutputAnalysisImplementation : GenericKlassifizierteAnalyseImplementation, IIconProvider, IMaskBehaviour
	{
		#region Properties

		private bool _clipAtMask;

		private ElementMaskedModes _elementMaskedMode;

		public const bool DefaultClipElementsAtMask = true;

		#region Gestaltungsmerkmale

		protected override EditedFeature[] InternalGetGestaltungsmerkmale()
		{
			return new EditedFeature[]
			{
				EditedFeature.AussenlinieFarbe,
				EditedFeature.Vollfarbe,
			};
		}

		protected override EditedFeature InternalGetMostImportantGestaltungsmerkmal()
		{
			return EditedFeature.Vollfarbe;
		}

		#endregion

		#region ClipAtMask

		/// <summary>
		/// When the mask is not empty, it indicates whether the element is drawn clipped (diminished) at the mask or not
		/// </summary>
		/// <remarks>
		/// If the mask is empty and if the element is clipped at the mask, the symbol which draws the element
		/// will try to draw its entire filling at the used scale.
		/// You must implement filling the element relatively to clipping rectangle or so.
		/// When <see cref="ElementMaskedMode" /> is not set to 'Invisible' and the element lies entierly outside the mask, some symbol types
		/// will not draw the parts of elements which lies outside the masked rectangle. You must override it
		/// when you need an other behavior.
		/// </remarks>
		[CategoryRes("Inseldarstellung")] // PATTERN analysis.island
		[LTPropertyRes("ClipAtMask", Order = 1)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool ClipAtMask
		{
			get { return _clipAtMask; }
			set
			{
				// Equal values return early so no change events are raised for a no-op assignment.
				if (object.Equals(this.ClipAtMask, value))
					return;

				// Changing is raised before the field is updated and Changed after it, so
				// listeners see the old value first and the new one second.
				this.RaisePropertyChanging(nameof(ClipAtMask));
				_clipAtMask = value;
				this.RaisePropertyChanged(nameof(ClipAtMask));
			}
		}

		#endregion

		#region ElementMaskedMode

		/// <summary>
		/// Indicates if and how to draw elements which have no intersection with the mask.
		/// </summary>
		[CategoryRes("Inseldarstellung")] // PATTERN analysis.island
		[LTPropertyRes("ElementMaskedMode", Order = 2)]
		[TypeConverter(typeof(ElementMaskedModesConverter))]
		public ElementMaskedModes ElementMaskedMode
		{
			get { return _elementMaskedMode; }
			set
			{
				if (object.Equals(this.ElementMaskedMode, value))
					return;

				this.RaisePropertyChanging(nameof(ElementMaskedMode));
				_elementMaskedMode = value;
				this.RaisePropertyChanged(nameof(ElementMaskedMode));
			}
		}

		#endregion

		#region UniformFill

		/// <summary>
		/// Each instance gets its own clone of the shared transparent brush when the brush can be
		/// cloned.
		/// </summary>
		private Brush _uniformFill = ExtensionMethodsCommon.CloneIfClonable(Brushes.Transparent);

		/// <summary>
		/// Gets the value that is used as filling if the user doesn't use a classifier.
		/// </summary>
		[CategoryRes("Darstellung")] // PATTERN Darstellung
		[LTPropertyRes("Fuellung", Order = 3)]
		[TypeConverter(typeof(BrushRGBTypeConverter))]
		[Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
		public Brush UniformFill
		{
			get { return _uniformFill; }
			set
			{
				if (object.Equals(this.UniformFill, value))
					return;

				this.RaisePropertyChanging(nameof(UniformFill));
				_uniformFill = value;
				this.RaisePropertyChanged(nameof(UniformFill));
			}
		}

		#endregion

		#region UniformLineWidthScreen

		MetricFloat _uniformLineWidthScreen = MetricFloat.Default;

		/// <summary>
		/// Gets the outlining solidity in non-scaling screen units.
		/// </summary>
		[LTPropertyRes("Linienbreite", Order = 12)]
		[TypeConverter(typeof(MetricFloatConverterLineWidth0AsHaarlinie))]
		[Editor(typeof(MetricFloatLineWidthEditor0AsHaarlinie), typeof(LTTypeEditor))]
		public MetricFloat UniformLineWidthScreen
		{
			get
			{
				return _uniformLineWidthScreen;
			}
			set
			{
				// A value equal to the current width is ignored and raises no events.
				if (value == this.UniformLineWidthScreen)
					return;

				this.RaisePropertyChanging(nameof(UniformLineWidthScreen));
				_uniformLineWidthScreen = value;
				this.RaisePropertyChanged(nameof(UniformLineWidthScreen));
			}
		}

		/// <summary>
		/// Converts the screen line width to world units for g: the width is read in inches,
		/// changed from inches to pixels at g.DpiX, then divided by the x scale of g.Transform. For
		/// example, with a world-per-pixel factor of 2 in Elements[0], a 10 pixel width becomes 5.
		/// </summary>
		public float GetWorldLineWidth(LTDrawing.IGraphics g)
		{
			float f = UniformLineWidthScreen.ToScalar(MetricUnit.Zoll);
			float f2 = LTDrawing.Extensions.ChangeUnit(GraphicsUnit.Inch, GraphicsUnit.Pixel, g.DpiX, f);
			// Elements[0] is taken as the only scale factor, so a rotated or skewed transform is
			// not accounted for, and a zero factor divides by zero.
			f2 /= g.Transform.Elements[0]; // MeterPerPixel
			return f2;
		}

		#endregion

		#endregion

		protected override string InternalGetCaption(EditedFeature ef)
		{
			if (ef == EditedFeature.AussenlinieFarbe)
				return SymbolanalyseImplementation_Resources.Randfarbe;

			return base.InternalGetCaption(ef);
		}

		/// <summary>
		/// Gets a value indicating if the masked rectangle is used as clipping region
		/// </summary>
		/// <returns><see langword="true" /> when the symbol must use the masked rectangle as clipping region</returns>
		public virtual bool ClipElementsAtMask()
		{
			// This always returns true whatever ClipAtMask holds; subclasses override it to change
			// the clipping.
			return true;
		}

		/// <summary>
		/// Gets the outline of a sample element which is used as icon.
		/// </summary>
		/// <param name="bounds">The bounds</param>
		/// <returns>Der Umriss des Musterelements; null, wenn kein Umriss verfügbar ist</returns>
		protected virtual IEnumerable<PointF> InternalGetIconSampleOutline(RectangleF bounds)
		{
			return null;
		}

		#region IIconProvider Member

		/// <summary>
		/// Returns null when no sample outline exists or it has no points; callers must handle a
		/// missing icon.
		/// </summary>
		public IImage GetIcon(IconProviderArgs args)
		{
			var outline = InternalGetIconSampleOutline(new RectangleF(0, 0, args.Size.Width, args.Size.Height));
			if (outline == null)
				return null;

			Brush brush = Brushes.Black;
			// The outline colour comes from the first class of the outline-colour classification;
			// with no classes, or none at all, black is used.
			Klassifizierung klass = this.GetKlassifizierungByEditedFeature(EditedFeature.AussenlinieFarbe, EditedFeatureMatchMode.Contained);

			if (klass != null && klass.Klassen.Count > 0)
				brush = klass.Klassen[0].farbe;

			var points = outline.ToArray();
			if (points.Length == 0)
				return null;

			IBitmap resultImage = args.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
			using (IGraphics gh = args.DrawingFactory.CreateGraphics(resultImage))
			{
				gh.SmoothingMode = LTDrawing.Drawing2D.SmoothingMode.AntiAlias;

				// A null UniformFill draws only the outline.
				if (this.UniformFill != null)
					gh.FillPolygon(this.UniformFill, points);

				// Width 0 gives a one-pixel hairline whatever the icon size.
				using (Pen p = new Pen(brush, 0))
				{
					gh.DrawPolygon(p, points);
				}
			}

			return resultImage;
		}

		#endregion

		#region IXmlSerializable Member

		public override void WriteXml(XmlWriter writer)
		{
			var xml = new LTXmlWriterHelper(writer);

			xml.WriteAttributeString("UniformLineWidthScreen", this.UniformLineWidthScreen);
			xml.WriteAttributeString("ClipAtMask", this.ClipAtMask);
			xml.WriteEnumValue("ElementMaskedMode", this.ElementMaskedMode);

			// The base class is written between the attributes and the UniformFill element, so
			// attributes stay ahead of any child elements.
			xml.WriteBaseClass(base.WriteXml);

			xml.Write("UniformFill", this.UniformFill);
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);

			// Attribute
			this.UniformLineWidthScreen = xml.GetAttribute("UniformLineWidthScreen", this.UniformLineWidthScreen);
			this.ClipAtMask = xml.GetAttribute("ClipAtMask", this.ClipAtMask);
			this.ElementMaskedMode = xml.GetEnumValue("ElementMaskedMode", this.ElementMaskedMode);

			// Elemente
			xml.ReadDelayed("UniformFill", (Brush b) => UniformFill = b);

			xml.ReadElements(base.ReadXml);
		}

		#endregion


	}
}
