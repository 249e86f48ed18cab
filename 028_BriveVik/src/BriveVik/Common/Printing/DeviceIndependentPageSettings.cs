/*
 * Describes page size and margins without reference to a device, in one chosen unit, built either
 * from explicit numbers or from a .NET PageSettings of a valid printer. The outer bounds plus the
 * four-element margin array define everything else: InnerBounds is derived from both and writes
 * back into the margin array. Clone rebuilds an instance through the four-argument constructor,
 * and the XML members round-trip the margins, the name and the outer bounds. Equals compares the
 * geometry and the unit within a tolerance.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Properties;
using PS = System.Drawing.Printing.PageSettings;
using RectangleF = BriveVik.Drawing.RectangleF;

namespace BriveVik.Common.Printing
{
	/// <summary>
	/// Datenstruktur, welche die Pagesettings eines .NET-Printdocuments druckerunabhängig beschreibt.
	/// </summary>
	public class DeviceIndependentPageSettings : System.ICloneable, IXmlSerializable
	{
		#region Fields
		/// <summary>
		/// Inch and inch are aliases of Inches, so all three compare equal and share one value.
		/// </summary>
		public enum MeasurementUnit { Centimeter, Millimeter, Inches, HundrethInches, Inch = Inches, inch = Inches };
		public const int LeftMargin = 0;
		public const int TopMargin = 1;
		public const int RightMargin = 2;
		public const int BottomMargin = 3;

		/// <summary>Die Indizes in Margins, nach Seite benannt.</summary>
		public static class Sides
		{
			public const int Left = LeftMargin;
			public const int Top = TopMargin;
			public const int Right = RightMargin;
			public const int Bottom = BottomMargin;
		}

		private MeasurementUnit m_unit;
		private RectangleF m_physicalOuterBounds = new RectangleF(0, 0, 21, 29.7f);
		/// <summary>
		/// Indexed by LeftMargin, TopMargin, RightMargin and BottomMargin; the members of this
		/// class index it with 0 to 3.
		/// </summary>
		private float[] m_margins = new float[4];
		private string m_name = Resources.DeviceIndependentPageSettingsA4Hochformat;
		#endregion

		#region Konstruktoren und Create-Methoden

		public DeviceIndependentPageSettings()
		{ }

		public DeviceIndependentPageSettings(float fOuterWidth, float fOuterHeight, float[] margins, MeasurementUnit unit)
		{
			OuterBounds = new RectangleF(0, 0, fOuterWidth, fOuterHeight);
			if (margins != null)
			{
				// The caller's array is cloned, so changing it later does not affect this object;
				// a null array keeps four zero margins.
				if (margins.Length != 4)
					throw new ArgumentException("margins-Array muss Länge 4 haben oder null sein.", "margins");
				else
					m_margins = (float[])margins.Clone();
			}
			m_unit = unit;
		}

		/// <summary>
		/// Erzeugt aus .NET-Pagesettings ein DeviceIndependentPagesettings.
		/// Es wird die gewählte Maßeinheit berücksichtigt.
		/// </summary>
		/// <param name="ps">Pagesettings aus .NET</param>
		/// <param name="unit">Einheit in der das Objekt zu erzeugen ist.</param>
		public DeviceIndependentPageSettings(PS ps)
			: this(ps, MeasurementUnit.Centimeter)
		{
		}

		/// <summary>
		/// Erzeugt aus .NET-Pagesettings ein DeviceIndependentPagesettings in der angegebenen Einheit.
		/// </summary>
		public DeviceIndependentPageSettings(PS ps, MeasurementUnit unit)
		{
			// Conversionfactor
			float fConvFac = .0254f;//Für Centimeter
			// PageSettings values are in hundredths of an inch, and one of those is 0.0254 cm. For
			// example, an A4 width of 827 gives 827 * 0.0254 = 21.0058 cm, or 210.058 mm with the
			// factor 0.254.
			if (unit == MeasurementUnit.Millimeter)
				fConvFac *= 10; //Für Millimeter
			else if (unit == MeasurementUnit.Inches)
				fConvFac = .01f;
			else if (unit == MeasurementUnit.HundrethInches)
				fConvFac = 1.0f;

			// Without a valid printer, the constructor returns early and the object keeps its
			// field initialisers: 21 x 29.7, zero margins and the A4 portrait name.
			if (ps.PrinterSettings == null || !ps.PrinterSettings.IsValid)
				return;

			Rectangle rPSBounds = ps.Bounds;
			System.Drawing.RectangleF rPSPrintableArea = ps.PrintableArea;

			// Bei Querformat liegt die PrintableArea noch im Hochformat, deshalb wird sie gedreht.
			bool bLandscap = ps.Landscape;
			if (bLandscap)
				rPSPrintableArea = rPSPrintableArea.SwapXY();

			// After the swap, the bounds and the printable area should have the same orientation:
			// both wider than tall, or both taller than wide.
			TraceHelper.Assert(Math.Sign(rPSBounds.Width - rPSBounds.Height) == Math.Sign(rPSPrintableArea.Width - rPSPrintableArea.Height), false);

			// The larger gap on each axis is used for both sides, so the margins come out
			// symmetric. For example, gaps of 18 left and 25 right both become 25.
			float left = Math.Max(rPSPrintableArea.Left - rPSBounds.Left, rPSBounds.Right - rPSPrintableArea.Right);
			float top = Math.Max(rPSPrintableArea.Top - rPSBounds.Top, rPSBounds.Bottom - rPSPrintableArea.Bottom);

			//Unit-Konversion und Dimensionszuordnung
			OuterBounds = new RectangleF(0, 0, rPSBounds.Width * fConvFac, rPSBounds.Height * fConvFac);
			m_margins = new float[]{
									   (left) * fConvFac,
									   (top) * fConvFac,
									   (left) * fConvFac,
									   (top) * fConvFac
								   };

			//Name
			if (bLandscap)
				m_name = string.Format(Resources.DeviceIndependentPageSettingsQuerformat, ps.PaperSize.PaperName);
			else
				m_name = string.Format(Resources.DeviceIndependentPageSettingsHochformat, ps.PaperSize.PaperName);
			m_unit = unit;
		}

		#endregion

		#region Properties

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>Rechteck, welches die physikalische Seitengröße (unter Umständen also Papiergröße) repräsentiert.</summary>
		public RectangleF OuterBounds
		{
			get { return m_physicalOuterBounds; }
			set { m_physicalOuterBounds = value; }
		}

		/// <summary>Rechteck, welches die Seitengröße innerhalb der Margins repräsentiert.</summary>
		public RectangleF InnerBounds
		{
			// Outer bounds 0,0,21,29.7 with margins of 2 each give an inner rectangle from 2,2 to
			// 19,27.7.
			get { return RectangleF.FromLTRB(OuterBounds.Left + Margins[LeftMargin], OuterBounds.Top + Margins[TopMargin], OuterBounds.Right - Margins[RightMargin], OuterBounds.Bottom - Margins[BottomMargin]); }
			set
			{
				// This writes into the array returned by Margins, so it changes this object's
				// margins in place.
				Margins[LeftMargin] = value.Left - OuterBounds.Left;
				Margins[TopMargin] = value.Top - OuterBounds.Top;
				Margins[RightMargin] = OuterBounds.Right - value.Right;
				Margins[BottomMargin] = OuterBounds.Bottom - value.Bottom;
			}
		}

		/// <summary>Die Margins links, oben, rechts und unten.</summary>
		public float[] Margins
		{
			// This returns the internal array itself, not a copy; writing an element changes this
			// object.
			get { return m_margins; }
			set
			{
				if (value == null || value.Length != 4)
					throw new ArgumentNullException("value");
				m_margins = (float[])value.Clone();
			}
		}

		public MeasurementUnit Unit
		{
			get { return m_unit; }
			set { m_unit = value; }
		}


		#endregion

		#region Static Create with System.Drawing.Printing-Pagesettings-coretype conversion

		/// <summary>
		/// A single instance built with the parameterless constructor, reachable through one public
		/// static field.
		/// </summary>
		public static DeviceIndependentPageSettings Default = new DeviceIndependentPageSettings();

		/// <summary>
		/// Erzeugt aus den .NET-PageSettings des Defaultprinters ein DeviceIndependentPageSettings.
		/// </summary>
		public static DeviceIndependentPageSettings GetForDefaultPrinter(MeasurementUnit unit)
		{
			// Only the default page settings of a new PrintDocument are read; they belong to the
			// default printer.
			PrintDocument pd = new PrintDocument();
			PS dops = pd.DefaultPageSettings;
			return new DeviceIndependentPageSettings(dops, unit);
		}

		/// <summary>
		/// As above, in centimetres (the unit of the parameterless constructor).
		/// </summary>
		public static DeviceIndependentPageSettings GetForDefaultPrinter()
		{
			return GetForDefaultPrinter(MeasurementUnit.Centimeter);
		}

		#endregion

		public object Clone()
		{
			// Only the width and height of OuterBounds are passed on, so the clone's outer bounds
			// always start at 0,0.
			DeviceIndependentPageSettings o = new DeviceIndependentPageSettings(this.OuterBounds.Width, this.OuterBounds.Height, this.Margins, this.Unit);
			o.Name = this.Name;
			return o;
		}

		#region IXmlSerializable-Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			var readerHelper = new LTXmlReaderHelper(reader);
			// Each attribute falls back to the value already held when it is absent from the XML.
			m_name = readerHelper.GetAttribute("Name", m_name);
			if (m_margins == null || m_margins.Length != 4)
				throw new Exception("Ungültige Margins");
			for (int i = 0; i < 4; i++)
				Margins[i] = readerHelper.GetAttribute("Margin" + i, Margins[i]);
			// OuterBounds is a child element; the delegate runs when ReadElements reaches that
			// element.
			readerHelper.ReadDelayed("OuterBounds", r => OuterBounds = r);

			readerHelper.ReadElements();
		}

		public void WriteXml(XmlWriter writer)
		{
			var writerHelper = new LTXmlWriterHelper(writer);
			// Each margin becomes an attribute, Margin0 to Margin3, matching the names that
			// ReadXml looks for.
			for (int i = 0; i < Margins.Length; i++)
				writerHelper.WriteAttributeString("Margin" + i, Margins[i]);
			writerHelper.WriteAttributeString("Name", m_name);

			writerHelper.WriteBaseClass();

			// The element is written after all attributes, because an XmlWriter accepts attributes
			// only before child content.
			writerHelper.Write("OuterBounds", OuterBounds);
		}

		#endregion

		#region IEquatable-Members

		/// <summary>
		/// Compares the four edges of the outer bounds and each margin within toleranz, and the
		/// unit exactly. The name is not compared. A margin array whose length is not 4 raises an
		/// exception instead of returning false.
		/// </summary>
		public bool Equals(object obj, float toleranz)
		{
			var o = obj as DeviceIndependentPageSettings;
			if (o == null)
				return false;
			if (Math.Abs(m_physicalOuterBounds.Left - o.m_physicalOuterBounds.Left) > toleranz)
				return false;
			if (Math.Abs(m_physicalOuterBounds.Right - o.m_physicalOuterBounds.Right) > toleranz)
				return false;
			if (Math.Abs(m_physicalOuterBounds.Top - o.m_physicalOuterBounds.Top) > toleranz)
				return false;
			if (Math.Abs(m_physicalOuterBounds.Bottom - o.m_physicalOuterBounds.Bottom) > toleranz)
				return false;
			if ((m_margins.Length != o.Margins.Length) || (m_margins.Length != 4))
				throw new System.Exception("Bad Margins in DeviceIndependentPageSettings");
			for (int i = 0; i < 4; i++)
				if (Math.Abs(m_margins[i] - o.m_margins[i]) > toleranz)
					return false;
			if (m_unit != o.m_unit)
				return false;
			return true;
		}

		#endregion
	}
}
