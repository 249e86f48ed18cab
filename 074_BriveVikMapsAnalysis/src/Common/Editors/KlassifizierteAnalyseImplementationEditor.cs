/*
 * Builds one PageKlassifizierung for each classification of the implementation, in index order.
 * Each page's edit control gets the tag type, the optional size converter and the allowed brush
 * types, and the editor keeps its own list of the pages. IsValid only becomes true after
 * GetPropertyPages has built one page per classification. The start page is the one whose edited
 * feature equals the implementation's most important classification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Classify;
using BriveVik.Common.Graphics;
using BriveVik.Data.Enumerators;
using BriveVik.Maps.Analysis.PropertyPages;

namespace BriveVik.Maps.Analysis.Common.Editors
{
	/// <summary>
	/// Editor einer klassifizierten Analyse-Implementierung: eine Klassifizierungsseite je
	/// Klassifizierung, in der Reihenfolge der Implementierung.
	/// </summary>
	public class KlassifizierteAnalyseImplementationEditor : AnalysisEditor
	{
		private readonly IKlassifizierteAnalyseImplementation m_kai;
		private List<PageKlassifizierung> m_pages;

		public KlassifizierteAnalyseImplementationEditor(IKlassifizierteAnalyseImplementation kai)
		{
			m_kai = kai;
			// Every brush type is allowed until a caller narrows AllowedBrushTypes before
			// GetPropertyPages, which copies it to each page.
			AllowedBrushTypes = BrushTypes.AllBrushTypes;
		}

		public IKlassifizierteAnalyseImplementation KlassifizierteAnalyseImplementation
		{
			get { return m_kai; }
		}

		/// <summary>Konverter für die Größenangaben der Klassen; null lässt den Standard.</summary>
		public TypeConverter SizeTypeConverter { get; set; }

		/// <summary>Die Pinseltypen, die für die Klassen gewählt werden dürfen.</summary>
		public BrushTypes AllowedBrushTypes { get; set; }

		public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			var result = new List<UserControl>();
			// The page list is replaced on every call. With no implementation it stays empty, so
			// IsValid is false.
			m_pages = new List<PageKlassifizierung>();
			if (m_kai == null)
				return result;

			// The finally block makes sure EndInit runs even if creating or setting up a page
			// throws.
			BeginInit();
			try
			{
				for (int i = 0; i < m_kai.Count; i++)
				{
					EditedFeature ef = m_kai.GetEditedFeature(i);
					PageKlassifizierung pkl = CreatePageKlassifizierung(ef);
					pkl.Klassifizierung = m_kai.GetKlassifizierung(i);
					if (m_kai.TagType != null)
						pkl.EditCtrl.CustomTagType = m_kai.TagType;
					// A null converter leaves the page's own default in place; only a set
					// converter overrides it.
					if (SizeTypeConverter != null)
						pkl.EditCtrl.SetSizeTypeConverter(SizeTypeConverter);
					pkl.EditCtrl.AllowedBrushTypes = AllowedBrushTypes;
					SetPropertyPageText(pkl, m_kai.GetCaption(ef));
					m_pages.Add(pkl);
					result.Add(pkl);
				}
			}
			finally
			{
				EndInit();
			}
			return result;
		}

		public override bool IsStartPage(UserControl page)
		{
			var pkl = page as PageKlassifizierung;
			if (pkl?.EditCtrl == null || m_kai == null)
				return false;
			return pkl.EditCtrl.EditedFeature == KlassifizierteAnalyseImplementationHelper.GetMostImportantKlassifizierung(m_kai);
		}

		protected override bool IsValid()
		{
			// For example, three classifications and three pages are valid. If Count later drops
			// to 1 (switching to univariate), 3 against 1 fails until the pages are built again.
			return m_kai != null && m_pages != null && m_pages.Count == m_kai.Count;
		}

		/// <summary>
		/// Die Daten liefert der Editor der Analyse; die Implementierung selbst hat keine.
		/// </summary>
		protected override TypedData InternalGetCurrentDataForKlassifizierung(int i)
		{
			return null;
		}
	}
}
