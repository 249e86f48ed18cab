/*
 * Decorator over an editing controller that narrows what it exposes. Each optional predicate
 * filters the results that the matching Get method takes from the inner controller, and
 * KopplungController swaps in an AdaptedKopplungController when a preferred container or a
 * differing filter flag is set. Members without a filter forward unchanged, including GetService,
 * which casts the inner controller to IServiceProvider.
 */
using System;
using System.Collections.Generic;

using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;
using LinqEnumerable = System.Linq.Enumerable;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.PropertyPages;

namespace BriveVik.Easymap.Controls.Kopplung.EditController
{
	/// <summary>
	/// Bereitet auf die Ausgabe bspw des Kopplungsdialoges vor.
	/// </summary>
	public class FilteredEditingController : IEMEditingController, IAnalysisEditingController, IServiceProvider
	{
		public FilteredEditingController(IEMEditingController innerEditingController)
		{
			if (innerEditingController == null)
				throw new ArgumentNullException("innerEditingController");

			InnerEditingController = innerEditingController;
		}

		#region IEMEditingController Members

		public IEMEditingController InnerEditingController { get; private set; }

		public Predicate<IGeographicStructure> StructuresFilter { get; set; }
		public IEnumerable<IGeographicStructure> GetStructures()
		{
			IEnumerable<IGeographicStructure> result = InnerEditingController.GetStructures();
			if (StructuresFilter != null)
				result = LinqEnumerable.Where(result, _gs => StructuresFilter(_gs));

			return result;
		}

		public Predicate<object> TableFilter { get; set; }
		public IEnumerable<object> GetTables()
		{
			var result = InnerEditingController.GetTables();
			if (TableFilter != null)
				result = LinqEnumerable.Where(result, _tabelle => TableFilter(_tabelle));

			return result;
		}

		public Predicate<GeographicLayer> LayerFilter { get; set; }
		public IEnumerable<GeographicLayer> GetLayers()
		{
			var result = InnerEditingController.GetLayers();
			if (LayerFilter != null)
				result = LinqEnumerable.Where(result, _layer => LayerFilter(_layer));

			return result;
		}

		public Predicate<GeographicArea> MapFilter { get; set; }
		public IEnumerable<GeographicArea> GetMaps()
		{
			var result = InnerEditingController.GetMaps();
			if (MapFilter != null)
				result = LinqEnumerable.Where(result, _map => MapFilter(_map));

			return result;
		}
		#endregion

		public Func<Column, ColumnUsages, bool> ColumnsFilter { get; set; }
		public IEnumerable<Column> GetColumns(IDataSource table, ColumnUsages columnUsage)
		{
			var result = InnerEditingController.GetColumns(table, columnUsage);
			if (ColumnsFilter != null)
				result = LinqEnumerable.Where(result, _column => ColumnsFilter(_column, columnUsage));

			return result;
		}

		/// <summary>
		/// Wenn angegeben, hat dieser Container die gewünschte Priorität. In die AvailableContainer wird trotzdem der 'innere' Container übernommen.
		/// </summary>
		public WindowlessContainer AlternativePreferredContainer { get; set; }

		/// <summary>
		/// Defaults to false, so an inner controller whose flag is true gets wrapped with the flag
		/// turned off unless this is set to true.
		/// </summary>
		public bool AllowKopplungFilter { get; set; }

		public IKopplungController KopplungController
		{
			get
			{
				// Example: with the inner flag true, this flag false and no alternative container,
				// the flags differ, so an adapter reporting false is returned. Each access builds
				// a new adapter from the current settings.
				if (AlternativePreferredContainer != null || AllowKopplungFilter != InnerEditingController.KopplungController.AllowKopplungFilter)
				{
					var result = new AdaptedKopplungController(InnerEditingController.KopplungController);
					result.AlternativePreferredContainer = AlternativePreferredContainer;
					result.AllowKopplungFilter = AllowKopplungFilter;
					return result;
				}
				else
					return InnerEditingController.KopplungController;
			}
		}
 


		public BriveVik.Data.Common.Matching.MatchCalculator.IMatchCalculator MatchCalculator
		{
			get { return InnerEditingController.MatchCalculator; }
		}

		#region IServiceProvider Members

		object IServiceProvider.GetService(Type serviceType)
		{
			return ((IServiceProvider)InnerEditingController).GetService(serviceType);
		}

		#endregion
	}
}
