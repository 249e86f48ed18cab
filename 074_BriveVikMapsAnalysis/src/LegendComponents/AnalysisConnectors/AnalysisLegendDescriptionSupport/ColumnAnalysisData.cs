/*
 * Exposes a data column's values as analysis data. The values are read once, on the first
 * enumeration or the first query of StatisticsAvailability, and then cached. With a positive,
 * finite timeout the read is time-bounded: past half the timeout it switches to sampling rows at a
 * stride, and past the full timeout it stops, and either case marks the statistics Partial. Count
 * comes from the column's data source, not from the cached values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.AnalysisLegendDescriptionSupport
{
	class ColumnAnalysisData : IAnalyisData
	{
		/// <summary>
		/// Stays null until the first read and is set in the same call that fills _fixedData.
		/// </summary>
		private StatisticsAvailability? _statisticsAvailability;
		private List<object> _fixedData;

		public ColumnAnalysisData(Column c, int timeout)
		{
			if (c == null)
			{
				throw new System.ArgumentNullException();
			}

			this.Column = c;
			this.Timeout = timeout;
		}

		public Column Column { get; private set; }
		public int Timeout { get; private set; }

		public StatisticsAvailability StatisticsAvailability
		{
			get
			{
				// Reading availability forces the read, so the result reflects how many values
				// were actually loaded.
				if (!_statisticsAvailability.HasValue)
					InternalGetEnumerator();

				TraceHelper.Assert(_statisticsAvailability.HasValue);

				if (!_statisticsAvailability.HasValue)
					return StatisticsAvailability.Unavailable;

				return _statisticsAvailability.Value;
			}
		}




		public TypeConverter TypeConverter
		{
			get
			{
				return Column.TypeConverter;
			}
		}

		public string Description
		{
			get
			{
				return Column.InnerMostColumnCaption;
			}
		}

		public int Count
		{
			get
			{
				return Column?.DataSource?.Count ?? 0;
			}
		}

		IEnumerable<object> InternalGetEnumerator()
		{
			if (_fixedData != null)
				return _fixedData;

			_statisticsAvailability = StatisticsAvailability.Complete;

			// A timeout of zero, a negative one or int.MaxValue means no limit: the whole column
			// is copied and availability stays Complete.
			if (Timeout <= 0 || Timeout == int.MaxValue)
			{
				_fixedData = new List<object>(Column);
				return _fixedData;
			}


			Stopwatch sw = new Stopwatch();
			_fixedData = new List<object>(Math.Max(100, Count));


			int scanCounter = 0;
			int countTotal = Count;

			int step = 1;
			sw.Start();
			
			for (int i = 0; i < countTotal; i += step)
			{
				_fixedData.Add(Column[i]);
				
					if (Timeout > 0)
					{
						// The clock is read only at the first element and at every hundredth one
						// after it.
						if (scanCounter++ % 100 == 0)
						{
							long ms = sw.ElapsedMilliseconds;

							// Once the full timeout has passed, reading stops and keeps what was
							// collected so far.
							if (ms > Timeout)
							{
								_statisticsAvailability = StatisticsAvailability.Partial;
								break;
							}

							if (step == 1 && ms > Timeout / 2)
							{
								// The stride is the rows remaining divided by the rows read so
								// far. With 10000 rows and i = 1000, the step is 9000 / 1000 = 9.
								// The inner Math.Max avoids dividing by zero when i is 0, and
								// because step is no longer 1 the stride is fixed only once.
								step = Math.Max(1, (countTotal - i) / Math.Max(1, i));

								if (step > 1)
								{
									_statisticsAvailability = StatisticsAvailability.Partial;
								}
							}
						}
					}
				
			}
			sw.Stop();

			if (_statisticsAvailability == StatisticsAvailability.Partial)
			{
				// The trace message gives the number of values read and the column's total count.
				AnalysisTrace.TraceInformation($"Statistik für Spalte {Column.Caption} wurde nur teilweise ermittelt ({_fixedData.Count} von {Count} Datensätze)");
			}



			return _fixedData;
		}

		
		public IEnumerator<object> GetEnumerator()
		{
			return InternalGetEnumerator().GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return InternalGetEnumerator().GetEnumerator();
		}
	}
}
