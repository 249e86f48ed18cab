/*
 * Classification editor for a heatmap implementation that adds the calculation rows and a
 * performance traffic light to the reference-quantity page. It subscribes to the implementation's
 * PropertiesChanged in the constructor and unsubscribes in Dispose. Outside initialization, each
 * property change raises both DataAffectingChange and PerformanceAffectionChange. Callers report
 * measured run times through CurrentExecutionTime, which colours the light by threshold.
 */
using System;
using System.Windows.Forms;

using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Data.Common.Matching;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.PropertyPages.Internal;
using BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using MatchCalculator = BriveVik.Data.Common.Matching.MatchCalculator;

namespace BriveVik.Maps.Analysis.Common.Editors
{
	internal class HeatmapAnalyseImplementationEditor : KlassifizierteAnalyseImplementationEditor
	{
		public HeatmapAnalyseImplementationEditor(HeatmapanalyseImplementation hai)
			: base(hai)
		{
			hai.PropertiesChanged += HeatmapanalyseImplementation_PropertiesChanged;
		}

		private HeatmapanalyseImplementation HeatmapanalyseImplementation
		{
			get { return KlassifizierteAnalyseImplementation as HeatmapanalyseImplementation; }
		}

		/// <summary>Set by Dispose; deferred work checks it before touching the editor.</summary>
		public bool IsDisposed { get; private set; }

		/// <summary>
		/// Unsubscribes before base disposal so that later property changes no longer reach this
		/// editor.
		/// </summary>
		public override void Dispose()
		{
			IsDisposed = true;
			HeatmapanalyseImplementation.PropertiesChanged -= HeatmapanalyseImplementation_PropertiesChanged;
			base.Dispose();
		}

		protected override PageKlassifizierung CreatePageKlassifizierung(EditedFeature ef)
		{
			PageKlassifizierung pkl = null;

			pkl = base.CreatePageKlassifizierung(ef);
			if (ef == EditedFeature.KlassifizierungBezugsgroesse)
			{
				DatengebirgeAdditionalPropertiesSurrogates surrogate = new DatengebirgeAdditionalPropertiesSurrogates(HeatmapanalyseImplementation, pkl);
				surrogate.AppendAdditionalProperties();

				m_perfAmpel = new PerformanceAmpel();
				m_perfAmpel.Dock = DockStyle.Bottom;
				m_perfAmpel.BackColor = System.Drawing.SystemColors.Window;
				m_perfAmpel.BorderStyle = BorderStyle.FixedSingle;
				// Starting from -1 pushes the following assignment of 0 past the setter's change
				// check, so a new light shows the fast state at once.
				_currentExecutionTime = -1;
				CurrentExecutionTime = 0;

				pkl.Controls.Add(m_perfAmpel);
				// The page's minimum height grows by the light's height so that the bottom-docked
				// light fits without shrinking the space above it.
				pkl.MinimumSize = new System.Drawing.Size(pkl.MinimumSize.Width, pkl.MinimumSize.Height + m_perfAmpel.Height);
			}
			pkl.ForcedResultTypes = new Type[] { typeof(double), typeof(int), typeof(short), typeof(float) };
			// Sum and occupancy display are turned off on every page, not only the
			// reference-quantity one.
			pkl.EditCtrl.ShowSum = false;
			pkl.EditCtrl.ShowBelegung = ShowBelegungModes.noshow;
			BriveVik.Common.Logging.TraceHelper.Assert(pkl.EditCtrl.FilterVerteilungen == null);
			pkl.EditCtrl.FilterVerteilungen = AllowVerteilung;
			return pkl;
		}

		/// <summary>
		/// Rejects the percentage and relative-90 distributions, their residual-class variants and
		/// sigma classes; every other mode remains selectable.
		/// </summary>
		private static bool AllowVerteilung(GenModes gm)
		{
			switch (gm)
			{
			case GenModes.VerteilungProzentual:
			case GenModes.VerteilungRelativ90:
			case GenModes.RestklasseProzentual:
			case GenModes.RestklasseRelativ90:
			case GenModes.SigmaKlassen:
				return false;
			}
			return true;
		}

		public event EventHandler DataAffectingChange;

		private void HeatmapanalyseImplementation_PropertiesChanged(object sender, LTComponentPropertyChangedEventArgs e)
		{
			// Changes made during initialization raise neither event.
			if (Initializing)
				return;

			// beide müssen bits verkoppelt sein. Alle bisher betroffenen Properties betreffen beide.
			if (DataAffectingChange != null)
				DataAffectingChange(this, EventArgs.Empty);
			if (PerformanceAffectionChange != null)
				PerformanceAffectionChange(this, EventArgs.Empty);
		}

		public event EventHandler PerformanceAffectionChange;
		/// <summary>
		/// A value below 250 shows the fast green state, 250 to 999 the yellow one, and 1000 or
		/// more the red warning; for example, 600 gives yellow. Without a light, only the value is
		/// stored.
		/// </summary>
		public long CurrentExecutionTime
		{
			get { return _currentExecutionTime; }
			set
			{
				if (_currentExecutionTime != value)
				{
					_currentExecutionTime = value;
					if (m_perfAmpel != null)
					{
						if (_currentExecutionTime < 250)
						{
							m_perfAmpel.AmpelValue = MatchCalculator.AmpelValues.GruenFast;
							m_perfAmpel.Text = RecordbasedAnalysisEditors_Resources.AmpelFast;
						}
						else if (_currentExecutionTime < 1000)
						{
							m_perfAmpel.AmpelValue = MatchCalculator.AmpelValues.GelbOk;
							m_perfAmpel.Text = RecordbasedAnalysisEditors_Resources.AmpelSlow;
						}
						else
						{
							m_perfAmpel.AmpelValue = MatchCalculator.AmpelValues.RotWarnung;
							m_perfAmpel.Text = RecordbasedAnalysisEditors_Resources.AmpelSlow2;
						}
					}
				}
			}
		}

		PerformanceAmpel m_perfAmpel;
		long _currentExecutionTime;
	}
}
