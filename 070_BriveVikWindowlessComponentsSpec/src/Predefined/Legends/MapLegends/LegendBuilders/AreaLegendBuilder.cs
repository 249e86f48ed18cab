/*
 * Filters and orders the entries of an area legend before the base list builder turns them into
 * rows. GetLegendEntries takes the base entries, drops areas that are empty or outside the masked
 * region according to the two flags, and sorts the rest by area key or by label. The row limit and
 * the ellipsis text reach the base class through the two overrides. Each property setter raises
 * changing and changed notifications and requests a rebuild, while ReadXml sets the fields
 * directly without raising any of them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriveVik.Common.Comparison;
using BriveVik.Common.Xml;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Internal;
using Resources = BriveVik.WindowlessComponents.Special.Properties.Resources;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.LegendBuilders
{
	/// <summary>
	/// Builds an area legend: one row per area of the layer, optionally without empty areas or
	/// areas outside the masked region, sorted by key or name and cut after
	/// <see cref="MaxRows"/> rows with <see cref="Ellipsis"/>.
	/// </summary>
	public class AreaLegendBuilder : LegendEntryListBuilder
	{
		/// <summary>
		/// Defaults: at most 50 rows, empty areas included, only areas inside the mask, sorted by
		/// key.
		/// </summary>
		private int? m_maxRows = 50;
		private string m_ellipsis = Resources.Ellipsis;
		private bool m_showEmptyAreas = true;
		private bool m_showOnlyMaskedAreas = true;
		private SortCriteria m_sortCriterium = SortCriteria.SortByKey;

		public AreaLegendBuilder()
		{
		}

		/// <summary>Maximal number of rows; null shows all areas.</summary>
		public int? MaxRows
		{
			get => m_maxRows;
			set
			{
				// Setting an equal value returns early, so no notification or rebuild follows.
				if (m_maxRows == value)
					return;
				RaisePropertyChanging(nameof(MaxRows));
				m_maxRows = value;
				RaisePropertyChanged(nameof(MaxRows));
				RaiseRebuildRequired();
			}
		}

		/// <summary>Text of the last row when <see cref="MaxRows"/> cuts the list.</summary>
		public string Ellipsis
		{
			get => m_ellipsis;
			set
			{
				if (m_ellipsis == value)
					return;
				RaisePropertyChanging(nameof(Ellipsis));
				m_ellipsis = value;
				RaisePropertyChanged(nameof(Ellipsis));
				RaiseRebuildRequired();
			}
		}

		public bool ShowEmptyAreas
		{
			get => m_showEmptyAreas;
			set
			{
				if (m_showEmptyAreas == value)
					return;
				RaisePropertyChanging(nameof(ShowEmptyAreas));
				m_showEmptyAreas = value;
				RaisePropertyChanged(nameof(ShowEmptyAreas));
				RaiseRebuildRequired();
			}
		}

		/// <summary>Only areas (partly) inside the masked region are listed.</summary>
		public bool ShowOnlyMaskedAreas
		{
			get => m_showOnlyMaskedAreas;
			set
			{
				if (m_showOnlyMaskedAreas == value)
					return;
				RaisePropertyChanging(nameof(ShowOnlyMaskedAreas));
				m_showOnlyMaskedAreas = value;
				RaisePropertyChanged(nameof(ShowOnlyMaskedAreas));
				RaiseRebuildRequired();
			}
		}

		public SortCriteria SortCriterium
		{
			get => m_sortCriterium;
			set
			{
				if (m_sortCriterium == value)
					return;
				RaisePropertyChanging(nameof(SortCriterium));
				m_sortCriterium = value;
				RaisePropertyChanged(nameof(SortCriterium));
				RaiseRebuildRequired();
			}
		}

		protected override int? GetMaxRows() => m_maxRows;

		protected override string GetLastRowText() => m_ellipsis;

		protected override IEnumerable<ILegendListEntry> GetLegendEntries(LegendEntryList legendEntryList)
		{
			var entries = base.GetLegendEntries(legendEntryList)
				.Where(IsShown);
			// OrderBy is stable, so areas with equal keys or names keep their layer order.
			return entries.OrderBy(SortKey, LTGeneralKeyComparer.Instance).ToList();
		}

		private bool IsShown(ILegendListEntry entry)
		{
			var elem = (entry as AreaLegendDescriptionEntry)?.Element;
			// Entries that are not area entries, or whose key no longer resolves to an element,
			// are never filtered out.
			if (elem == null)
				return true;
			if (!m_showEmptyAreas && IsEmpty(elem))
				return false;
			if (m_showOnlyMaskedAreas && !elem.PartiallyVisible)
				return false;
			return true;
		}

		private static bool IsEmpty(ILayerElement elem)
		{
			var bound = elem as IPolygonBound;
			// Elements without a polygon bound count as non-empty. The fetched shape is disposed
			// right after the check.
			if (bound == null)
				return false;
			using (var polygons = bound.Shape)
			{
				return polygons == null || polygons.IsEmpty;
			}
		}

		private object SortKey(ILegendListEntry entry)
		{
			var areaEntry = entry as AreaLegendDescriptionEntry;
			// Non-area entries sort by their label. With SortByKey an area sorts by its key;
			// otherwise it sorts by its label, with a null label replaced by an empty string.
			if (areaEntry == null)
				return entry?.Label;
			if (m_sortCriterium == SortCriteria.SortByKey)
				return areaEntry.Key;
			return areaEntry.Label ?? string.Empty;
		}

		public override void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			// A null MaxRows writes no attribute at all.
			if (m_maxRows.HasValue)
				helper.WriteAttributeString("MaxRows", m_maxRows.Value);
			helper.WriteAttributeString("EllipsisText", m_ellipsis);
			helper.WriteAttributeString("ShowEmptyAreas", m_showEmptyAreas);
			helper.WriteAttributeString("ShowOnlyMaskedAreas", m_showOnlyMaskedAreas);
			helper.WriteEnumValue("SortCriterium", m_sortCriterium);
			helper.WriteBaseClass(base.WriteXml);
		}

		public override void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			// Unlike the other attributes, a missing MaxRows does not keep the current value but
			// becomes null. A file without it therefore shows every area.
			m_maxRows = helper.GetAttribute<int?>("MaxRows", null);
			m_ellipsis = helper.GetAttribute("EllipsisText", m_ellipsis);
			m_showEmptyAreas = helper.GetAttribute("ShowEmptyAreas", m_showEmptyAreas);
			m_showOnlyMaskedAreas = helper.GetAttribute("ShowOnlyMaskedAreas", m_showOnlyMaskedAreas);
			m_sortCriterium = helper.GetEnumValue("SortCriterium", m_sortCriterium);
			helper.ReadElements(base.ReadXml);
		}
	}
}
