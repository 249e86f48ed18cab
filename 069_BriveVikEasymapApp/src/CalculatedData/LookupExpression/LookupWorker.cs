/*
 * Computes one lookup result: it finds the rows of a foreign table whose key matches a local key,
 * reads their value column and combines those values with the chosen aggregation mode. GetValue
 * reads the key from a row and hands it to GetValueForKey. That method converts the key to the
 * foreign key's type, calls FetchValues and aggregates, and FetchValues gets its row indices from
 * GetIndiziesForKey. Problems are reported through ErrorProvider and answered with DBNull, so
 * ErrorProvider must be set before any lookup; Validate can check table and columns first.
 */
using System;
using System.Linq;
using BriveVik.Common.ComponentModel;
using System.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Columns.Reference;

namespace BriveVik.Easymap.App.CalculatedData.LookupExpression {
	public class LookupWorker {
		public LookupWorker() {
			// By default a key with no matching foreign row is reported as an error rather than
			// giving an empty set of values.
			SetErrorIfMismatch = true;
		}
		public Column LocalKeyColumn { get; set; }
		public ILTComponent ForeignTable { get; set; }
		public Column ForeignKeyColumn { get; set; }
		public Column ForeignValueColumn { get; set; }
		public AggregationMode AggregationMode { get; set; }
		public ReferenceMatchType MatchType { get; set; }
		/// <summary>
		/// When set, a DBNull key is searched like any other key instead of being rejected; a null
		/// key is rejected either way.
		/// </summary>
		public bool LookupDBNull { get; set; }
		public bool SetErrorIfMismatch { get; set; }
		public IErrorProvider ErrorProvider { get; set; }

		/// <summary>
		/// Reports only the first missing piece, checking table, key column and value column in
		/// that order.
		/// </summary>
		public bool Validate() {
			if (ForeignTable == null) {
				ErrorProvider.SetError(CalculatedData_Resources.fnLookup, CalculatedData_Resources.ErrReferencetableNotFound);
				return false;
			}
			if (ForeignKeyColumn == null) {
				ErrorProvider.SetError(CalculatedData_Resources.fnLookup, CalculatedData_Resources.ErrReferenceKeyColumnNotFound);
				return false;
			}
			if (ForeignValueColumn == null) {
				ErrorProvider.SetError(CalculatedData_Resources.fnLookup, CalculatedData_Resources.ErrReferenceValueColumnNotFound);
				return false;
			}
			return true;
		}

		public object GetValue(object row) {
			PropertyDescriptor localKeyColumnDesc = LocalKeyColumn.PropertyDescriptor;
			object localKeyColumnValue = localKeyColumnDesc.GetValue(row);
			return GetValueForKey(localKeyColumnValue, LocalKeyColumn.Caption);
		}

		/// <summary>
		/// The lookup for a key value already read (keyCaption names the key in error messages);
		/// used by GetValue and by the Lookup functions of the filter row, which get the key as
		/// argument.
		/// </summary>
		public object GetValueForKey(object localKeyColumnValue, string keyCaption) {
			IDataSource foreignTable = ForeignTable.ToDataSource();
			PropertyDescriptor foreignKeyColumnDesc = ForeignKeyColumn.PropertyDescriptor;
			PropertyDescriptor foreignValueColumnDesc = ForeignValueColumn.PropertyDescriptor;
			if ((localKeyColumnValue == null) || (localKeyColumnValue == DBNull.Value)) {
				if ((localKeyColumnValue == null) || (!LookupDBNull)) {
					ErrorProvider.SetError(CalculatedData_Resources.fnLookup, String.Format(BriveVik.Data.Common.Properties.Resources.SchluesselInSpalte0IstUngueltig, keyCaption));
					return DBNull.Value;
				}
			}
			// The key takes the foreign key column's type, so an int 7 is searched as "7" in a
			// string key column; a DBNull key is passed on unconverted.
			try {
				if ((localKeyColumnValue != null) && (localKeyColumnValue != DBNull.Value)) {
					localKeyColumnValue = Convert.ChangeType(localKeyColumnValue, foreignKeyColumnDesc.PropertyType);
				}
			}
			catch {
				ErrorProvider.SetError(CalculatedData_Resources.fnLookup, String.Format(BriveVik.Data.Common.Properties.Resources.ErrConvTargetType, localKeyColumnValue));
				return DBNull.Value;
			}

