/*
 * Extends the record-based size legend with the GroupExclusive and GroupUniform visibility-group
 * names, the shared EM header element and the EM analysis legend property-page editor, and also
 * stores both names as XML attributes. ReadXml takes the two attributes first and then hands the
 * child elements to the base reader; WriteXml keeps the same order. The setters raise a
 * Data-category change only for a differing string, while loading writes the fields directly and
 * so raises none.
 */
using System;
using System.Xml;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;


namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	[LTHelp("Groessenlegende")]
	[System.ComponentModel.Editor(typeof(EMAnalysisLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
	public class EMRecordbasedGraphanalyseSizeLegend : RecordbasedGraphanalyseSizeLegend, Interfaces.IVisibilityGroup
	{
		#region Static Methods and Enumerations
		/// <summary>
		/// Null constant, matching the null that ReadXml falls back to when an attribute is absent.
		/// </summary>
		public const System.String DefaultVisibilityGroup = null;
		#endregion
		// ===========================================================
		#region Member Variables

		private System.String _GroupExclusive;
		private System.String _GroupUniform;

		#endregion
		// ===========================================================
		#region Public Properties

		#endregion
		// ===========================================================
		#region Construction and Disposal
		#endregion
		// ===========================================================
		#region Public Methods

		protected override System.String GetObjectEditHints()
		{
			// The hint text comes entirely from the shared helper for this instance.
			return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
		}

		protected override TextElement CreateHeaderElement ()
		{
			return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
		}
		#endregion
		// ===========================================================
		#region Accessor Methods
		public System.String GroupExclusive
		{
			get { return _GroupExclusive; }
			set 
			{
				System.String oldValue = _GroupExclusive;
				_GroupExclusive = value; 
				// Compares by string content, so reassigning the current name raises no change.
				if (_GroupExclusive != oldValue)
					RaisePropertyChanged(ChangeCategory.Data, "GroupExclusive", oldValue, _GroupExclusive);
			}
		}

		public System.String GroupUniform
		{
			get { return _GroupUniform; }
			set 
			{
				System.String oldValue = _GroupUniform;
				_GroupUniform = value; 
				if (_GroupUniform != oldValue)
					RaisePropertyChanged(ChangeCategory.Data, "GroupUniform", oldValue, _GroupUniform);
			}
		}
		#endregion

		// ===========================================================
		#region Composite I/O
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			
			// The fields are assigned directly, bypassing the setters, so loading raises no
			// property-change events; a missing attribute yields null, which leaves the group
			// unset.
			_GroupExclusive = helper.GetAttribute("GroupExclusive", null);
			_GroupUniform = helper.GetAttribute("GroupUniform", null);
			// Only after both attributes are taken does the base class read its child elements,
			// handed over through the helper.
			helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			// The group attributes are written before the base class writes its content.
			helper.WriteAttributeString("GroupExclusive", _GroupExclusive, null);
			helper.WriteAttributeString("GroupUniform", _GroupUniform, null);
			// XmlWriter cannot add attributes to an element once child content has been written,
			// so the base class content has to come after both group attributes.
			helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}

		#endregion

		
	}
}
