using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Common.Conversion;
using BriveVik.Common.Comparison;
using BriveVik.Data;
using static BriveVik.Maps.Aggregation.Physical.AggregationStructure;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.DataManager;

namespace BriveVik.Easymap.Aggregation.Factories.Internal
{
	/// <summary>
	/// Enthält Methoden für die Factories, die auf Aggregation Tabellen arbeiten.
	/// Diese Methoden kümmern sich nicht um die Datenkonsistenz der verwaltenden Klasse.
	/// </summary>
	public static class DataTableHelpers
	{
		/// <summary>
		/// Konvertiert alle Daten in der DataSource in StringDaten und ändert den Datentyp
		/// aller Spalten im Schema auf typeForAllColumns. Hierdurch können die Unsägliches 
		/// bei der Umwandlung von Zahlen- oder anderen typisierten Daten entstehen.
		/// </summary>
		public static void ChangeDataTypes(ProviderBasedDataSource pbds, Type typeForAllColumns)
		{
			DataTable dataTable = pbds.InnerDataSource as DataTable;

			if (dataTable == null)
			{
				return;
			}

			#region Prüfen, ob alle Spalten dasselbe, durch uns gewünschte Datentyp haben

			bool sameDataTypesExist = true;
							
			foreach (Column column in pbds.Columns)
			{
				// The &= keeps the flag false once any column differs, so every column is checked;
				// with no columns the method returns at once.
				sameDataTypesExist &= column.DataType == typeForAllColumns;
			}

			if (sameDataTypesExist)
			{
				return;
			}

			#endregion

			foreach (Column column in pbds.Columns)
			{
				// All columns become string regardless of typeForAllColumns.
				column.DataType = typeof(string);
			}
			
			//See Also: BriveVik.Easymap.App.DataManager.DataManagerImpl.RenameColumnWithSchemaChange(Column column)
			IDataProvider tempDataProvider = pbds.DataProvider;

			//Temporär auf null setzen, so dass die Art der Datenquelle geändert werden kann
			pbds.DataProvider = null;

			//Temp setzen, so dass wir die existierenden Daten nicht verlieren
			try
			{
				DataTable tempDataTable = DataSourceHelper.CreateSchemaTableFromDataSource(pbds);
				pbds.Adapter.FillTable(tempDataTable, dataTable, dataTable.CreateDataReader());
			}
			finally
			{
				pbds.DataProvider = tempDataProvider;
			}
		}

		/// <summary>
		/// Konvertiert alle Daten in der DataSource in StringDaten und ändert den Datentyp
		/// aller Spalten im Schema auf typeForAllColumns. Hierdurch können die Unsägliches 
		/// bei der Umwandlung von Zahlen- oder anderen typisierten Daten entstehen.
		/// </summary>
		public static void ChangeDataTypes2(DataSource ds, Type typeForAllColumns)
		{
			DataTable dataTable = ds.InnerDataSource as DataTable;

			if (dataTable == null)
			{
				return;
			}

			#region Prüfen, ob alle Spalten dasselbe, durch uns gewünschte Datentyp haben

			bool sameDataTypesExist = true;

			foreach (Column column in ds.Columns)
			{
				sameDataTypesExist &= column.DataType == typeForAllColumns;
			}

			if (sameDataTypesExist)
			{
				return;
			}

			#endregion

			foreach (Column column in ds.Columns)
			{
				// MERK: Berechnete Spalten dürfen nicht umgewandelt werden, da sie dann behandelt werden als wären sie nicht berechnet.
				if (!(column is BriveVik.Data.Common.Columns.CalculatedColumn))
					column.DataType = typeof(string);
			}

			foreach (DataSourceRowBase row in ds.Rows)
			{
				foreach (Column c in ds.Columns)
				{
					// MERK: Berechnete Spalten müssen ausgenommen werden, da hier sonst sowohl die einfachen wie auch die berechneten Daten verloren gehen.
					if (!(c is BriveVik.Data.Common.Columns.CalculatedColumn))
					{ 
						object val = c.PropertyDescriptor.GetValue(row);

						//Vorsicht: Konvertierung von DBNull nach string ist illegal; Ausserdem ist DBNull IConvertible.
						if (!(val is DBNull))
						{
							if (val is IConvertible)
							{
								val = Convert.ChangeType(val, typeof(string));
							}
							else if (c.TypeConverter != null && c.TypeConverter.CanConvertTo(typeof(string)))
							{
								val = c.TypeConverter.ConvertToString(val);
							}
							else
							{
								val = val.ToString();
							}
						}

						// Non-calculated values are written back even if unchanged, including
						// DBNull.
						c.PropertyDescriptor.SetValue(row, val);
					}
				}
			}
		}

