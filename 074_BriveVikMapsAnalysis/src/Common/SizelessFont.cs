/*
 * Holds a font as only a name and a style, with the size supplied by the caller each time a
 * concrete font is made. It also provides a property-grid editor that edits the value through a
 * full font dialog with the size locked, and a comparer that orders instances by name and then
 * style. Instances round-trip through XML as two attributes. Equality, hashing and comparison all
 * rely on the same two fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.Comparison;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using LTDrawing = BriveVik.Drawing;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Schriftart OHNE Schriftgröße, für Texte in 'NaturalStandard'-Symbolen
	/// </summary>
	[Editor(typeof(SizelessFontEditor), typeof(LTTypeEditor))]
	[TypeConverter(typeof(SizelessFontConverter))]
	public class SizelessFont : IXmlSerializable, ICloneable, IExternalResourceDependent
	{
		/// <summary>
		/// Guards the one-time registration of SizelessFontComparer with DefaultComparer. Only the
		/// parameterless constructor checks it. Because DefaultInstance is built with that
		/// constructor during static initialization, registration happens as soon as the type is
		/// first used.
		/// </summary>
		static bool s_addedDefComparer = false;

		/// <summary>
		/// Gets the default instance
		/// </summary>
		public static SizelessFont DefaultInstance = new SizelessFont();

		public SizelessFont()
		{
			if (!s_addedDefComparer)
			{
				DefaultComparer.AddComparer(typeof(SizelessFont), new SizelessFontComparer());
				s_addedDefComparer = true;
			}

		}

		public SizelessFont(Font font)
		{
			this.InitFrom(font);
		}

		public SizelessFont(string fontName, FontStyle fontStyle)
		{
			this.FontName = fontName;
			this.FontStyle = fontStyle;
		}

		/// <summary>
		/// Used until a name is assigned. The style field starts at the enum's zero value.
		/// </summary>
		string _name = "Arial";

		public string FontName
		{
			get { return _name; }
			set
			{
				// Rejecting null lets Equals, GetHashCode and Compare call methods on FontName
				// without null checks.
				if (value == null)
					throw new ArgumentNullException();

				_name = value;
			}
		}

		FontStyle _style;

		public FontStyle FontStyle
		{
			get { return _style; }
			set { _style = value; }
		}

		/// <summary>
		/// Size and unit come from the caller. The returned font belongs to the caller, which
		/// disposes it, as the editor and ReadXml do.
		/// </summary>
		public LTDrawing.Font CreateFont(float fSize, GraphicsUnit unit)
		{
			LTDrawing.Font result = new LTDrawing.Font(this.FontName, fSize, this.FontStyle, unit);
			return result;
		}

		public void InitFrom(Font fontVorlage)
		{
			if (fontVorlage == null)
				throw new ArgumentNullException(nameof(fontVorlage));

			this.FontName = fontVorlage.Name;
			this.FontStyle = fontVorlage.Style;
		}
	
		#region IXmlSerializable Member

		public XmlSchema GetSchema()
		{
			return null;	// wird nicht verwendet
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);

			this.FontName = xml.GetAttribute("FontName", this.FontName);
			this.FontStyle = xml.GetEnumValue("FontStyle", this.FontStyle);
			// When a nested Font element is present and non-null, it replaces the name and style
			// already taken from the attributes.
			xml.ReadDelayed("Font", (Font af) =>
			{
				if (af != null)
					InitFrom(af);
			});

			xml.ReadElements();

			// The 12-unit font exists only so the helper can check for font replacement by name
			// and style. The size is irrelevant, and the font is disposed at once.
			using (Font tempFont = CreateFont(12, GraphicsUnit.World))
			{
				xml.CheckAutoFontReplacement(tempFont);
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);

			// Only the two attributes are written. The Font element handled by ReadXml is never
			// produced here.
			xml.WriteAttributeString("FontName", this.FontName);
			xml.WriteEnumValue("FontStyle", this.FontStyle);
		}

		#endregion

		public object Clone()
		{
			SizelessFont result = new SizelessFont();

			result.FontName = this.FontName;
			result.FontStyle = this.FontStyle;

			return result;
		}

		public override bool Equals(object obj)
		{
			SizelessFont other = obj as SizelessFont;
			if (other == null)
				return false;

			return object.Equals(this.FontName, other.FontName)
				&& object.Equals(this.FontStyle, other.FontStyle);
		}

		public override int GetHashCode()
		{
			// XORs a fixed seed with the hashes of both fields. Two instances that are equal by
			// Equals therefore always hash alike.
			int hc = 9588;
			hc ^= this.FontName.GetHashCode();
			hc ^= this.FontStyle.GetHashCode();
			return hc;
		}


		#region IExternalResourceDependent Member

		IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
		{
			List<IExternalResource> erc = new List<IExternalResource>();
			erc.Add(new ExternalFontResource(this.FontName));
			return erc;
		}

		#endregion
	}

	/// <summary>
	/// Description 'SizelessFont' editor
	/// </summary>
	public class SizelessFontEditor : FontEditorWinforms
	{
		static StringFormat s_sfLeftCentered;

		static SizelessFontEditor()
		{
			// Cloning leaves the shared GenericTypographic instance untouched. Text is placed near
			// horizontally and centered vertically.
			s_sfLeftCentered = (StringFormat)StringFormat.GenericTypographic.Clone();
			s_sfLeftCentered.Alignment = StringAlignment.Near;
			s_sfLeftCentered.LineAlignment = StringAlignment.Center;
		}

		protected override bool AllowEditSize
		{
			get
			{
				return false;
			}
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// A null or foreign value starts editing from DefaultInstance. The base editor works
			// on a real Font, so a 12 world-unit font is built, and the chosen font is converted
			// back with its size dropped. A cancelled dialog yields null.
			SizelessFont sizelessFont = value as SizelessFont ?? SizelessFont.DefaultInstance;

			using (Font font = sizelessFont.CreateFont(12, GraphicsUnit.World))
			{
				Font result = base.EditValue(context, provider, font) as Font;
				if (result != null)
					return new SizelessFont(result);
			}
			return null;
		}

		protected virtual Brush GetColor()
		{
			return Brushes.Black;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			if (e.Bounds.Height <= 0)
				return;

			SizelessFont value = e.Value as SizelessFont;
			if (value == null)
				return;

			// Anchors the text at the left edge and the vertical middle. The font height is three
			// quarters of the bounds, so 20-unit bounds give 15.
			Point center = new Point(e.Bounds.Left, (e.Bounds.Top + e.Bounds.Bottom) / 2);

			Font font = value.CreateFont(e.Bounds.Height * 0.75f, GraphicsUnit.World);

			// Clipping keeps the sample inside its cell. The finally block restores the graphics
			// state and disposes the font even if drawing throws.
			GraphicsState state = e.Graphics.Save();
			try
			{
				e.Graphics.IntersectClip(e.Bounds);
				// Draws the font's name in its own face.
				TextPaint.Draw(e.Graphics, font.Name, font, GetColor(), center, s_sfLeftCentered);
			}
			finally
			{
				e.Graphics.Restore(state);
				font.Dispose();
			}
		}

	}

	/// <summary>
	/// Der XmlStyleCollection.Comparer
	/// </summary>
	public class SizelessFontComparer : IComparer
	{
		#region IComparer Members

		public int Compare(object x, object y)
		{
			SizelessFont sfx = x as SizelessFont;
			SizelessFont sfy = y as SizelessFont;

			// Both arguments must be SizelessFont, so a null also throws. Names are compared with
			// string.CompareTo, and ties are broken by the style's enum order.
			if (sfx == null || sfy == null)
				throw new InvalidOperationException("649673903: Fehler beim Vergleich von 2 Elementen, die den Typ 'SizelessFont' haben müssten.");

			int cmp1 = sfx.FontName.CompareTo(sfy.FontName);
			if (cmp1 != 0)
				return cmp1;

			int cmp2 = sfx.FontStyle.CompareTo(sfy.FontStyle);
			return cmp2;
		}

		#endregion

	}

}
