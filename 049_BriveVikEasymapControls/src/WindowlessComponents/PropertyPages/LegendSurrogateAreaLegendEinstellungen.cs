/*
 * Builds the settings page for the EM area legend on top of the legend settings surrogate and
 * exposes the legend's shape, content and sorting options as pass-through properties. The column
 * and sort-direction switches are forced on, which makes the condition on the sort criterion
 * always true here. The Ellipsis text only shows while MaxRows is set, and MaxRows refreshes the
 * whole grid so that condition is evaluated again after each edit.
 */
using System;
using System.ComponentModel;

using BriveVik.Common.PropertyGrid;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents;
using static BriveVik.WindowlessComponents.Special.Predefined.Decoration.AreaLegend;
using SortCriteriaConverter = BriveVik.WindowlessComponents.Special.Predefined.Decoration.AreaLegend.SortCriteriaConverter;
using BriveVik.WindowlessComponents.TypeEditor;
using BriveVik.Data.Common.TypeConverters;
using BriveVik.Data.Common.Winforms.TypeEditors;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendEinstellungen;
using BriveVik.WindowlessComponents;
using BriveVik.Common.TypeConverter;
using System.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Common;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class LegendSurrogateAreaLegendEinstellungen : LegendSurrogateEinstellungen
	{
		/// <summary>
		/// Typed copy of the reference given to the base, used so area-legend members need no cast.
		/// </summary>
		EMAreaLegend m_legende;

		public LegendSurrogateAreaLegendEinstellungen(EMAreaLegend legende) :
			base(legende)
		{
			m_legende = legende;
		}
		static LegendSurrogateAreaLegendEinstellungen()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateAreaLegendEinstellungen));
		}

		/// <summary>
		/// Forced on, so the column settings are always offered for area legends.
		/// </summary>
		public override bool ShowSpalten { get { return true; } }
		/// <summary>
		/// Always true, which makes the SortCriterium condition ShowSortierrichtung hold on every
		/// area legend page.
		/// </summary>
		public override bool ShowSortierrichtung { get { return true; } }

		#region Properties
	
        #region Form

        [CategoryDarstellungUnwichtig]
		[LTPropertyRes("Form")]
		[TypeConverter(typeof(SymbolAnalysisRectElementAppearanceTypeConverter))]
		public RectElementAppearance DefRectElementAppearance
		{
			get { return m_legende.DefRectElementAppearance; }
			set { m_legende.DefRectElementAppearance = value; }
		}

		#endregion

		#region Content

		/// <summary>
		/// Orders 93 to 96 fix the row order within the content category: empty areas, maximum
		/// rows, area selection, then ellipsis text.
		/// </summary>
		[CategoryInhalt]
		[LTPropertyRes("LeereGebieteAuflisten", Order=93)]
		[TypeConverter(typeof(BriveVik.Common.TypeConverter.BoolVisibleTypeConverter))]
		public bool ShowEmptyAreas
		{
			get { return m_legende.ShowEmptyAreas; }
			set { m_legende.ShowEmptyAreas = value; }
		}

		[CategoryInhalt]
		[LTPropertyRes("MaxRows", Order=94)]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		public int? MaxRows
		{
			get { return m_legende.MaxRows; }
			set
			{
				m_legende.MaxRows = value;
			}
		}

		[CategoryInhalt]
		[LTPropertyRes("Gebietsauswahl", Order=95)]
		[TypeConverter(typeof(ShowOnlyMaskedAreasConverter))]
		public Boolean ShowOnlyMaskedAreas
		{
			get { return m_legende.ShowOnlyMaskedAreas; }
			set { m_legende.ShowOnlyMaskedAreas = value; }
		}

		public bool ShowEllipsis
		{
			// True exactly when a row limit is set; any non-null value counts, 0 included.
			get { return m_legende.MaxRows != null; }
		}

		[CategoryInhalt]
		[LTPropertyRes("EllipsisText", Condition="ShowEllipsis", Order=96)]
		public String Ellipsis
		{
			get { return m_legende.Ellipsis; }
			set { m_legende.Ellipsis = value; }
		}

		#endregion

		#region Cols

		[CategorySpalten]
		[LTPropertyRes("SortierenNach", Condition="ShowSortierrichtung", Order=42)]
		[TypeConverter(typeof(SortCriteriaConverter))]
		public SortCriteria SortCriterium
		{
			get { return m_legende.SortCriterium; }
			set { m_legende.SortCriterium = value; }
		}

		#endregion
		#endregion
	}
}
