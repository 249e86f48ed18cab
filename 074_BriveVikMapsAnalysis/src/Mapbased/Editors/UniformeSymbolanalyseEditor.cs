/*
 * Edits a uniform symbol analysis through a single symbol page bound to class 0 of the analysis's
 * first classification. GetPropertyPages fills in a default caption when none is set and makes
 * sure a class exists. It then copies that class's brush, size and shape into the page and
 * subscribes to the page's changes. After that it appends the details, labelling and tooltip
 * pages. Each page change is written straight back into class 0. Dispose detaches the handler from
 * whichever page the field currently holds.
 */
#region using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Maps.Analysis.PropertyPages;


using BriveVik.Common.Winforms;

#endregion using directives

namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	public class UniformeSymbolanalyseEditor : UnivariateSymbolanalyseEditor
	{
		private PageUniformeSymbole m_pageUs;
		#region con/destructor
		public UniformeSymbolanalyseEditor(UniformeSymbolanalyse usa) : base(usa)
		{
		}

		public override void Dispose()
		{
			if (m_pageUs != null)
			{
				m_pageUs.PropertyChanged -= pus_PropertyChanged;
			}
			base.Dispose();
		}
		#endregion

		/// <summary>
		/// Re-reads the classification from the analysis on every access. It throws when the
		/// implementation list is empty, so each use below needs at least one implementation.
		/// </summary>
		private Klassifizierung Klassifizierung
		{
			get
			{
				if (((IKlassifizierteAnalyseImplementationProvider)m_analysis).AnalysisImplementation.Count  < 1)
				{
					throw new Exception(MapbasedAnalysisEditors_Resources.UngueltigeAnalyse);
				}
				return ((IKlassifizierteAnalyseImplementationProvider)m_analysis).AnalysisImplementation.GetKlassifizierung(0);
			}
		}

		#region custom editor pages
		public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			List<UserControl> ucs = new List<UserControl>();

			BeginInit();

			// The default caption is applied only when no caption exists and UpdateCaptions is
			// true, so a user-set caption is kept.
			if (((LTComponent)m_analysis).Caption == null && UpdateCaptions)
			{
				((LTComponent)m_analysis).Caption = MapbasedAnalysisEditors_Resources.EinheitlicheSymbole;
			}


			m_pageUs = CreatePage<PageUniformeSymbole>(null);

			// A classless or empty classification is regenerated with GenAequidistant(1, 0, 1)
			// before index 0 is read on the next lines.
			if (Klassifizierung.Klassenlos || Klassifizierung.Count < 1)
			{
				Klassifizierung.GenAequidistant(1, 0, 1);
			}
			m_pageUs.Brush = Klassifizierung[0].farbe;
			m_pageUs.Symbolgröße = Klassifizierung[0].Symbolsize;
			// The as-cast leaves Form null when the class tag is not a TransparentImage.
			m_pageUs.Form = Klassifizierung[0].Tag as TransparentImage;
			SetPropertyPageText(m_pageUs, MapbasedAnalysisEditors_Resources.Symboldarstellung);
			ucs.Add(m_pageUs);

			m_pageUs.PropertyChanged += pus_PropertyChanged;
			InsertGenericPropertyPage(ucs, m_sa, MapbasedAnalysisEditors_Resources.Details);

			// die generischen, analysentypübergreifenden Seiten...
			InsertLabellingPage(ucs, MapbasedAnalysisEditors_Resources.Symboltext, MapbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Symbole);

			// Nur für Editormodus
			InsertTooltipPage(ucs, MapbasedAnalysisEditors_Resources.Tooltipps);

			EndInit();

			return ucs;
		}

		/// <summary>
		/// Assumes the sender is a PageUniformeSymbole. Any single property change rewrites all
		/// three values of class 0.
		/// </summary>
		private void pus_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			PageUniformeSymbole pus = sender as PageUniformeSymbole;
			Klassifizierung[0].farbe = pus.Brush;
			Klassifizierung[0].Symbolsize = pus.Symbolgröße;
			Klassifizierung[0].Tag = pus.Form;
		}


		#endregion custom editor pages

		#region Methods from BaseClassAnalysisEditor

		protected override string GetLabellingErlaeuterung()
		{
			return MapbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Symbole;
		}

		#endregion
	}
}
