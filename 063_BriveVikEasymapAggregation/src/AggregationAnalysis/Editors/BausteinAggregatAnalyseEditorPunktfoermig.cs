/*
 * Point-shaped aggregation editor based on the symbol editor with colour hatching. Like the
 * line-shaped editor, it forwards column offers, preselection, pseudo-column types, page
 * initialisation and data-column changes to an implant. It differs in four ways: it supplies its
 * own nested implementation editor for symbol analyses, takes classification data from the
 * calculation's data source, lets the uniform-symbol page edit the symbol form as well as the
 * size, and calls the implant's AddPropertyPages only after the pages are pruned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Classify;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Data.Enumerators;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics.TransparentImage;


namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.Editors
{
	internal class BausteinAggregatAnalyseEditorPunktfoermig : SymbolanalyseWithColorHatchEditor
	{
		/// <summary>
		/// Passes the symbol analysis implementation to the base editor and holds a reference back
		/// to the outer editor.
		/// </summary>
		private class BausteinAggregatAnalyseImplementationEditorPunktfoermig : SymbolanalyseImplementationEditor
		{
			private BausteinAggregatAnalyseEditorPunktfoermig m_analyseEditor;

			public BausteinAggregatAnalyseImplementationEditorPunktfoermig(BausteinAggregatAnalyseEditorPunktfoermig analyseEditor, SymbolanalyseImplementation sai)
				: base(sai)
			{
				m_analyseEditor = analyseEditor;
			}
		}

		private BausteinAggregatAnalyseEditorImplantat m_editorImplantat;
		private PageUniformeSymbole m_pageUs;

		public BausteinAggregatAnalyseEditorPunktfoermig(BausteinAggregatAnalysePunktfoermig mf) : base(mf)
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
			return m_editorImplantat.GetAvailableColumns(base.GetAvailableColumns(i), i);
		}

		protected override string GetPreselectedColumnName(int i)
		{
			return m_editorImplantat.GetPreselectedColumnName(i);
		}

		protected override Type GetBaseType(string colName)
		{
			Type xx = base.GetBaseType(colName);
			if (xx == null)
			{
				xx = m_editorImplantat.GetSpecialColumnType(colName);
			}
			return xx;
		}

		/// <summary>
		/// Symbol analyses get the nested implementation editor; any other analysis falls back to
		/// the base editor.
		/// </summary>
		protected override AnalysisEditor GetImplementationEditor()
		{
			Symbolanalyse orac = Analyse as Symbolanalyse;
			if (orac != null)
			{
				return new BausteinAggregatAnalyseImplementationEditorPunktfoermig(this, orac.SymbolanalyseImplementation);
			}
			return base.GetImplementationEditor();
		}

		/// <summary>
		/// Ignores i and always returns column index 2 of the data source built from the
		/// calculation; the cast throws if that column is not TypedData.
		/// </summary>
		protected override TypedData InternalGetCurrentDataForKlassifizierung(int i)
		{
			var crb = ((IBausteinAggregatAnalyse)this.Analyse).Berechnung;
			var ds = crb.ToDataSource();
			return (TypedData)ds.Columns[2];
		}

		public override List<System.Windows.Forms.UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			var dl = base.GetPropertyPages(oNav);

			// Runs backwards so that removals leave the remaining indices valid; only style
			// classification pages survive.
			for (int i = dl.Count - 1; i >= 0; i--)
			{
				if (dl[i] is PageKlassifizierung pkl)
				{
					if (pkl.EditCtrl.EditedFeature != EditedFeature.Style)
					{
						dl.RemoveAt(i);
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
			m_pageUs.Symbolgröße = this.KlassifizierungGroesse[0].Symbolsize;
			// The symbol form is stored as the Tag of the first form class; the as-cast yields
			// null if that Tag is not a TransparentImage.
			m_pageUs.Form = this.KlassifizierungForm[0].Tag as TransparentImage;

			SetPropertyPageText(m_pageUs, AggregationAnalysis_Editors_Resources.FormGroesse);
			dl.Insert(1, m_pageUs);
			m_pageUs.PropertyChanged += pus_PropertyChanged;

			// Runs after pruning, so the classification pages it finds are all style pages and its
			// non-style branch has nothing to act on.
			m_editorImplantat.AddPropertyPages(oNav, dl);

			ThrowIfInvalid();
			return dl;
		}

		protected override bool IsAnzahlKlassifizierungPagesValid()
		{
			return true;
		}

		private Klassifizierung KlassifizierungForm
		{
			get { return ((Symbolanalyse)this.Analyse).SymbolanalyseImplementation.KlassifizierungForm; }
		}

		private Klassifizierung KlassifizierungGroesse
		{
			get { return ((Symbolanalyse)this.Analyse).SymbolanalyseImplementation.KlassifizierungGroesse; }
		}

		protected override void SpecialInitPageKlassifizierung(PageKlassifizierung pkl)
		{
			base.SpecialInitPageKlassifizierung(pkl);
			m_editorImplantat.InitPageKlassifizierung(pkl);
		}

		protected override void OnPageKlassifizierungCreated(PageKlassifizierung pkl, EditedFeature ef)
		{
			base.OnPageKlassifizierungCreated(pkl, ef);

			// Unlike the line-shaped editor, only newly created style pages get the implant's
			// initialisation here.
			if (ef == EditedFeature.Style)
			{
				m_editorImplantat.InitPageKlassifizierung(pkl);
			}
		}

		protected override void OnDataColumnChanged(PageKlassifizierung pkl)
		{
			base.OnDataColumnChanged(pkl);
			m_editorImplantat.OnDataColumnChanged(pkl, RaiseOnFinalTableChangedDelayed);
		}

		protected override TypeConverter InternalGetConverterForKlassifizierung(int i)
		{
			return base.InternalGetConverterForKlassifizierung(i);
		}

		/// <summary>
		/// Copies the page's size (marked as explicit) and its form back into the first class of
		/// each classification.
		/// </summary>
		private void pus_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			PageUniformeSymbole pus = sender as PageUniformeSymbole;
			this.KlassifizierungGroesse[0].Symbolsize = pus.Symbolgröße;
			this.KlassifizierungGroesse[0].SymbolsizeExplizit = true;
			this.KlassifizierungForm[0].Tag = pus.Form;
		}
	}
}
