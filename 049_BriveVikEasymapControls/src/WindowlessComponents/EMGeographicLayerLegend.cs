/*
 * Extends the geographic layer legend with three changes. Layers that are analysis layers are left
 * out of the legend, the header uses EMGridHeaderTextElement, and two visibility-group names are
 * added. Each group name raises a Run-category change event only when its value differs. In XML,
 * both names are stored as attributes on the legend's element, and the base class reads and writes
 * the rest, so the group data sits next to whatever the base class stores.
 */
using System.ComponentModel;
using System.Xml;

using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Xml;
using BriveVik.Data.Providers;
using BriveVik.Easymap.Controls.WindowlessComponents.GridHeaderElements;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using D = System.Data;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	[LTHelpAttribute("Grenzlegende")]
	[Editor(typeof(EMGeographicLayerLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
	public class EMGeographicLayerLegend : GeographicLayerLegend, IVisibilityGroup
	{
		public const string DefaultVisibilityGroup = null;

		public EMGeographicLayerLegend() : base()
		{
			this.Caption += " 1";
		}
		/// <summary>
		/// Any layer that implements IAnalysisLayer is rejected before the base check runs; every
		/// other layer gets the base class's decision unchanged.
		/// </summary>
		protected override bool UseLayer(BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer gl)
		{
			if (gl is IAnalysisLayer)
				return false;
			return base.UseLayer(gl);
		}

		protected override TextElement CreateHeaderElement()
		{
			return new EMGridHeaderTextElement();
		}

		private string _GroupExclusive;
		public string GroupExclusive
		{
			get { return _GroupExclusive; }
			// String comparison is by value, so only a real change, including to or from null,
			// raises an event.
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
			// Same change-only notification as GroupExclusive, under the name "GroupUniform".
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

		#region xml

		/// <summary>
		/// Liest eine Instanz aus einem XmlReader ein.
		/// </summary>
		/// <param name="reader">Eine Instanz von System.Xml.XmlReader</param>
		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// The fields are set directly, so no change events fire while loading; an absent
			// attribute becomes null.
			_GroupExclusive = helper.GetAttribute("GroupExclusive", null);
			_GroupUniform = helper.GetAttribute("GroupUniform", null);

			// The base reader gets the element content only after both group attributes have been
			// taken.
			helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}

		/// <summary>
		/// Schreibt diese Instanz in einen XmlWriter.
		/// </summary>
		/// <param name="writer">Eine Instanz von System.Xml.XmlWriter</param>
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			// Both attributes must be written before WriteBaseClass adds child content, because
			// XmlWriter rejects attributes after content.
			helper.WriteAttributeString("GroupExclusive", _GroupExclusive, null, false);
			helper.WriteAttributeString("GroupUniform", _GroupUniform, null, false);

			helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));

		}
		#endregion

	}
}
