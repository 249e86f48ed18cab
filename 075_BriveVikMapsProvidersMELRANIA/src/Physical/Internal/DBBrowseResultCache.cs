/*
 * Caches browse results per file in two tables on the database connection that the browse context
 * supplies. One table holds a metadata row keyed by a CRC32 checksum of the path. The other holds
 * any number of rows under that key, each with one result serialized to XML. Every public call
 * first checks that a connection exists and that the tables have been created, which happens once
 * per instance. A lookup returns results only while the stored write time and size still match the
 * file on disk. Storing writes the metadata row, deletes the old result rows and inserts the new
 * ones. Each SQL command is built on first use, kept in a field, given new parameter values on
 * every call and released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Data.Common;

using BriveVik.Data.Common.Helper;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Internal
{
	public class DBBrowseResultCache : IBrowseResultCache, IDisposable
	{
		/// <summary>
		/// Set from the constructor's context; it supplies the connection, read through
		/// BrowseResultStore on every call.
		/// </summary>
		IBrowseContextResultStore _Context;

		public Guid InstanceGuid { get; private set; } = Guid.NewGuid();

		public const string MelraniaInfosTableName = "melrania_infos_v3";
		public const string BrowseResultsTableName = "melrania_browse_results_v3";

		public const string MelraniaInfos_IdColumnName = "id";
		public const string MelraniaInfos_ChangeTimeName = "changeTime";
		public const string MelraniaInfos_FileSizeName = "fileSize";
		public const string MelraniaInfos_FilePathName = "filePath";
		public const string BrowseResults_MelraniaInfosColumnName = "melraniaInfo";
		public const string BrowseResults_ContentColumnName = "content";

		Common.IO.CRC32 _CRC = new Common.IO.CRC32();

		private CommandBuilder CommandBuilder { get; set; } = new SqLiteCommandBuilder();


		/// <summary>
		/// The cast throws when the context lacks the result-store interface; a null context passes
		/// the cast and is rejected later by EnsureOpen.
		/// </summary>
		public DBBrowseResultCache(IBrowseContext context)
		{
			_Context = (IBrowseContextResultStore)context;
		}

		/// <summary>
		/// Releases each cached command and nulls its field, so a later call builds fresh commands
		/// instead of reusing disposed ones.
		/// </summary>
		public void Dispose()
		{
			if (m_cmdSelectMelraniaInfo != null)
				m_cmdSelectMelraniaInfo.Dispose();
			m_cmdSelectMelraniaInfo = null;

			if (m_cmdSelectBrowseResults != null)
				m_cmdSelectBrowseResults.Dispose();
			m_cmdSelectBrowseResults = null;

			if (m_cmdInsertMelraniaInfo != null)
				m_cmdInsertMelraniaInfo.Dispose();
			m_cmdInsertMelraniaInfo = null;

			if (m_cmdRemoveBrowseResults != null)
				m_cmdRemoveBrowseResults.Dispose();
			m_cmdRemoveBrowseResults = null;

			if (m_cmdInsertBrowseResult != null)
				m_cmdInsertBrowseResult.Dispose();
			m_cmdInsertBrowseResult = null;

			if (m_cmdUpdateMelraniaInfo != null)
				m_cmdUpdateMelraniaInfo.Dispose();
			m_cmdUpdateMelraniaInfo = null;
		}

		/// <summary>
		/// The key is the CRC32 of the whole path string as uppercase hex without leading zeros,
		/// e.g. a checksum of 0x00ABCDEF gives "ABCDEF"; two spellings of the same file's path give
		/// two different keys.
		/// </summary>
		private string ConvertPath(string s)
		{
			return _CRC.ComputeChecksum(s).ToString("X");
		}

		/// <summary>
		/// Precondition for every query: the context must expose a connection, otherwise this
		/// throws before any command is built.
		/// </summary>
		private void EnsureOpen()
		{
			if (_Context?.BrowseResultStore == null)
				throw new InvalidOperationException("75865993: Keine DB-Connection gesetzt.");

			this.EnsureTable();
		}


		/// <summary>
		/// Set before the statements run, so the create statements are sent at most once per
		/// instance.
		/// </summary>
		bool m_bCheckedTables;
		private void EnsureTable()
		{
			if (m_bCheckedTables)
				return;
			m_bCheckedTables = true;

			// Metadata table: one row per key, holding the write time as a file-time tick count,
			// the size in bytes and the full path.
			using (var cmd = _Context.BrowseResultStore.CreateCommand())
			{
				cmd.CommandText = CommandBuilder.GetCreateTableStatement(MelraniaInfosTableName, true, new ColumnDefinition[] {
					new ColumnDefinition(MelraniaInfos_IdColumnName, DbType.String, false, true),
					new ColumnDefinition(MelraniaInfos_ChangeTimeName, DbType.UInt64, false, false),
					new ColumnDefinition(MelraniaInfos_FileSizeName, DbType.UInt64, false, false),
					new ColumnDefinition(MelraniaInfos_FilePathName, DbType.String, true, false),
				});
				cmd.ExecuteNonQuery();
			}

			using (var cmd = _Context.BrowseResultStore.CreateCommand())
			{
				cmd.CommandText = CommandBuilder.GetCreateTableStatement(BrowseResultsTableName, true, new ColumnDefinition[] {
					new ColumnDefinition(BrowseResults_MelraniaInfosColumnName, DbType.String, false, false),
					new ColumnDefinition(BrowseResults_ContentColumnName, DbType.String, false, false),
				});
				cmd.ExecuteNonQuery();
			}

			// Index on the key column of the results table, which both the select and the delete
			// of result rows filter on.
			using (var cmd = _Context.BrowseResultStore.CreateCommand())
			{
				cmd.CommandText = CommandBuilder.GetCreateIndexStatement(BrowseResultsTableName, true, BrowseResults_MelraniaInfosColumnName);
				cmd.ExecuteNonQuery();
			}
		}


		public IEnumerable<Providers.Browsing.BrowseResult> GetBrowseResults(string path)
		{
			return InternalGetBrowseResults(path);
		}

		/// <summary>
		/// Returns null, not an empty list, when no metadata row exists or the file has changed, so
		/// a miss can be told apart from a file stored with no results.
		/// </summary>
		IEnumerable<Providers.Browsing.BrowseResult> InternalGetBrowseResults(string path)
		{
			var fi = new FileInfo(path);
			if (fi == null)
				return null;

			EnsureOpen();
			var shortPath = ConvertPath(path);

			var cmdInfo = GetCommandSelectMelraniaInfo(shortPath);
			var reader = cmdInfo.ExecuteReader(CommandBehavior.SingleRow);

			// Stays false when no row exists; otherwise both checks must hold. Example: stored
			// size 2048 matches only if the file is still 2048 bytes long and its UTC write time
			// gives the same file-time value.
			var bWasOk = false;
			while (reader.Read())
			{
				bWasOk = true;
				// Ordinals follow the select's column list: 0 id, 1 changeTime, 2 fileSize. The
				// write time is compared in the same ToFileTime form that the store path writes.
				var changeTime = Convert.ToUInt64(reader.GetValue(1));
				bWasOk &= (long)changeTime == fi.LastWriteTimeUtc.ToFileTime();

				var fileSize = Convert.ToInt64(reader.GetValue(2));
				bWasOk &= fileSize == fi.Length;
			}
			reader.Close();

			if (!bWasOk)
				return null;


			var cmdBR = GetCommandSelectBrowseResults(shortPath);

			List<Providers.Browsing.BrowseResult> retlist = new List<Providers.Browsing.BrowseResult>();

			// Each row's content column holds one XML string; a row that does not deserialize to a
			// BrowseResult adds null to the list.
			reader = cmdBR.ExecuteReader(CommandBehavior.SequentialAccess);
			while (reader.Read())
			{
				var xml = reader.GetValue(0) as string;
				var br = StringToBrowseResult(xml);
				retlist.Add(br);
			}
			reader.Close();

			return retlist;
		}


		public void StoreBrowseResults(string path, IEnumerable<Providers.Browsing.BrowseResult> results)
		{
			this.InternalStoreBrowseResults(path, results);
		}

		/// <summary>
		/// True when a metadata row exists for the key; used to choose between update and insert.
		/// </summary>
		bool Contains(string shortPath)
		{
			var cmdInfo = GetCommandSelectMelraniaInfo(shortPath);
			var reader = cmdInfo.ExecuteReader(CommandBehavior.SingleRow);

			var bContains = false;
			if (reader.Read())
			{
				bContains = true;
			}
			reader.Close();

			return bContains;
		}


		/// <summary>
		/// Order matters: the metadata row is written first, then all result rows for the key are
		/// deleted, then one row per result is inserted, so old results never remain next to new
		/// ones. An empty sequence leaves the file recorded with no results, and a later lookup
		/// returns that as an empty list.
		/// </summary>
		void InternalStoreBrowseResults(string path, IEnumerable<Providers.Browsing.BrowseResult> results)
		{
			var fi = new FileInfo(path);
			if (fi == null)
				return;
			EnsureOpen();
			var shortPath = this.ConvertPath(path);
			var bContains = this.Contains(shortPath);

			// Update when the key is known, insert otherwise; each variant keeps its own cached
			// command.
			var cmdInfo = bContains ? GetCommandUpadateMelraniaInfo(shortPath, path, fi) : GetCommandInsertMelraniaInfo(shortPath, path, fi);
			cmdInfo.ExecuteNonQuery();

			var cmdRemove = GetCommandRemoveBrowseResults(shortPath);
			cmdRemove.ExecuteNonQuery();

			foreach (var br in results)
			{
				var cmdInsert = GetCommandInsertBrowseResult(shortPath, br);
				cmdInsert.ExecuteNonQuery();
			}
		}




		IDbCommand m_cmdSelectMelraniaInfo;
		IDbCommand m_cmdSelectBrowseResults;
		/// <summary>
		/// The parameter name is derived from the column name on each call, so it matches the one
		/// bound when the command was first built.
		/// </summary>
		private IDbCommand GetCommandSelectMelraniaInfo(string shortPath)
		{
			string strIPathParamName = this.CommandBuilder.GetCommandParameterName(MelraniaInfos_IdColumnName);
			if (m_cmdSelectMelraniaInfo == null)
			{
				m_cmdSelectMelraniaInfo = this._Context.BrowseResultStore.CreateCommand();
				m_cmdSelectMelraniaInfo.CommandText = this.CommandBuilder.GetSelectStatement(
					MelraniaInfosTableName,
					new string[] { MelraniaInfos_IdColumnName, MelraniaInfos_ChangeTimeName, MelraniaInfos_FileSizeName },
					new WhereClause(MelraniaInfos_IdColumnName, strIPathParamName)
				);
				m_cmdSelectMelraniaInfo.AddParam(strIPathParamName, DbType.String);
			}


			m_cmdSelectMelraniaInfo.SetParamValue(strIPathParamName, shortPath);
			return m_cmdSelectMelraniaInfo;
		}


		IDbCommand GetCommandSelectBrowseResults(string shortPath)
		{
			string strPathParamName = this.CommandBuilder.GetCommandParameterName(BrowseResults_MelraniaInfosColumnName);
			if (this.m_cmdSelectBrowseResults == null)
			{
				this.m_cmdSelectBrowseResults = this._Context.BrowseResultStore.CreateCommand();
				this.m_cmdSelectBrowseResults.CommandText = this.CommandBuilder.GetSelectStatement(
					BrowseResultsTableName,
					new string[] { BrowseResults_ContentColumnName },
					new WhereClause(BrowseResults_MelraniaInfosColumnName, strPathParamName)
				);
				this.m_cmdSelectBrowseResults.AddParam(strPathParamName, DbType.String);
			}

			this.m_cmdSelectBrowseResults.SetParamValue(strPathParamName, shortPath);
			return this.m_cmdSelectBrowseResults;
		}



		/// <summary>
		/// Builder shared by both metadata commands: it creates insert or update text only when
		/// command is null, then always sets all four values. The update uses the id only in its
		/// where clause, while the insert writes it as a column. The caller keeps the returned
		/// command so the next call reuses it.
		/// </summary>
		private IDbCommand GetCommandUpdateOrInsertMelraniaInfo(IDbCommand command, bool bInsert, string shortPath, string path, FileInfo fi)
		{
			string strIdParamName = this.CommandBuilder.GetCommandParameterName(MelraniaInfos_IdColumnName);
			string strLwtParamName = this.CommandBuilder.GetCommandParameterName(MelraniaInfos_ChangeTimeName);
			string strFileSizeParamName = this.CommandBuilder.GetCommandParameterName(MelraniaInfos_FileSizeName);
			string strPathParamName = this.CommandBuilder.GetCommandParameterName(MelraniaInfos_FilePathName);

			if (command == null)
			{
				command = this._Context.BrowseResultStore.CreateCommand();
				if (bInsert)
				{
					command.CommandText = this.CommandBuilder.GetInsertIntoStatement(
						DBBrowseResultCache.MelraniaInfosTableName,
						new ColumnValuePair[]
						{
							new ColumnValuePair(DBBrowseResultCache.MelraniaInfos_IdColumnName, strIdParamName),
							new ColumnValuePair(DBBrowseResultCache.MelraniaInfos_ChangeTimeName, strLwtParamName),
							new ColumnValuePair(DBBrowseResultCache.MelraniaInfos_FileSizeName, strFileSizeParamName),
							new ColumnValuePair(DBBrowseResultCache.MelraniaInfos_FilePathName, strPathParamName)
						}
					);
				}
				else
				{
					command.CommandText = this.CommandBuilder.GetUpdateStatement(
						MelraniaInfosTableName,
						new ColumnValuePair[]
						{
							new ColumnValuePair(DBBrowseResultCache.MelraniaInfos_ChangeTimeName, strLwtParamName),
							new ColumnValuePair(DBBrowseResultCache.MelraniaInfos_FileSizeName, strFileSizeParamName),
							new ColumnValuePair(DBBrowseResultCache.MelraniaInfos_FilePathName, strPathParamName)
						},
						new WhereClause(DBBrowseResultCache.MelraniaInfos_IdColumnName, strIdParamName)
					);
				}


				command.AddParam(strIdParamName, DbType.String);
				command.AddParam(strLwtParamName, DbType.UInt64);
				command.AddParam(strFileSizeParamName, DbType.UInt64);
				command.AddParam(strPathParamName, DbType.String);
			}

			command.SetParamValue(strIdParamName, shortPath);
			// Stored as a Windows file-time tick count, the same form the lookup compares against.
			command.SetParamValue(strLwtParamName, fi.LastWriteTimeUtc.ToFileTime());
			command.SetParamValue(strFileSizeParamName, fi.Length);
			command.SetParamValue(strPathParamName, path);
			return command;
		}

		IDbCommand m_cmdInsertMelraniaInfo;
		private IDbCommand GetCommandInsertMelraniaInfo(string shortPath, string path, FileInfo fi)
		{
			m_cmdInsertMelraniaInfo = GetCommandUpdateOrInsertMelraniaInfo(m_cmdInsertMelraniaInfo, true, shortPath, path, fi);
			return m_cmdInsertMelraniaInfo;
		}

		IDbCommand m_cmdUpdateMelraniaInfo;
		private IDbCommand GetCommandUpadateMelraniaInfo(string shortPath, string path, FileInfo fi)
		{
			m_cmdUpdateMelraniaInfo = GetCommandUpdateOrInsertMelraniaInfo(m_cmdUpdateMelraniaInfo, false, shortPath, path, fi);
			return m_cmdUpdateMelraniaInfo;
		}

		IDbCommand m_cmdRemoveBrowseResults;
		private IDbCommand GetCommandRemoveBrowseResults(string shortPath)
		{
			string strPathParamName = this.CommandBuilder.GetCommandParameterName(DBBrowseResultCache.BrowseResults_MelraniaInfosColumnName);
			if (m_cmdRemoveBrowseResults == null)
			{
				m_cmdRemoveBrowseResults = this._Context.BrowseResultStore.CreateCommand();
				m_cmdRemoveBrowseResults.CommandText = this.CommandBuilder.GetDeleteStatement(
					BrowseResultsTableName,
					new WhereClause(BrowseResults_MelraniaInfosColumnName, strPathParamName)
				);
				m_cmdRemoveBrowseResults.AddParam(strPathParamName, DbType.String);
			}

			m_cmdRemoveBrowseResults.SetParamValue(strPathParamName, shortPath);
			return m_cmdRemoveBrowseResults;
		}


		IDbCommand m_cmdInsertBrowseResult;
		/// <summary>
		/// Each call rebinds key and content on one cached insert command, so results are inserted
		/// one statement at a time.
		/// </summary>
		private IDbCommand GetCommandInsertBrowseResult(string shortPath, Providers.Browsing.BrowseResult br)
		{
			string strPathParamName = this.CommandBuilder.GetCommandParameterName(DBBrowseResultCache.BrowseResults_MelraniaInfosColumnName);
			string strTextParamName = this.CommandBuilder.GetCommandParameterName(DBBrowseResultCache.BrowseResults_ContentColumnName);

			if (m_cmdInsertBrowseResult == null)
			{
				m_cmdInsertBrowseResult = this._Context.BrowseResultStore.CreateCommand();
				m_cmdInsertBrowseResult.CommandText = this.CommandBuilder.GetInsertIntoStatement(
					BrowseResultsTableName,
					new ColumnValuePair[] {
						new ColumnValuePair(DBBrowseResultCache.BrowseResults_MelraniaInfosColumnName, strPathParamName),
						new ColumnValuePair(DBBrowseResultCache.BrowseResults_ContentColumnName, strTextParamName),
					}
				);
				m_cmdInsertBrowseResult.AddParam(strPathParamName, DbType.String);
				m_cmdInsertBrowseResult.AddParam(strTextParamName, DbType.String);
			}

			m_cmdInsertBrowseResult.SetParamValue(strPathParamName, shortPath);
			m_cmdInsertBrowseResult.SetParamValue(strTextParamName, BrowseResultToString(br));

			return m_cmdInsertBrowseResult;
		}

		/// <summary>
		/// Newlines are removed so each stored result is a single line of XML text.
		/// </summary>
		static string BrowseResultToString(Providers.Browsing.BrowseResult br)
		{
			var s = Common.Xml.ObjectToStringConverter.ToXmlString(br, null);
			s = s.Replace("\n", "");
			return s;
		}

		/// <summary>
		/// Returns null when the XML yields some other type.
		/// </summary>
		static Providers.Browsing.BrowseResult StringToBrowseResult(string s)
		{
			var deserialized = Common.Xml.ObjectToStringConverter.FromXmlString(s, (IServiceProvider)null);
			return deserialized as Providers.Browsing.BrowseResult;
		}

	}
}
