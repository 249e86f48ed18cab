using System;
using System.Windows.Forms;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Analysis.Common.UI
{
	/// <summary>
	/// A <see cref="MiniMatchStatistik"/> for a drop-down: the structure to match against is asked
	/// for through <see cref="MatchLayerRequested"/> each time the match is calculated.
	/// </summary>
	[System.ComponentModel.ToolboxItem(true)]
	public class MiniMatchStatistikDropDown : UserControl
	{
		public class MatchLayerRequestedEventArgs : EventArgs
		{
			/// <summary>The structure whose element keys the table keys are matched to.</summary>
			public IGeographicStructure Struktur { get; set; }
		}

		private readonly MiniMatchStatistik m_matchStatistik;

		public MiniMatchStatistikDropDown()
		{
			m_matchStatistik = new MiniMatchStatistik();
			m_matchStatistik.Dock = DockStyle.Fill;
			m_matchStatistik.VisualMode = true;
			m_matchStatistik.AutoSizeAmpel = true;
			Controls.Add(m_matchStatistik);
		}

		/// <summary>Raised before a match is calculated, to get the target structure.</summary>
		public event EventHandler<MatchLayerRequestedEventArgs> MatchLayerRequested;

		/// <summary>The statistic shown in the drop-down.</summary>
		public MiniMatchStatistik MatchStatistik
		{
			get { return m_matchStatistik; }
		}

		/// <summary>
		/// Asks for the target structure and calculates the match; false when no structure is
		/// given or the calculation fails.
		/// </summary>
		public bool CalcMatch()
		{
			var args = new MatchLayerRequestedEventArgs();
			MatchLayerRequested?.Invoke(this, args);
			if (args.Struktur == null)
				return false;
			m_matchStatistik.TargetTable = args.Struktur;
			return m_matchStatistik.CalcMatch();
		}
	}
}