		static object FixDMWeightValue(object obj)
		{
			if (!(obj is string))
			{
				return obj;
			}
			string temp = obj as string;
			// A trailing percent sign is stripped and the rest parsed culture-invariantly, so
			// "12.5%" becomes 12.5f, not 0.125; a non-numeric remainder makes XmlConvert throw.
			if (temp.EndsWith("%"))
			{
				temp = temp.Replace("%", string.Empty);

				float r = XmlConvert.ToSingle(temp);
				return r;
			}

			return obj;
		}

		/// <summary>
		/// Kopiert die Metadaten – also die mit Column.IsMetadata = true – der Quelle src und trägt sie 
		/// in entsprechend gematchte Spalten des Ziels dst ein. Da dieser Weg nur bei Aggregattabellen 
		/// benötigt wird, wo jeder Datensatz von src einen Eintrag in dst repräsentiert wird derzeit nicht
		/// nach zusätzlich benötigten Datensätzen in dst gefragt. Die Spaltenbeziehungen sind in columnsToCopy
		/// hinterlegt. Das Ziel muss bereits entsprechende Spalten enthalten.
		/// </summary>
		public static void CopyMetaData(IDataSource dst, IDataSource src, IEnumerable<CopyColumnPair> columnsToCopy)
		{
			// One set of already written values per unique destination column, compared with
			// LTGeneralKeyComparer rather than default equality.
			Dictionary<CopyColumnPair, HashSet<object>> forIsUnique = new Dictionary<CopyColumnPair, HashSet<object>>();

			foreach (CopyColumnPair ccp in columnsToCopy)
			{
				if (ccp.DstColumnIsUnique)
				{
					forIsUnique[ccp] = new HashSet<object>(LTGeneralKeyComparer.Instance);
				}
			}

			EMDataSource idsdstDstEm = dst as EMDataSource;

			if (idsdstDstEm != null)
			{
				// Undo generation is suspended so the bulk insert is not recorded step by step; it
				// is resumed only if the loop finishes, since there is no finally.
				idsdstDstEm.SuspendGenerateUndo();
			}

			int c = 0;

			foreach (object rSrc in src)
			{
				c++;

				DataSourceRowBase row = dst.AddNew() as DataSourceRowBase;

				if (row != null)
				{
					bool abort = false;
					List<KeyValuePair<CopyColumnPair, object>> pendingUnique = new List<KeyValuePair<CopyColumnPair, object>>();
					//dst.ColumnsPropertyDescriptorList == spalten der Aggregationstabelle
					//src.ColumnsPropertyDescriptorList == Qullenmetadaten

					foreach (CopyColumnPair ccp in columnsToCopy)
					{
						try
						{

							object val = src.Columns[ccp.SrcColumn].PropertyDescriptor.GetValue(rSrc);

                            if (ccp.ValueConversion != null)
                            {
                                val = ccp.ValueConversion(val);
                            }

							// Empty strings become DBNull before conversion, so the later
							// assertion and the null check see one representation of "no value".
							if (object.Equals(val, String.Empty))
							{
								val = DBNull.Value;
							}

							// The weight column is matched by its literal source name; a renamed
							// source column skips the percent handling.
							if (ccp.SrcColumn == "Gewicht")
							{
								val = FixDMWeightValue(val);
							}

							object dstNewval = LTConvert.ChangeTypeOrReturnNull(val, dst.Columns[ccp.DstColumn].DataType, src.Columns[ccp.SrcColumn].TypeConverter, true);

							if (dstNewval == null)
							{
								dstNewval = DBNull.Value;
							}

							TraceHelper.Assert(!String.Empty.Equals(dstNewval));

							// A duplicate or forbidden null aborts the whole row, not just the
							// cell; columns after the failing one are not copied.
							if (ccp.DstColumnIsUnique && forIsUnique[ccp].Contains(dstNewval))
							{
								abort = true;
								break;
							}
							if (!ccp.DstColumnAllowNull && dstNewval.IsNullOrDBNullOrEmptyString())
							{
								abort = true;
								break;
							}
							// The value is noted here and recorded only once the whole row is
							// accepted, so a rejected row leaves no trace in the uniqueness set.
							if (ccp.DstColumnIsUnique)
							{
								pendingUnique.Add(new KeyValuePair<CopyColumnPair, object>(ccp, dstNewval));
							}

							dst.Columns[ccp.DstColumn].PropertyDescriptor.SetValue(row, dstNewval);
						}
						catch (Exception)
						{
							//Da die Spalten des Beschreibungsdatensatzes für alle Aggregattabellen gleich sind sind hier
							//eher nicht zu erwartende Probleme mit derartigen Wurstigkeiten.
						}
					}

					for (int i = 0; i < dst.Columns.Count; i++)
					{
						TraceHelper.Assert(!String.Empty.Equals(dst.Columns[i].PropertyDescriptor.GetValue(row)));
					}

					ICancelAddNew cna = dst as ICancelAddNew;

					// Aborted rows are cancelled by index; this path assumes dst implements
					// ICancelAddNew.
					if (abort)
					{
						cna.CancelNew(row.RowIndex);
					}
					else
					{
						if (cna != null)
						{
							try
							{
								cna.EndNew(row.RowIndex);
							}
							catch (Exception)
							{
								cna.CancelNew(row.RowIndex);
								abort = true;
							}
						}
					}

					if (!abort)
					{
						foreach (KeyValuePair<CopyColumnPair, object> p in pendingUnique)
						{
							forIsUnique[p.Key].Add(p.Value);
						}
					}
                }
			}

			if (idsdstDstEm != null)
			{
				idsdstDstEm.ResumeGenerateUndo();
			}
		}

