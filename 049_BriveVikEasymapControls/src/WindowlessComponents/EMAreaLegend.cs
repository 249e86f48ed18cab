/*
 * Extends the area legend so it can join visibility groups and uses its own grid header text
 * element for the header. Two optional group names, one exclusive and one uniform, are kept as
 * plain strings, and a change event is raised only when the stored value really changes. For XML,
 * both names are stored as attributes on the legend's own element, and the base class handles all
 * the rest of the content. ReadXml fills the fields directly, so loading a legend raises no
 * property-change events.
 */
using System.ComponentModel;
using System.Drawing;
using System.Xml;

using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using static BriveVik.Common.Resources;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Providers;
using BriveVik.Easymap.Controls.WindowlessComponents.GridHeaderElements;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using D = System.Data;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	[LTHelpAttribute("Gebietslegende")]
	[Editor(typeof(EMAreaLegendEditor), typeof(WinformsPropertyPageEditor))]
	public class EMAreaLegend : AreaLegend, IVisibilityGroup
	{
		/// <summary>
		/// Null means no group, which matches the null default that ReadXml passes for both group
		/// attributes.
		/// </summary>
		public const string DefaultVisibilityGroup = null;

		#region overrides
		/// <summary>
		/// Passes straight through to the base brush lookup without changing the result.
		/// </summary>
		protected override BriveVik.Drawing.Brush GetBrush(IColoredElement elem)
		{
			return base.GetBrush(elem);
		}
		/// <summary>
		/// Each header this legend builds is an EMGridHeaderTextElement rather than the base
		/// class's text element.
		/// </summary>
		protected override TextElement CreateHeaderElement()
		{
			return new EMGridHeaderTextElement();
		}
		#endregion
		#region visibility group props
		private string _GroupExclusive;
		public string GroupExclusive
		{
			get { return _GroupExclusive; }
			// C# compares strings by value, so assigning an equal string, or null over null,
			// raises no event; "A" to "B" reports old "A" and new "B".
			set
			{
				var oldValue = _GroupExclusive;
				_GroupExclusive = value;
				if (_GroupExclusive != oldValue)
				{
					RaisePropertyChanged(ChangeCategory.Run, "GroupExclusive", oldValue, _GroupExclusive);
				}
			}
		}

		private string _GroupUniform;
		public string GroupUniform
		{
			get { return _GroupUniform; }
			set
			{
				var oldValue = _GroupUniform;
				_GroupUniform = value;
				if (_GroupUniform != oldValue)
				{
					RaisePropertyChanged(ChangeCategory.Run, "GroupUniform", oldValue, _GroupUniform);
				}
			}
		}

		#endregion
		#region xml

		/// <summary>
		/// Liest eine Instanz aus einem XmlReader ein.
		/// </summary>
		/// <param name="reader">Eine Instanz von System.Xml.XmlReader</param>
		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// The fields are set here instead of through the setters, so no change event fires
			// during loading; a missing attribute leaves the field null.
			_GroupExclusive = helper.GetAttribute("GroupExclusive", null);
			_GroupUniform = helper.GetAttribute("GroupUniform", null);

			// The group attributes are read first, and the helper then hands the element content
			// to the base reader.
			helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}

		/// <summary>
		/// Schreibt diese Instanz in einen XmlWriter.
		/// </summary>
		/// <param name="writer">Eine Instanz von System.Xml.XmlWriter</param>
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			// Attributes are written before the base content because an XmlWriter accepts
			// attributes only before an element's child content.
			helper.WriteAttributeString("GroupExclusive", _GroupExclusive, null, false);
			helper.WriteAttributeString("GroupUniform", _GroupUniform, null, false);

			helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));

		}
		#endregion
	}
}
