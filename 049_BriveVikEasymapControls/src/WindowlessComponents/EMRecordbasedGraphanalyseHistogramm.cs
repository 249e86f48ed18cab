/*
 * Extends the record-based histogram with the GroupExclusive and GroupUniform visibility-group
 * names, the shared EM header element and the EM analysis legend property-page editor. The edit
 * hint is produced by the shared helper from this instance. Each setter keeps the old value,
 * stores the new one and raises a Data-category change only if the two strings differ.
 */
using System;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	[LTHelp("Histogramm")]
	[System.ComponentModel.Editor(typeof(EMAnalysisLegendEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
	public class EMRecordbasedGraphanalyseHistogramm : RecordbasedGraphanalyseHistogramm, Interfaces.IVisibilityGroup 
	{
		#region Static Methods and Enumerations
		/// <summary>
		/// Null constant; it equals the initial value of both group fields.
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
			// Delegates the whole hint text to the helper, passing this histogram; no null or
			// empty handling happens in this method.
			return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
		}

		protected override TextElement CreateHeaderElement ()
		{
			// A fresh header element is requested from the shared helper each time the base class
			// asks for one.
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
				// Value comparison of strings: replacing "A" with "A" is silent, while "A" to "B"
				// or null to "A" raises a change carrying both values.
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
	}
}
