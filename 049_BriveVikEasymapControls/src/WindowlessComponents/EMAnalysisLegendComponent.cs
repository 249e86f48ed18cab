/*
 * Gives the analysis legend two visibility-group names and a flag for choosing the legend builder
 * automatically, all saved as XML attributes ahead of the base legend's content. The group setters
 * raise a Data change notification with old and new value only when the value differs, while
 * ReadXml sets the fields directly, so loading raises none.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Xml;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System.ComponentModel;
using System.Xml;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	[Editor(typeof(EMAnalysisLegendEditor), typeof(Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
	public class EMAnalysisLegendComponent : AnalysisLegendComponent, IVisibilityGroup
	{
		public const string DefaultVisibilityGroup = null;
		
		private string _GroupExclusive;
		private string _GroupUniform;

		public EMAnalysisLegendComponent()
		{
			// Appends to the caption the base constructor set, so a base caption "Legend" becomes
			// "Legend 1".
			Caption = Caption + " 1";
		}

		protected override string GetObjectEditHints()
		{
			return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
		}


		protected override TextElement CreateHeaderElement()
		{
			return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
		}
	
		public string GroupExclusive
		{
			get
			{
				return _GroupExclusive;
			}
			set
			{
				string old = _GroupExclusive;
				_GroupExclusive = value;
				if (_GroupExclusive != old)
					RaisePropertyChanged(ChangeCategory.Data, "GroupExclusive", old, _GroupExclusive);
			}
		}
		public string GroupUniform
		{
			get
			{
				return _GroupUniform;
			}
			set
			{
				string old = _GroupUniform;
				_GroupUniform = value;
				if (_GroupUniform != old)
					RaisePropertyChanged(ChangeCategory.Data, "GroupUniform", old, _GroupUniform);
			}
		}

		public static bool DefaultAutoChooseLegendBuilder
		{
			get;
			// Only this class can set it and none of its code does, so it stays false, the default
			// that WriteXml compares against.
			private set;
		}

		public bool AutoChooseLegendBuilder{get; set;}


		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			// Attributes are read while the reader is still on the start element, because
			// ReadElements then moves into the content. Missing group attributes give null, while
			// a missing flag keeps its current value.
			_GroupExclusive = helper.GetAttribute("GroupExclusive", (string)null);
			_GroupUniform = helper.GetAttribute("GroupUniform", (string)null);
			AutoChooseLegendBuilder = helper.GetAttribute("AutoChooseLegendBuilder", AutoChooseLegendBuilder);

			helper.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			// Attributes are written before WriteBaseClass adds child content, since an XmlWriter
			// cannot add attributes once an element's content has begun.
			helper.WriteAttributeString("GroupExclusive", _GroupExclusive, (string)null, false);
			helper.WriteAttributeString("GroupUniform", _GroupUniform, (string)null, false);
			helper.WriteAttributeString("AutoChooseLegendBuilder", AutoChooseLegendBuilder, DefaultAutoChooseLegendBuilder, false);

			helper.WriteBaseClass(base.WriteXml);
		}
	}
}
