/*
 * Extends its base legend with GroupExclusive and GroupUniform, two visibility group names for
 * IVisibilityGroup. Each setter raises a Data change notification only when the value differs from
 * the old one. Both names are stored as XML attributes, handled before the base class
 * serialization in both directions. Edit hints and the header element come from
 * AnalysisLegendPropertyPageHelper.
 */
using System;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Geometry;
using BriveVik.Common.Help;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System.ComponentModel;
using WinformsPropertyPageEditor = BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	[LTHelp("Farblegende")]
	[Editor(typeof (EMAnalysisLegendEditor), typeof (WinformsPropertyPageEditor))]
	public class EMRecordbasedTextuelleSymbolanalyseFkLegend: RecordbasedTextuelleSymbolanalyseFkLegend, IVisibilityGroup
	{
		/// <summary>
		/// Gruppe für Sichtbarkeitssteuerung
		/// </summary>
		public const string DefaultVisibilityGroup = null;
		/// <summary>
		/// Filled straight from XML by ReadXml, not through the setter, so no notification fires on
		/// load.
		/// </summary>
		private string _GroupExclusive;
		private string _GroupUniform;

		protected override string GetObjectEditHints ()
		{
			// The helper gets this instance and its result is returned as is.
			return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
		}

		protected override TextElement CreateHeaderElement()
		{
			// Uses the helper's header in place of the base class default.
			return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
		}

		/// <summary>
		/// Name einer Gruppe des Sichtbarkeitsmanagements, in der nur eine Selektierung angezeigt werden kann
		/// </summary>
		public String GroupExclusive
		{
			get
			{
				return _GroupExclusive;
			}
			set
			{
				// The old value is captured before assignment so the notification can carry both
				// values.
				var oldValue = _GroupExclusive;
				_GroupExclusive = value;
				// Value comparison on strings: setting the same name again raises nothing, but
				// null to "" does.
				if (_GroupExclusive != oldValue) RaisePropertyChanged(ChangeCategory.Data, "GroupExclusive", oldValue, _GroupExclusive);
			}
		}

		/// <summary>
		/// Name einer Gruppe des Sichtbarkeitsmanagements, in der mehrere Selektierungen zusammen angezeigt wird (einheitliche Darstellung) 
		/// </summary>
		public String GroupUniform
		{
			get
			{
				return _GroupUniform;
			}
			set
			{
				var oldValue = _GroupUniform;
				_GroupUniform = value;
				if (_GroupUniform != oldValue) RaisePropertyChanged(ChangeCategory.Data, "GroupUniform", oldValue, _GroupUniform);
			}
		}

		public override void ReadXml(XmlReader reader)
		{
			var h = new LTXmlReaderHelper(reader);
			// Taken before the base class consumes the content, as a forward-only XmlReader cannot
			// return to these attributes.
			_GroupExclusive = h.GetAttribute("GroupExclusive");
			_GroupUniform = h.GetAttribute("GroupUniform");
			h.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			var h = new LTXmlWriterHelper(writer);
			// Attributes must precede anything the base class writes; XmlWriter throws for an
			// attribute after content.
			h.WriteAttributeString("GroupExclusive", _GroupExclusive);
			h.WriteAttributeString("GroupUniform", _GroupUniform);
			h.WriteBaseClass(base.WriteXml);
		}
	}
}