		/// <summary>
		/// Kopiert die Spalten columnsToCopy von der Quelle src in das Ziel dst.
		/// Source- und Destinationspalten müssen durch matchColumns übereinstimmen.
		/// </summary>
		public static void CopyMatchMetaData(
			DataSource dst, DataSource src, 
			IEnumerable<CopyColumnPair> columnsToCopy, 
			CopyColumnPair matchColumns)
		{
			foreach (DataSourceRowBase rSrc in src.Rows)
			{
				object matchID = rSrc[matchColumns.SrcColumn];

				//Keine DBNull-IDs - Punkte ohne IDs können niemals in der Liste gefunden werden.
				if (!(matchID is DBNull))
				{
					// Every destination row with an equal key gets the values, so one source row
					// may update several rows.
					GroupingElement ge = dst.FindAny(matchColumns.DstColumn, typeof(LTKeyComparerIndex), matchID);

					if (ge != null)
					{
						foreach (int idRow in ge.Values)
						{
							object row = dst.Rows[idRow];
							//dst.ColumnsPropertyDescriptorList == spalten der Aggregationstabelle
							//src.ColumnsPropertyDescriptorList == Qullenmetadaten

							foreach (CopyColumnPair ccp in columnsToCopy)
							{
								try
								{
									object val = rSrc[ccp.SrcColumn];

									if (object.Equals(val, String.Empty))
									{
										val = DBNull.Value;
									}

									// Conversion here uses Convert.ChangeType without the column's
									// TypeConverter, unlike CopyMetaData.
									object newVal = val is DBNull ? val : Convert.ChangeType(val, dst.Columns[ccp.DstColumn].DataType);

									dst[ccp.DstColumn, row] = newVal;
								}
								catch (Exception)
								{
									throw;

								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Ändert es den Datentyp der Spalte. Da LT.NET dies nicht unterstützt wird die Spalte hierzu komplett
		/// neu erzeugt. Außerdem werden die derzeitigen Einstellungen der Spalte übertragen, soweit sinnvoll.
		/// </summary>
		public static void BerechneteSpalteUmwandeln(Column cc)
		{
			DataSource ds = cc.DataSource as DataSource;
			DataTable dataTable = ds.InnerDataSource as DataTable;

			if (dataTable == null)
			{
				throw new NotSupportedException();
			}

			if (cc.IsInfrastructureColumn || cc.Deleted)
			{
				return;
			}

			#region Spaltendaten sichern

			// All values are saved first because removing the column drops its data.
			object[] data = new object[ds.Count];
			ColumnPropertyDescriptor ccpd = cc.PropertyDescriptor;

			for (int i = 0; i < ds.Count; i++)
			{
				data[i] = ccpd.GetValue(ds.Rows[i]);
			}

			#endregion

			#region Alte Spalte entfernen, neue hinzufügen

			string name = cc.Name;

			//Sicherstellen dass die Name-Validierung keine Exception wirft, da die alte Spalte
			//dann erst später aus der Collection entfernt wird.
			cc.Name = Guid.NewGuid().ToString();

			DataColumn newColumn = dataTable.Columns.Add(name, cc.DataType);
			newColumn.Caption = cc.Caption;

			ds.Columns.Remove(cc);

			// The wrapper column is looked up after removal; the data table addition must have
			// produced it.
			Column ccNew = ds.Columns[name];

			if (ccNew == null)
			{
				throw new Exception("Erzeugen der Spalte fehlgeschlagen");
			}

			ccNew.Caption = newColumn.Caption;

			#endregion

			#region Daten zurückspielen
			ColumnPropertyDescriptor ccpdNew = ccNew.PropertyDescriptor;

			for (int i = 0; i < ds.Count; i++)
			{
				ccpdNew.SetValue(ds.Rows[i], data[i]);
			}
			#endregion
		}

		private static bool CloneDataSkipColumn(Column c)
		{
			return (c.IsInfrastructureColumn || c.Deleted || c.Hidden);
		}

		/// <summary>
		/// Erzeugt ein neues Datenquellenobjekt mit dem Datentyp tDst. Die Quelldaten src werden hierbei mindestens als
		/// string replikliert. tDst muss EMDataSource implementieren. Dieser Code kümmert sich aber nicht um 
		/// Metadaten, wie Namen der Datei, Namen der Computerquelle etc.
		/// </summary>
		public static DataSource CloneData(DataSource srcDataSource, Type tDst, bool convertEmptyStringToDBNull = true)
		{
			DataTable dataTableDst = new DataTable();

			#region Datenstruktur übertragen

			// Skipped columns (infrastructure, deleted, hidden) must be filtered identically in
			// all three loops so buffer positions match destination columns.
			foreach (Column c in srcDataSource.Columns)
			{
				if (CloneDataSkipColumn(c))
				{
					continue;
				}

				Type t = c.DataType;

				// Reference types other than string are stored as strings; a column of type Uri,
				// for example, holds its converted text.
				if (IsInvalidColumnType(t))
				{
					t = typeof(string);
				}

				dataTableDst.Columns.Add(new DataColumn(c.Name, t));
			}

			#endregion Datenstruktur übertragen

			#region Daten übertragen

			// One buffer is reused for all rows; Rows.Add copies the values, so overwriting it
			// next iteration is harmless.
			object[] buffer = new object[dataTableDst.Columns.Count];

			foreach (DataSourceRowBase rowSrc in srcDataSource.Rows)
			{
				int arrayIndex = 0;

				foreach (Column cSrc in srcDataSource.Columns)
				{
					if (CloneDataSkipColumn(cSrc))
					{
						continue;
					}

					ColumnPropertyDescriptor ccpdSrc = cSrc.PropertyDescriptor;

					object val = ccpdSrc.GetValue(rowSrc);

					if (convertEmptyStringToDBNull && object.Equals(val, String.Empty))
					{
						val = DBNull.Value;
					}

					if (IsInvalidColumnType(cSrc.DataType) && !(val is DBNull))
					{
						val = ConvertToString(val, srcDataSource.Columns[cSrc.Name]?.TypeConverter);
					}

					buffer[arrayIndex++] = val;
				}

				dataTableDst.Rows.Add(buffer);
			}

			#endregion  Daten übertragen

			#region Metadaten übertragen

			EMDataSource eme = Activator.CreateInstance(tDst) as EMDataSource;

			if (eme == null)
			{
				throw new ArgumentException("tDst muss EMDataSource sein.");
			}

			// Throws if a column of a disallowed type slipped through, before the table is
			// attached.
			CheckDataTableColumns(dataTableDst);

			eme.SetInnerDataSource(dataTableDst);
			eme.PersistData = true;
			eme.AutoGenerateColumns();

			foreach (Column c in srcDataSource.Columns)
			{
				if (CloneDataSkipColumn(c))
				{
					continue;
				}

				Column cDst = eme.Columns[c.Name];

				if (cDst == null)
				{
					TraceHelper.Assert(false);
					continue;
				}

				// Editor settings are taken over but every cloned column is made writable.
				cDst.ReadOnly = false;
				cDst.Caption = c.Caption;
				cDst.TypeConverter = c.TypeConverter;
				cDst.TypeEditor = c.TypeEditor;
			}

			#endregion

			eme.AssertAddNewIndexIsNeg();

			return eme;
		}

        public static void CheckDataTableColumns(DataTable dt)
        {
            foreach (DataColumn dtc in dt.Columns)
            {
                Type t = dtc.DataType;
                if (IsInvalidColumnType(t))
                {
                    throw new Exception("765987063: Eine interne Aggregattabelle enthält eine Spalte mit dem unzulässigen Datentyp " + t);
                }
            }
        }

        public static bool IsInvalidColumnType(Type t)
        {
            // Value types and string are allowed; every other reference type counts as invalid.
            return !(t.IsValueType || t == typeof(string));
        }

        public static string ConvertToString(object obj, TypeConverter cnv)
        {
            if (obj == null)
            {
                return null;
            }

            // Without a given converter the type's default converter is used; ToString is the last
            // resort.
            if (cnv == null)
            {
                cnv = TypeDescriptor.GetConverter(obj.GetType());
            }

            if (cnv != null && cnv.CanConvertTo(typeof(string)))
            {
                return cnv.ConvertToString(obj);
            }

            return obj.ToString();
        }
	}
}
