/*
 * Extension helpers for the document's data sources and map components. EMDocument walks a data
 * source's known interfaces and then its inner sources to find the owning document. BatchUpdate
 * picks the batch-update object by concrete type. The enumerator helpers filter, sort and prune
 * component sequences, and ExcludeSelf removes a component together with its dependency tree from
 * the running object table. The Key overloads derive string keys, and the older static Key methods
 * call the newer extension overloads internally.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;
using BriveVik.Drawing;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using static BriveVik.Easymap.App.Doc.RunningObjectTable;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Skalierung;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace System
{
	public static class CalculatedColumnExtensionMethods
	{
		/// <summary>
		/// Checks the interfaces in a fixed order and returns for the first one that applies, even
		/// if its document is null; only after that are inner sources searched depth-first. A null
		/// source fails every check and reaches the throw unless bThrow is false.
		/// </summary>
		public static EMDocument EMDocument(this IDataSource dataSource, bool bThrow = true)
		{
			if (dataSource is IDataManagerProperty)
				return ((IDataManagerProperty)dataSource).DataManager.Document;

			// The view must also implement IViewManagerProperty, otherwise the cast throws
			// InvalidCastException.
			if (dataSource is IViewProperty)
				return ((IViewManagerProperty)((IViewProperty)dataSource).View).ViewManager.Document;

			if (dataSource is IEMDocumentProperty)
				return ((IEMDocumentProperty)dataSource).Document;

			if (dataSource is System.IServiceProvider)
				return ((System.IServiceProvider)dataSource).GetService<EMDocument>();

			// A null source or a null inner list gives an empty loop; ToArray snapshots the inner
			// sources before recursing.
			foreach (var subsource in dataSource?.InnerDataSources?.ToArray() ?? new object[0])
			{
				var innerDataSource = subsource?.ToIDataSource();
				if (innerDataSource != null)
				{
					// The recursive call never throws, so one branch without a document does not
					// end the search; only the outermost call honours bThrow.
					var childResult = EMDocument(innerDataSource, bThrow: false);
					if (childResult != null)
						return childResult;
				}
			}

			if (!bThrow)
				return null;

			throw new InvalidOperationException();
		}

		public static BriveVik.Common.Interfaces.IBatchUpdate BatchUpdate(this IDataSource dataSource)
		{
			return BatchUpdate(dataSource, true);
		}

		/// <summary>
		/// Returns the source itself for tables, dependent tables and geographic layers, and the
		/// view for view-backed sources.
		/// </summary>
		public static BriveVik.Common.Interfaces.IBatchUpdate BatchUpdate(this IDataSource dataSource, bool throwIfUnavailable)
		{
			if (dataSource is EMDataSource)
				return (EMDataSource)dataSource;

			if (dataSource is EMDependentDataSource)
				return (EMDependentDataSource)dataSource;

			if (dataSource is IViewProperty)
				return (BriveVik.Common.Interfaces.IBatchUpdate)((IViewProperty)dataSource).View;

			// Returns null here even when throwIfUnavailable is true, so a null result does not by
			// itself mean an unsupported type.
			if (dataSource is AggregationStructureDataSource)
				return null; // Aggregationsstrukturtabellen aktualisieren ihre Daten selbst aus den Vererbungstabellen;

			if (dataSource is GeographicLayerDataSource)
				return (BriveVik.Common.Interfaces.IBatchUpdate)dataSource;

			if (throwIfUnavailable)
				throw new InvalidOperationException();

			return null;
		}

		public static bool IsAddExpressionColumnSupported(IDataSource dataSource)
		{
			if (dataSource is EMDataSource)
				return true;

			if (dataSource is EMDependentDataSource)
				return true;

			if (dataSource is EMViewDataSource)
				return true;

			return false;
		}
	}

	public static class EMDataSourceEnumeratorExtensionMethods
	{
		public static IEnumerable<ILTComponent> Tables(this IEnumerable<ILTComponent> ds)
		{
			return ds.Where(c => c is EMDataSource);
		}

		public static IEnumerable<ILTComponent> TablesAndViews(this IEnumerable<ILTComponent> ds)
		{
			return ds.Where(c => c is EMDataSource || c is EMView);
		}

		public static IEnumerable<ILTComponent> Structures(this IEnumerable<ILTComponent> ds)
		{
			return ds.Where(c => c is IAggregationStructuralDataSource || c is AggregationStructure || c is BriveVik.Maps.Providers.Components.LogicalLayerComponentWrapper);
		}

		public static IEnumerable<ILTComponent> WithoutAnalysisResults(this IEnumerable<ILTComponent> ds)
		{
			return ds.Where(c => !(c is IAnalysisLayer));
		}

		/// <summary>
		/// Lazily swaps each analysis layer for its Analysis and drops layers whose Analysis is
		/// null; other components pass through unchanged.
		/// </summary>
		public static IEnumerable<ILTComponent> ChangeAnalyselayerToAnalyseResults(this IEnumerable<ILTComponent> ds)
		{
			foreach (var d in ds)
			{
				if (d is IAnalysisLayer)
				{
					if (((IAnalysisLayer)d).Analysis != null)
						yield return ((IAnalysisLayer)d).Analysis;
				}
				else
					yield return d;
			}
		}

		public static IEnumerable<ILTComponent> ExcludeSelf(this IEnumerable<ILTComponent> dataSources, EMDocument doc, ILTComponent dataSource)
		{
			return dataSources.ExcludeSelf(doc, dataSource, ExcludeSelfTestModes.CompareInstances);
		}

		/// <summary>
		/// Because this is an iterator, the dependency tree is built only when enumeration starts.
		/// The component itself is always skipped. With a null component the tree is empty and only
		/// null entries are dropped. CompareNames also drops any other instance whose name matches
		/// a tree member.
		/// </summary>
		public static IEnumerable<ILTComponent> ExcludeSelf(this IEnumerable<ILTComponent> dataSources, EMDocument doc, ILTComponent dataSource, ExcludeSelfTestModes mode)
		{
			List<ILTComponent> excludedList = new List<ILTComponent>();
			if (dataSource != null)
			{
				var args = new DependencyTreeArgs(doc.RunningObjectTable);
				var followNodes = new FollowNodes(doc);
				args.FollowBoundPropertyNode = followNodes.FollowBoundNode;
				args.FollowBindingPropertyNode = followNodes.FollowBindingNode;
				// Set after the default callbacks so that DependentOn follows every bound node,
				// which widens the excluded set.
				if (mode == ExcludeSelfTestModes.DependentOn)
					args.FollowBoundPropertyNode = _bpn => true;
				excludedList = doc.RunningObjectTable.GetDependencyTree(dataSource, args);
			}
			foreach (var d in dataSources)
			{
				if (d != dataSource)
				{
					if ((mode == ExcludeSelfTestModes.CompareInstances || mode == ExcludeSelfTestModes.DependentOn) && excludedList.Contains(d))
						continue;

					if (mode == ExcludeSelfTestModes.CompareNames && excludedList.Contains(d, LTComponentByNameComparer.Instance))
						continue;

					yield return d;
				}
			}
		}

		private class FollowNodes
		{
			public EMDocument m_doc;

			public FollowNodes(EMDocument document)
			{
				this.m_doc = document;
			}

			public bool FollowBindingNode(BoundPropertyNode bpn)
			{
				return true;
			}

			/// <summary>
			/// Follows forced-deletion bindings, and bindings whose FromName component is a
			/// DataSourceToViewBinder bound to ToName; no other bound node is followed.
			/// </summary>
			public bool FollowBoundNode(BoundPropertyNode bpn)
			{
				if (bpn.BindingType == BindingType.forceDeletion)
					return true;

				var binder = ((ILTContainer)this.m_doc.DataBindingManager).FindComponentByName(bpn.FromName) as BriveVik.Easymap.App.DataBinding.DataSourceToViewBinder;
				if (binder != null && binder.BindTo == bpn.ToName)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Groups by GetDataSourceSortOrder, then by caption within each group; for example, a
		/// table captioned "B" sorts before a view captioned "A".
		/// </summary>
		public static IEnumerable<ILTComponent> SortedDataSources(this IEnumerable<ILTComponent> ds, UITypeDescriptor desc)
		{
			return ds
				.OrderBy(d => GetDataSourceSortOrder(d))
				.ThenBy(d => GetDataSourceCaption(desc, d));
		}

		/// <summary>
		/// Group order is tables 0, views 1, structures 2, geographic layers 3, analyses 4 and
		/// anything else 99. Analysis types are tested before GeographicLayer, and GeographicLayer
		/// before structures, so a component that matches several types gets the earlier match.
		/// </summary>
		private static int GetDataSourceSortOrder(ILTComponent c)
		{
			if (c is EMDataSource)
				return 0;

			if (c is EMView)
				return 1;

			if (c is IAnalysisLayer || c is IAnalysis)
				return 4;

			if (c is GeographicLayer)
				return 3;

			if (c is IDynamicGeographicStructure || c is IAggregationStructuralDataSource)
				return 2;

			return 99;
		}

		private static string GetDataSourceCaption(UITypeDescriptor desc, ILTComponent c)
		{
			return desc.GetTypeDescription(c, null, default(Size), false).FullCaption;
		}

		public static IEnumerable<ILTComponent> Views(this IEnumerable<ILTComponent> ds)
		{
			return ds.Where(c => c is EMView);
		}

		public static IEnumerable<ILTComponent> WithoutHideAttribute(this IEnumerable<ILTComponent> ds)
		{
			return ds.Where(c => !BriveVik.Common.Hierarchy.HideNode.IsDefined(c));
		}
	}


	public static class ExtensionMethods
	{
		#region .. Key ..
		/// <summary>
		/// Returns null for null objects and for objects without a physical key; otherwise the key
		/// comes from the object itself. A map layer without a key of its own has the key of its
		/// logical layer (layers own their logical layers).
		/// </summary>
		private static string InternalGetKey(object obj)
		{
			if (obj == null)
				return null;

			var pk = obj as IPhysicalKey;
			if (pk == null)
				return obj is GeographicLayer layer ? InternalGetKey(layer.LogicalLayer) : null;

			return pk.GetPhysicalKey();
		}

		/// <summary>
		/// Every Key overload forwards to InternalGetKey, so the result follows the runtime type,
		/// not the overload the caller picked.
		/// </summary>
		public static string Key(this WindowlessComponent wc)
		{
			var temp = InternalGetKey(wc);
			return temp;
		}

		public static string Key(this ILTComponent c)
		{
			var temp = InternalGetKey(c);
			return temp;
		}

		public static string Key(this IGeographicStructure struktur)
		{
			var temp = InternalGetKey(struktur);
			return temp;
		}

		public static string Key(this GeographicLayer layer)
		{
			var temp = InternalGetKey(layer);
			return temp;
		}

		public static string Key(this IAnalysisLayer l)
		{
			var temp = InternalGetKey(l);
			return temp;
		}
		#endregion


		/// <summary>
		/// Returns the first MapView in the node manager whose MapContainer equals the component's
		/// Control, or null when none matches or wc is null.
		/// </summary>
		public static MapView FindMapView(this WindowlessComponent wc, EMDocument document)
		{
			if (wc == null)
				return null;

			var whc = wc.Control;

			foreach (MapView mw in document.NodeManager.Items.FindByTypeLocal(typeof(MapView)).Cast<MapView>())
			{
				if (mw.MapContainer == whc)
					return mw;
			}

			return null;
		}
	}

	/// <summary>
	/// These methods lack this, so the .Key() calls inside them bind to the ExtensionMethods
	/// overloads, not to each other.
	/// </summary>
	public static class OldExtensionMethods
	{
		#region .. Key ..
		public static string Key(WindowlessComponent wc)
		{
			if (wc == null)
				return null;

			if (wc is GeographicLayer)
				return ((GeographicLayer)wc).Key();

			// A component that is not an ILTComponent throws here; an empty key is turned into
			// null.
			var temp = ((ILTComponent)wc).Key();
			if (!string.IsNullOrEmpty(temp))
				return temp;

			return null;
		}

		public static string Key(ILTComponent c)
		{
			if (c is GeographicLayer)
				return ((GeographicLayer)c).Key();

			var struktur = c as IGeographicStructure;
			if (struktur != null)
				return struktur.Key();

		   if (c is IAnalysisLayer)
				return ((IAnalysisLayer)c).Key();

			return null;
		}

		public static string Key(IGeographicStructure struktur)
		{
			if (struktur == null || struktur.PhysicalLayer == null)
				return null;

			// The key is the physical layer's hash code in hexadecimal: a hash code of 255 gives
			// "FF", or "FF_B" for a dead-border layer.
			var k = struktur.PhysicalLayer.GetHashCode().ToString("X");
			if (struktur is ILogicalDeadBorderLayer)
				k += "_B";

			return k;
		}

		public static string Key(GeographicLayer layer)
		{
			if (layer == null)
				return null;

			// Without extended editing a dead-border layer has no key; the logical layer must
			// implement IGeographicStructure for the cast below.
			bool extended = BriveVik.Maps.Providers.AssemblyGlobalProperties.AllowExtendedEditing();
			if (!extended && layer.LogicalLayer is ILogicalDeadBorderLayer)
				return null;

			return ((IGeographicStructure)layer.LogicalLayer).Key();
		}

		public static string Key(IAnalysisLayer l)
		{
			if (l == null)
				return null;

			if (l.Analysis == null)
				return null;

			// Map-based analyses take their layer's key; other analyses fall back to the
			// component's Name.
			if (l.Analysis is MapBasedAnalysis)
				return ((MapBasedAnalysis)l.Analysis).Layer.Key();

			return ((ILTComponent)l).Name;
		}
		#endregion
	}
}
