/*
 * Line-shaped aggregation editor that builds on the simple line-colouring editor and hands column
 * offers, preselection, pseudo-column types, page initialisation and data-column changes to an
 * implant created in the constructor. GetPropertyPages lets the implant adjust the pages, keeps
 * only the style classification pages, adds a uniform-symbol page at index 1, and adds a generic
 * details page if none is present. Size edits on that symbol page are written into the first class
 * of the size classification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Classify;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.AggregationAnalysis;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using BriveVik.Maps.Analysis.PropertyPages;


namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.Editors
{
	internal class BausteinAggregatAnalyseEditorLinienfoermig : EinfacheLinienfaerbungEditor
	{
		/// <summary>
		/// Created in the constructor and released in Dispose; after Dispose, members that forward
		/// to it would fail on the null field.
		/// </summary>
		private BausteinAggregatAnalyseEditorImplantat m_editorImplantat;
		private PageUniformeSymbole m_pageUs;

		public BausteinAggregatAnalyseEditorLinienfoermig(BausteinAggregatAnalyseLinienfoermig mf): base(mf)
		{
			m_editorImplantat = new BausteinAggregatAnalyseEditorImplantat(this);
		}

		public override void Dispose()
		{
			if (m_editorImplantat != null)
			{
				m_editorImplantat.Dispose();
				m_editorImplantat = null;
			}
			base.Dispose();
		}

		protected override IEnumerable<Column> GetAvailableColumns(int i)
		{
			return m_editorImplantat.GetAvailableColumns(base.GetAvailableColumns(i),i);
		}

		protected override string GetPreselectedColumnName(int i)
		{
			return m_editorImplantat.GetPreselectedColumnName(i);
		}

		/// <summary>
		/// Columns unknown to the base editor fall back to the implant's pseudo-column type lookup.
		/// </summary>
		protected override Type GetBaseType(string colName)
		{
			Type xx = base.GetBaseType(colName);
			if (xx == null)
			{
				xx = m_editorImplantat.GetSpecialColumnType(colName);
			}
			return xx;
		}

		public override List<System.Windows.Forms.UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			var basePropertyPages = base.GetPropertyPages(oNav);

			// Runs before the removal loop, so the implant sees every page the base created,
			// including the non-style ones removed next.
			m_editorImplantat.AddPropertyPages(oNav, basePropertyPages);

			// Runs backwards so that RemoveAt does not shift the indices still to be visited.
			for (int i = basePropertyPages.Count - 1; i >= 0; i--)
			{
				if (basePropertyPages[i] is PageKlassifizierung pkl)
				{
					if (pkl.EditCtrl.EditedFeature != EditedFeature.Style)
					{
						basePropertyPages.RemoveAt(i);
						RemovePage(pkl);
					}
					else
					{
						pkl.ShowAggregationMode = false;
					}
				}
			}

			m_pageUs = new PageUniformeSymbole();
			m_pageUs.Brush = Brushes.Gray;
			m_pageUs.AllowEditBrush = false;
			// The page starts from the current size of the first size class.
			m_pageUs.Symbolgröße = this.KlassifizierungGroesse[0].Symbolsize;

			SetPropertyPageText(m_pageUs, AggregationAnalysis_Editors_Resources.FormGroesse);
			// Placed directly after the first page; this requires the list to hold at least one
			// page, otherwise Insert throws.
			basePropertyPages.Insert(1, m_pageUs);
			m_pageUs.PropertyChanged += pus_PropertyChanged;

			if (!ContainsGenericPropertyPage(basePropertyPages))
			{
				InsertGenericPropertyPage(basePropertyPages, Analyse, AggregationAnalysis_Editors_Resources.Details);
			}

			ThrowIfInvalid();
			return basePropertyPages;
		}

		protected override bool IsAnzahlKlassifizierungPagesValid()
		{
			return true;
		}

		private Klassifizierung KlassifizierungForm
		{
			get { return ((EinfacheLinienfaerbung)(object)this.Analyse).GetKlassifizierung(EinfacheLinienfaerbung.Aspect.Strichlierung); }
		}

		private Klassifizierung KlassifizierungGroesse
		{
			get { return ((EinfacheLinienfaerbung)(object)this.Analyse).GetKlassifizierung(EinfacheLinienfaerbung.Aspect.Größe); }
		}

		protected override void SpecialInitPageKlassifizierung(PageKlassifizierung pkl)
		{
			base.SpecialInitPageKlassifizierung(pkl);
			m_editorImplantat.InitPageKlassifizierung(pkl);
		}

		protected override void OnPageKlassifizierungCreated(PageKlassifizierung pkl, EditedFeature ef)
		{
			base.OnPageKlassifizierungCreated(pkl, ef);

			m_editorImplantat.InitPageKlassifizierung(pkl);
		}

		protected override void OnDataColumnChanged(PageKlassifizierung pkl)
		{
			base.OnDataColumnChanged(pkl);
			m_editorImplantat.OnDataColumnChanged(pkl,RaiseOnFinalTableChangedDelayed);
		}

		protected override TypeConverter InternalGetConverterForKlassifizierung(int i)
		{
			return base.InternalGetConverterForKlassifizierung(i);
		}

		/// <summary>
		/// Any change on the page writes its size into the first size class and marks that size as
		/// explicitly set.
		/// </summary>
		private void pus_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			PageUniformeSymbole pus = sender as PageUniformeSymbole;
			this.KlassifizierungGroesse[0].Symbolsize = pus.Symbolgröße;
			this.KlassifizierungGroesse[0].SymbolsizeExplizit = true;
		}
	}
}
