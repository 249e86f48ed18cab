/*
 * Adds two visibility group names, GroupExclusive and GroupUniform, to its base legend and
 * implements IVisibilityGroup. Each setter raises a Data change notification carrying the old and
 * new value, but only when the value really changes. The edit hints and the header element are
 * supplied by AnalysisLegendPropertyPageHelper.
 */
using System;
using BriveVik.Common.Help;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using WinformsPropertyPageEditor = BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor;
using System.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	[LTHelp("Farblegende")]
	[Editor(typeof (EMAnalysisLegendEditor), typeof (WinformsPropertyPageEditor))]
	public class EMRecordbasedGraphanalyseFkLegend: RecordbasedGraphanalyseFkLegend, IVisibilityGroup
	{
		/// <summary>
		/// Gruppe für Sichtbarkeitssteuerung
		/// </summary>
		public const string DefaultVisibilityGroup = null;
		/// <summary>
		/// Changed only through the GroupExclusive setter.
		/// </summary>
		private string _GroupExclusive;
		private string _GroupUniform;

		protected override string GetObjectEditHints ()
		{
			// Passes this instance to the helper and returns its text unchanged.
			return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
		}

		protected override BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement CreateHeaderElement()
		{
			// Uses the helper's header instead of the base class default.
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
				var oldValue = _GroupExclusive;
				_GroupExclusive = value;
				// Strings compare by value, so assigning an equal name is silent, while null and
				// "" are different values. Example: "A" to "B" reports old "A", new "B".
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
				// The old value is captured before assignment so the notification can carry both
				// values.
				if (_GroupUniform != oldValue) RaisePropertyChanged(ChangeCategory.Data, "GroupUniform", oldValue, _GroupUniform);
			}
		}
	}
}
