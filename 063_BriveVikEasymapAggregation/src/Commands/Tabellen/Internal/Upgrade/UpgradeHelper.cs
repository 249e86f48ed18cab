/*
 * Helpers for upgrading DynamicBasisdatenView documents. VerlorenePropertiesRekonstruieren walks
 * the view's item tree and infers factory properties from the sources, joins and columns it finds.
 * ConvertFromOld loads stored properties or falls back to that reconstruction, forces a fixed set
 * of insert options, renames source items and copies aggregated columns before applying the
 * properties and recreating the view.
 */
using C1.Win.C1FlexGrid;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Data;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Column = BriveVik.Data.Common.Column;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.Upgrade
{
	internal static class UpgradeHelper
	{
		/// <summary>
		/// Yields children before their parent, e.g. root R with children A (child A1) and B yields
		/// A1, A, B, R, so state set by a node's sources is in place when the node itself is
		/// visited.
		/// </summary>
		private static IEnumerable<IViewItem> GetViewItems(IViewItem vw)
		{
			foreach (IViewItem chld in vw.Children)
				foreach (IViewItem c in GetViewItems(chld))
					yield return c;

			yield return vw;
		}

		/// <summary>
		/// Returns the structure whose reference data source is the inner data source of the item's
		/// AggInvariantReferenceDataSource, otherwise null.
		/// </summary>
		private static AggregationStructure IsReferenceFor(IViewItem itm, IEnumerable<AggregationStructure> alleStrukturen)
		{
			SourceItem si = itm as SourceItem;
			if (si == null)
				return null;

			object ds = si.GetDataSource();
			AggInvariantReferenceDataSource aids = ds as AggInvariantReferenceDataSource;
			if (aids == null)
				return null;

			foreach (AggregationStructure ags in alleStrukturen)
			{
				DataSourceReference dsr = ags.Reference as DataSourceReference;
				if (dsr.DataSource == aids.InnerDataSource)
					return ags;
			}

			return null;
		}

		private static IDataSource GetIDataSourceOrNull(IViewItem vw)
		{
			try
			{
				// Only ArgumentException is mapped to null; other exceptions propagate.
				return vw.GetIDataSource();
			} 
			catch (ArgumentException)
			{
				return null;
			}
		}

		/// <summary>
		/// Each SourceItem holding a geographic structure sets both hstruct and lstruct; a
		/// reference whose base layer equals lstruct turns on Zuordnungen; a reference equal to
		/// hstruct moves hstruct to its base layer; any other source with a data source becomes a
		/// Sachdaten entry relative to hstruct.
		/// </summary>
		public static BasisdatenViewFactoryProperties VerlorenePropertiesRekonstruieren(DynamicBasisdatenView dbv)
		{
			EMDocument doc = dbv.Document;
			// das ist ein Versuch, die Parameter aus der bestehenden Tabelle zu rekonstruieren
			// hier kann man nur grob erschließen, was man will...
			BasisdatenViewFactoryProperties ret = new BasisdatenViewFactoryProperties();
			ret.InsertZuordnungen = false;
			IGeographicStructure hstruct = null;
			IGeographicStructure lstruct = null;
			// alle Items rekursiv durchlaufen
			foreach (IViewItem itm in GetViewItems(dbv.ViewItem))
			{
				if (itm is DataSourceViewItem)
				{
					IDataSource si = GetIDataSourceOrNull(itm);
					if (si != null)
					{
						// alle Spalten suchen
						foreach (Column C in si.Columns)
						{
							// Only columns coming from lstruct's typed list set these flags.
							if (C.InnerMostColumnName == "Name" && C.InnerMostColumn.DataSource == BriveVik.Data.List.ListHelper.GetTypedList(lstruct))
								ret.InsertNameFarbe = true;
							if (C.InnerMostColumnName == "Area" && C.InnerMostColumn.DataSource == BriveVik.Data.List.ListHelper.GetTypedList(lstruct))
								ret.InsertDistriktZusatzdaten = true;
							if (C.InnerMostColumnName == "LocationBaseAggregate" && C.InnerMostColumn.DataSource == BriveVik.Data.List.ListHelper.GetTypedList(lstruct))
								// wurde in 7.2.0 noch als Area-Spalte bezeichnet
								ret.InsertDistriktZusatzdaten = true;
						}
					}
				}
				else if (itm is JoinViewItem)
				{
					// A join fills the key column only of the most recently added Sachdaten entry,
					// and only once.
					BasisdatenViewFactoryProperties.SachdatenProperties last = ret.Sachdaten.LastOrDefault();
					if (last != null && last.SachdatenAggKeyColumn == null)
						last.SachdatenAggKeyColumn = ((JoinViewItem)itm).RightKeyColumnName;
				}
				else if (itm is SourceItem)
				{
					// SourceItems sind Knoten für GeographicStructures oder Verknüpfungen zu Sachdaten
					SourceItem si = (SourceItem)itm;
					IGeographicStructure ds = si.GetDataSource() as IGeographicStructure;
					bool bCheckRef = true;
					if (ds != null)
					{
						hstruct = ds;
						lstruct = ds;
						ret.SetCreatedForStructure(doc, ds);
						bCheckRef = false;
					}
					if (bCheckRef)
					{
						AggregationStructure r = IsReferenceFor(itm, doc.AggregationStructureManager.Strukturen);
						if (r != null && BaseLayerComparer.Instance.Equals(r.BaseLayer, lstruct))
						{
							ret.InsertZuordnungen = true;
							ret.InsertZuordnungenRecursive = true;
						}
						else
						{
							if (r != null && r == hstruct)
								hstruct = r.BaseLayer;
							else
							{
								IDataSource ids = GetIDataSourceOrNull(si);
								if (ids != null)
								{
									// das sind Sachdaten (die sich sonst nicht von Distriktdaten unterscheiden lassen)
									BasisdatenViewFactoryProperties.SachdatenProperties sp = new BasisdatenViewFactoryProperties.SachdatenProperties();
									sp.SachdatenTableName = ids.Name;
									sp.SetSachdatenBezug(doc, hstruct);

									// The entry is kept only when both the table name and the
									// reference name resolved.
									if (sp.SachdatenTableName != null && sp.SachdatenBezugName != null)
										ret.Sachdaten.Add(sp);
								}
							}
						}
					}
				}
			}
			return ret;
		}


		public static void ConvertFromOld(DynamicBasisdatenView dbv)
		{
			// Properties are looked up under "BasisdatenViewProps_" plus the view name; when none
			// are stored, they are reconstructed.
			BasisdatenViewFactoryProperties bop = dbv.Document.DocumentProperties["BasisdatenViewProps_" + dbv.Name, (System.Xml.Serialization.IXmlSerializable)null] as BasisdatenViewFactoryProperties;
			if (bop == null)
				bop = VerlorenePropertiesRekonstruieren(dbv);
			if (bop.TableCaption == null)
				bop.TableCaption = dbv.Caption;
			bop.InsertZuordnungen = true;
			bop.InsertZuordnungenRecursive = true;
			bop.InsertUntereZuordnungen = true;
			bop.InsertNameFarbe = true;
			bop.InsertDistriktZusatzdaten = false; // sonst gibt es mehrere Spalten für Area

			// The source of the created-for structure and that of the first Sachdaten entry get
			// fixed names.
			foreach (SourceItem si in dbv.FindNodesOfType<SourceItem>(null))
			{
				if (si.DataSourceName == bop.CreatedForStructureName)
					si.Name = "Distrikt-Basisdaten";
				else if (bop.Sachdaten.Count > 0 && si.DataSourceName == bop.Sachdaten[0].SachdatenTableName)
					si.Name = bop.Sachdaten[0].SachdatenTableName + "." + bop.Sachdaten[0].SachdatenBezugName;
			}

			AggregatedDataSource ads = dbv.ViewItem.GetDataSource() as AggregatedDataSource;
			if (ads != null)
			{
				BasisdatenViewFactoryProperties.SachdatenProperties sdp =
					(bop.Sachdaten.Count == 1 ? bop.Sachdaten[0] : null);
				foreach (Column C in ads.Columns)
				{
					AggregatedColumn ac = C as AggregatedColumn;
					if (ac != null)
					{
						SourceItem si = dbv.ViewItem.FindSourceItemForColumn(ac.Name);
						if (ac.DataType == typeof(object))
							ac.DataType = typeof(string); // 7.2.0 hatte einige Stellen, an denen das noch nicht gemacht wurde
						bop.Ergebnisspalten.Add((AggregatedColumn)ac, si?.Name);
					}

					// With exactly one Sachdaten entry, each visible column whose inner name
					// doesn't start with "L." becomes a column property of it with the first two
					// characters removed, e.g. "X.Wert" gives "Wert".
					if (ac != null && !ac.InnerColumnName.StartsWith("L.") && !ac.Hidden && sdp != null)
					{
						BasisdatenViewFactoryProperties.SachdatenColumnProperty scp = new BasisdatenViewFactoryProperties.SachdatenColumnProperty();
						scp.BaseColumnName = ac.InnerColumnName.Substring(2);
						scp.GroupByMode = ac.GroupByMode;
						sdp.ColumnProperties.Add(scp);
					}
				}
			}


			// The view is recreated only after the converted properties are applied.
			dbv.SetProperties(bop, false, true);
			dbv.RecreateSelfUpdatingView();
		}
	}
}