			// A null array means FetchValues has already reported the error.
			object[] values = FetchValues(foreignTable, foreignKeyColumnDesc, foreignValueColumnDesc, localKeyColumnValue);
			if (values == null) {
				return DBNull.Value;
			}


			IAggregationMode aggregationMode = AggregationModeProvider.GetAggregationModeObject(AggregationMode);
			if (aggregationMode == null) {
				ErrorProvider.SetError(CalculatedData_Resources.fnLookup, BriveVik.Data.Common.Properties.Resources.DerWertKonnteNichtBerechnetWerden);
				return DBNull.Value;
			}
			// With SetErrorIfMismatch off, a missing key arrives here as an empty array, and the
			// result is whatever the mode computes for no values.
			object aggregatedResult = aggregationMode.Calc(values);
			return aggregatedResult;
		}

		protected object[] FetchValues(IBindingList foreignDataSource, PropertyDescriptor foreignKeyColumn, PropertyDescriptor foreignValueColumn, object localKey) {
			int[] indizies = GetIndiziesForKey(foreignDataSource, foreignKeyColumn, localKey);
			// A negative first index is how the plain Find branch signals that no row matched.
			if (indizies == null || indizies.Length == 0 || indizies[0] < 0) {
				if (SetErrorIfMismatch) {
					ErrorProvider.SetError(CalculatedData_Resources.fnLookup, String.Format(BriveVik.Data.Common.Properties.Resources.Schluessel0WurdeNichtGefunden, localKey));
					return null;
				} else {
					return new object[0];
				}
			}
			object[] result = new object[indizies.Length];
			for (int i = 0; i < indizies.Length; i++) {
				object row = foreignDataSource[indizies[i]];

				if (row == null) {
					ErrorProvider.SetError(CalculatedData_Resources.fnLookup, BriveVik.Data.Common.Properties.Resources.DerWertKonnteNichtBerechnetWerden);
					return null;
				}
				object value = foreignValueColumn.GetValue(row);
				if (value == null) { value = DBNull.Value; }

				// A skipped row keeps its slot as DBNull, so the array length still equals the
				// number of matching rows.
				if (SkipForeignRow(foreignDataSource, row)) {
					value = DBNull.Value;
				}
				result[i] = value;
			}
			return result;
		}

		/// <summary>
		/// DataSourceBase sources search through FindAny, which groups the matching rows, and
		/// honour MatchType. Other binding lists use Find, which yields at most one index and
		/// ignores MatchType.
		/// </summary>
		protected int[] GetIndiziesForKey(IBindingList foreignDataSource, PropertyDescriptor foreignKeyColumn, object localKey) {
			int[] indizies = null;
			if (foreignDataSource is BriveVik.Data.Common.DataSourceBase) {

				GroupingElement ge = null;
				ReferenceMatchType mt = this.MatchType;
				switch (mt) {
					// NearestMatch searches with an LTKeyComparerIndex instead of the default
					// exact search.
					case ReferenceMatchType.NearestMatch:
						ge = ((DataSourceBase)foreignDataSource).FindAny(foreignKeyColumn, typeof(LTKeyComparerIndex), localKey);
						break;
					default:
						ge = ((DataSourceBase)foreignDataSource).FindAny(foreignKeyColumn, localKey);
						break;
				}
				if (ge != null && ge.Values != null) {
					// For First only one matching index is kept, so FetchValues reads a single
					// row.
					if (AggregationMode == AggregationMode.First) {
						indizies = ge.Values.Take(1).ToArray();
					} else {
						indizies = ge.Values.ToArray();
					}
				}
			} else {
				indizies = new int[] { foreignDataSource.Find(foreignKeyColumn, localKey) };
			}
			return indizies;

		}

		/// <summary>
		/// Hook for derived workers: returning true blanks that row's value while keeping its place
		/// in the result.
		/// </summary>
		protected virtual bool SkipForeignRow(IBindingList foreignDataSource, object foreignRow) {
			return false;
		}
	}
}
