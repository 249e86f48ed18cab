namespace BriveVik.Maps.Analysis.Common.UI
{
	using BriveVik.Common.ComponentModel;
	using BriveVik.Data.Common.Matching;
	using BriveVik.Data.Matching;
	using MatchCalculator = BriveVik.Data.Common.Matching.MatchCalculator;
	using BriveVik.Maps.Providers;

	/// <summary>
	/// An local statistik about selected attribute and featurevalues and the number of features it refers to
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class FilteredMatchStatistik : MatchStatistik
	{
		private bool m_VisibleAreasOnly = false;
		private bool m_IgnoreDBNullAreaKey = true;

		public FilteredMatchStatistik()
		{
			InitializeComponent();
			ApplyAutoScaleModeFont(typeof(FilteredMatchStatistik));
		}
		#region Filter
		[System.ComponentModel.DefaultValue(false)]
		public bool VisibleAreasOnly
		{
			get
			{
				return m_VisibleAreasOnly;
			}
			set
			{
				m_VisibleAreasOnly = value;
			}
		}
		[System.ComponentModel.DefaultValue(true)]
		public bool IgnoreDBNullAreaKey
		{
			get
			{
				return m_IgnoreDBNullAreaKey;
			}
			set
			{
				m_IgnoreDBNullAreaKey = value;
			}
		}

		/// <summary>
		/// Own filter method, which returns whether the given data row is to be filtered off. The result is true in that case, the data row does not belong to the report collection.
		/// </summary>
		/// <param name="targetRow">Faced dataRow.</param>
		protected override bool OnFilterTargetRow(object targetRow)
		{
			// Returning true excludes the row. Only ILayerElement rows are tested here; other rows
			// go to the base filter alone.
			if (m_IgnoreDBNullAreaKey && targetRow is ILayerElement && ((ILayerElement)targetRow).Key is System.DBNull)
			{
				return true;
			}
			// Elements that are not even partly visible are left out only when VisibleAreasOnly is
			// set.
			if (m_VisibleAreasOnly && targetRow is ILayerElement && !((ILayerElement)targetRow).PartiallyVisible)
			{
				return true;
			}
			return base.OnFilterTargetRow(targetRow);
		}
		#endregion

		protected override MatchCalculator.MatchCalculationArgs CreateMatchCalculationArgs()
		{
			MatchCalculator.MatchCalculationArgs p = base.CreateMatchCalculationArgs();

			// Matching of DBNull values is the opposite of IgnoreDBNullAreaKey, keeping it
			// consistent with the row filter above.
			p.MatchDBNullValues = !m_IgnoreDBNullAreaKey;
			return p;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf mit dem Code-Editor nicht geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
