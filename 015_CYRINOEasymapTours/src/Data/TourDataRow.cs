/*
 * Wraps a row of a joined employee/customer data source and exposes the planning parameters for
 * that row. Most values come from expressions in TourPlanSettings that are evaluated against this
 * row, so they can differ from row to row. Other values are fixed constants, such as the
 * tolerances and the working days. The two positions are geocoded from the left and right inner
 * rows of the join. Filter and expression delegates are invoked with this row as their argument.
 */
using CYRINO.Easymap.Tours;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Specialized;
using System;
using System.Collections.Generic;
using System.Data.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Geocoding;

namespace CYRINO.Easymap.Tours.Data
{
	class TourDataPart
	{
		public object Key { get; set; }

		public object Name { get; set; }

		public Dictionary<string, Tuple<object, object>> CustomerKeys { get; } = new Dictionary<string, Tuple<object, object>>();
	}

	class TourDataRow : EMFilterRow
	{
		/// <summary>
		/// The settings are fixed at construction and supply every expression and geocoder this row
		/// uses.
		/// </summary>
		public TourDataRow( TourPlanSettings tourPlanSettings, EMDocument doc, DataSourceBase ds )
			: base( doc, ds )
		{
			TourPlanSettings = tourPlanSettings;
		}

		public TourPlanSettings TourPlanSettings { get; }
		
		public string  DistanceMatrixId { get; set; }

		public string[] GeographicRestrictionsAllowedCountries { get; set; }

		/// <summary>
		/// Clears the two per-row values that can be set.
		/// </summary>
		public void ResetDefaults()
		{
			DistanceMatrixId = null;
			GeographicRestrictionsAllowedCountries = null;
		}

		public IGeoCoordinate GetEmployeeLocation()
		{
			// Assumes DataSource is a JoinedDataSource and Row is its JoinedDataRow; the employee
			// position comes from the left side and the customer position from the right.
			var result = TourPlanSettings.EmployeeGeocoder.GetPosition( ((JoinedDataSource) DataSource).LeftInnerTypedList, ((JoinedDataSource.JoinedDataRow) Row).LeftInnerRow );
			return result;
		}

		public IGeoCoordinate GetCustomerLocation()
		{
			var result = TourPlanSettings.CustomerGeocoder.GetPosition( ((JoinedDataSource) DataSource).RightInnerTypedList, ((JoinedDataSource.JoinedDataRow) Row).RightInnerRow );
			return result;
		}

		public DistanceMode DistanceMode
		{
			// An empty profile or "direct" means straight-line distance; any other profile means
			// road-network distance.
			get { return (String.IsNullOrEmpty( RouteProfile ) || RouteProfile == "direct") 
					? DistanceMode.Euclidean 
					: DistanceMode.RoadNetwork; }
		}

		public string RouteProfile
		{
			get { return TourPlanSettings.RouteProfile; }
		}
		public DateTime PlanStartDate => TourPlanSettings.StartDate;

		public int? PlanNumberOfWeeks
		{
			// Eval(this) evaluates the settings expression for this row and may yield null.
			get { return TourPlanSettings.NumberOfWeeks.Eval(this); }
		}

		/// <summary>
		/// The tolerances are fixed at 10 whatever the settings say, and the matching Ignore flags
		/// are true.
		/// </summary>
		public double DailyImbalanceTolerance { get { return 10; } }

		public bool DetermineShortestVisitSequencePerDay { get { return true; } }

		public bool IgnoreDailyImbalanceTolerance { get { return true; } }

		public double WeeklyImbalanceTolerance { get { return 10; } }

		public bool IgnoreWeeklyImbalanceTolerance { get { return true; } }

		public bool ImproveDailyWorkloadBalance { get { return TourPlanSettings.ImproveDailyWorkloadBalance.Eval( this ); } }

		public int MaximumOvernightStaysPerWeek { get { return TourPlanSettings.MaximumOvernightStaysPerWeek.Eval( this ); } }
		/// <summary>
		/// Monday to Friday are always working days and the weekend never is.
		/// </summary>
		public bool? WeekMonday { get { return true; } }

		public bool? WeekTuesday { get { return true; } }

		public bool? WeekWednesday { get { return true; } }

		public bool? WeekThursday { get { return true; } }

		public bool? WeekFriday { get { return true; } }

		public bool? WeekSaturday { get { return false; } }

		public bool? WeekSunday { get { return false; } }

		public TourPlanMode TourPlanMode { get { return TourPlanSettings.Mode; } }

		public int? VisitOrderNumberOfVisitsPerWeek
		{
			get { return TourPlanSettings.NumberOfVisitsPerWeek.Eval(this); }
		}

		public int? VisitOrderRhythmInWeeks
		{
			get { return TourPlanSettings.VisitRhythmInWeeks.Eval( this ); }
		}

		public double VisitOrderScore
		{
			get { return TourPlanSettings.Score.Eval(this); }
		}

		public double? VisitOrderServiceTime
		{
			get { return TourPlanSettings.ServiceTime.Eval( this ); }
		}

		/// <summary>
		/// These have no setter and no initializer, so they are always null.
		/// </summary>
		public int? VisitOrderWeekOfPossibleFirstVisit { get; }

		public int? VisitOrderWeekOfPossibleLastVisit { get; }

		public double? MaximumWeeklyWorkload
		{
			get { return TourPlanSettings.WeeklyWorkload.Eval( this ); }
		}

		/// <summary>
		/// Delegates are cast to take a TourDataRow; a delegate built for another row type fails
		/// the cast with InvalidCastException.
		/// </summary>
		protected override T ExecuteExpressionDelegate<T>( Delegate lambdaExpressionDelegate )
		{
			return ((Func<TourDataRow, T>) lambdaExpressionDelegate)( this );
		}

		protected override bool ExecuteFilterDelegate( Delegate lambdaExpressionDelegate )
		{
			return ((Func<TourDataRow, bool>) lambdaExpressionDelegate)( this );
		}
	}

}
