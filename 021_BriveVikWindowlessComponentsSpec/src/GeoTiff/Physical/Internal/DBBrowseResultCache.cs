/*
 * Caches GeoTiffInfos per file path in a "geotiff_infos" table on the connection supplied by the
 * browse context, using SQLite syntax. A cached row counts only while the file's last write time
 * and size still match what was stored with it. The table is created lazily on the first query.
 * The select, insert and update commands are built once per instance and reused with new parameter
 * values, then released in Dispose. Storing first checks whether a row for the path exists, then
 * updates or inserts it.
 */
using System;
using System.Data;
using BriveVik.Data.Common.Helper;
using BriveVik.Maps.Providers;
using BriveVik.Common.Strings;
using System.IO;
using BriveVik.OGRWrapper.GeoTiff;

namespace BriveVik.WindowlessComponents.Special.GeoTiff.Physical.Internal
{
	class DBBrowseResultCache : IBrowseResultCache
	{
		public DBBrowseResultCache(IBrowseContext context)
		{
			// The context must not be null and must also implement IBrowseContextResultStore, or
			// the cast throws.
			if (context == null)
				throw new ArgumentNullException(nameof(context));
			_context = (IBrowseContextResultStore)context;
		}

		/// <summary>
		/// Only the prepared commands are disposed; the connection stays with the context.
		/// </summary>
		public void Dispose()
		{
			if (m_cmdSelectGeotiffInfo != null)
				m_cmdSelectGeotiffInfo.Dispose();
			m_cmdSelectGeotiffInfo = null;

			if (m_cmdUpdateMelraniaInfo != null)
				m_cmdUpdateMelraniaInfo.Dispose();
			m_cmdUpdateMelraniaInfo = null;

			if (m_cmdInsertMelraniaInfo != null)
				m_cmdInsertMelraniaInfo.Dispose();
			m_cmdInsertMelraniaInfo = null;
		}

		/// <summary>
		/// Table and column names; column names also serve as parameter names through
		/// GetCommandParameterName.
		/// </summary>
		public const string GeoTiffInfosTableName = "geotiff_infos";
		public const string GeoTiffInfos_PathColumnName = "path";
		public const string GeoTiffInfos_ChangeTimeName = "changeTime";
		public const string GeoTiffInfos_FileSizeName = "fileSize";
		public const string GeoTiffInfos_DescriptionName = "description";
		public const string GeoTiffInfos_Proj4ParamsName = "proj4params";


		/// <summary>
		/// Produces every SQL statement and parameter name this class uses.
		/// </summary>
		CommandBuilder CommandBuilder { get; set; } = new SqLiteCommandBuilder();

		IBrowseContextResultStore _context;
		/// <summary>
		/// Set on the first EnsureTable call, so the create statement runs at most once per
		/// instance.
		/// </summary>
		bool m_bCheckedTables;


		/// <summary>
		/// Runs before every query; the context must already hold a connection.
		/// </summary>
		void EnsureOpen()
		{
			if (_context.BrowseResultStore == null)
				throw new System.InvalidOperationException("75865933: Keine DB-Connection gesetzt.");

			EnsureTable();
		}

		void EnsureTable()
		{
			if (m_bCheckedTables)
				return;
			// The flag is set before the create runs, so if it throws, this instance does not try
			// it again.
			m_bCheckedTables = true;

			#region CREATE
			using (IDbCommand cmdCreateTable = _context.BrowseResultStore.CreateCommand())
			{
				// Change time and size are stored as unsigned 64-bit values; proj4 parameters are
				// stored as one string.
				cmdCreateTable.CommandText = CommandBuilder.GetCreateTableStatement(
					GeoTiffInfosTableName,
					true, new[]
					{
						new ColumnDefinition(GeoTiffInfos_PathColumnName, DbType.String, false, true),
						new ColumnDefinition(GeoTiffInfos_ChangeTimeName, DbType.UInt64, false, false),
						new ColumnDefinition(GeoTiffInfos_FileSizeName, DbType.UInt64, false, false),
						new ColumnDefinition(GeoTiffInfos_DescriptionName, DbType.String, true, false),
						new ColumnDefinition(GeoTiffInfos_Proj4ParamsName, DbType.String, true, false),
					});
				cmdCreateTable.ExecuteNonQuery();
			}
			#endregion
		}

		/// <summary>
		/// The statement is built on first use; later calls only replace the path value.
		/// </summary>
		IDbCommand GetCommandSelectMelraniaInfo(string path)
		{
			string pnPath = CommandBuilder.GetCommandParameterName(GeoTiffInfos_PathColumnName);

			if (m_cmdSelectGeotiffInfo == null)
			{
				m_cmdSelectGeotiffInfo = _context.BrowseResultStore.CreateCommand();
				m_cmdSelectGeotiffInfo.CommandText = CommandBuilder.GetSelectStatement(
					GeoTiffInfosTableName, new[]
					{
						GeoTiffInfos_PathColumnName,
						GeoTiffInfos_ChangeTimeName,
						GeoTiffInfos_FileSizeName,
						GeoTiffInfos_DescriptionName,
						GeoTiffInfos_Proj4ParamsName,
					},
					new WhereClause(GeoTiffInfos_PathColumnName, pnPath));
				m_cmdSelectGeotiffInfo.AddParam(pnPath, DbType.String);
			}

			m_cmdSelectGeotiffInfo.SetParamValue(pnPath, path);
			return m_cmdSelectGeotiffInfo;
		}

		public GeoTiffInfos GetInfos(string filename)
		{
			return InternalGetInfos(filename);
		}

		GeoTiffInfos InternalGetInfos(string path)
		{
			FileInfo fi = new FileInfo(path);
			if (fi == null)
				return null;

			EnsureOpen();

			IDbCommand cmdSelectMelraniaInfo = GetCommandSelectMelraniaInfo(path);
			// Reads by path only; whether the row is still current is decided below.
			IDataReader rdr = cmdSelectMelraniaInfo.ExecuteReader(CommandBehavior.SingleRow);

			GeoTiffInfos result = null;
			// A row matches only if the stored change time equals the file's LastWriteTimeUtc as
			// FILETIME and the stored size equals its length. For example, a file rewritten at the
			// same size but with a newer time gives null, so the caller reads it again and
			// StoreInfos updates the row.
			while (rdr.Read())
			{
				bool match = true;
				ulong changeTime = Convert.ToUInt64(rdr.GetValue(1));
				match &= (long)changeTime == fi.LastWriteTimeUtc.ToFileTime();
				long fileSize = Convert.ToInt64(rdr.GetValue(2));
				match &= fileSize == fi.Length;
				if (match)
				{
					result = new GeoTiffInfos();
					result.Filename = path;
					result.Description = rdr.GetValue(3) as string;
					// Parses the string written by ArgumentParser.StringRepresentation back into
					// parameters.
					result.Proj4Params = ArgumentParser.Parse(rdr.GetValue(4) as string);
				}
			}

			// The reader is closed before the select command can be reused.
			rdr.Close();

			return result;
		}

		public void StoreInfos(string path, GeoTiffInfos gti)
		{
			InternalStoreInfos(path, gti);
		}

		/// <summary>
		/// Builds an insert or update on the first call for that mode and adds typed parameters.
		/// After that, only the values are set from the file's current time and size and from the
		/// infos. The update sets every column except path, which goes into the WHERE clause.
		/// </summary>
		IDbCommand GetCommandUpdateOrInsert(IDbConnection conn, IDbCommand current, bool insert, string filename, FileInfo fi, GeoTiffInfos gti)
		{
			// Set parameters
			string pnPath = CommandBuilder.GetCommandParameterName(GeoTiffInfos_PathColumnName);
			string pnChangeTime = CommandBuilder.GetCommandParameterName(GeoTiffInfos_ChangeTimeName);
			string pnFileSize = CommandBuilder.GetCommandParameterName(GeoTiffInfos_FileSizeName);
			string pnDescription = CommandBuilder.GetCommandParameterName(GeoTiffInfos_DescriptionName);
			string pnProj4Params = CommandBuilder.GetCommandParameterName(GeoTiffInfos_Proj4ParamsName);

			if (current == null)
			{
				current = conn.CreateCommand();
				if (insert)
				{
					current.CommandText = CommandBuilder.GetInsertIntoStatement(
						GeoTiffInfosTableName,
						new BriveVik.Data.Common.Helper.ColumnValuePair[]
						{
							new BriveVik.Data.Common.Helper.ColumnValuePair(GeoTiffInfos_PathColumnName, pnPath),
							new BriveVik.Data.Common.Helper.ColumnValuePair(GeoTiffInfos_ChangeTimeName, pnChangeTime),
							new BriveVik.Data.Common.Helper.ColumnValuePair(GeoTiffInfos_FileSizeName, pnFileSize),
							new BriveVik.Data.Common.Helper.ColumnValuePair(GeoTiffInfos_DescriptionName, pnDescription),
							new BriveVik.Data.Common.Helper.ColumnValuePair(GeoTiffInfos_Proj4ParamsName, pnProj4Params),
						}
						);
				}
				else
				{
					current.CommandText = CommandBuilder.GetUpdateStatement(
						GeoTiffInfosTableName,
						new BriveVik.Data.Common.Helper.ColumnValuePair[]
						{
							new BriveVik.Data.Common.Helper.ColumnValuePair(GeoTiffInfos_ChangeTimeName, pnChangeTime),
							new BriveVik.Data.Common.Helper.ColumnValuePair(GeoTiffInfos_FileSizeName, pnFileSize),
							new BriveVik.Data.Common.Helper.ColumnValuePair(GeoTiffInfos_DescriptionName, pnDescription),
							new BriveVik.Data.Common.Helper.ColumnValuePair(GeoTiffInfos_Proj4ParamsName, pnProj4Params),
						},
						new WhereClause(GeoTiffInfos_PathColumnName, pnPath)
						);
				}

				current.AddParam(pnPath, DbType.String);
				current.AddParam(pnChangeTime, DbType.UInt64);
				current.AddParam(pnFileSize, DbType.UInt64);
				current.AddParam(pnDescription, DbType.String);
				current.AddParam(pnProj4Params, DbType.String);
			}

			current.SetParamValue(pnPath, filename);
			current.SetParamValue(pnChangeTime, fi.LastWriteTimeUtc.ToFileTime());
			current.SetParamValue(pnFileSize, fi.Length);
			current.SetParamValue(pnDescription, gti.Description);
			current.SetParamValue(pnProj4Params, ArgumentParser.StringRepresentation(gti.Proj4Params));

			return current;
		}

		/// <summary>
		/// Prepared commands, kept per instance and disposed in Dispose.
		/// </summary>
		private IDbCommand m_cmdSelectGeotiffInfo;
		private IDbCommand m_cmdUpdateMelraniaInfo;

		IDbCommand GetCommandUpdate(string filename, FileInfo fi, GeoTiffInfos gti)
		{
			m_cmdUpdateMelraniaInfo = GetCommandUpdateOrInsert(_context.BrowseResultStore, m_cmdUpdateMelraniaInfo, false, filename, fi, gti);
			return m_cmdUpdateMelraniaInfo;
		}

		IDbCommand m_cmdInsertMelraniaInfo;

		IDbCommand GetCommandInsert(string filename, FileInfo fi, GeoTiffInfos gti)
		{
			m_cmdInsertMelraniaInfo = GetCommandUpdateOrInsert(_context.BrowseResultStore, m_cmdInsertMelraniaInfo, true, filename, fi, gti);
			return m_cmdInsertMelraniaInfo;
		}

		/// <summary>
		/// Checks only whether a row exists for the path, whatever its time and size.
		/// </summary>
		bool ContainsInfo(string path)
		{
			EnsureOpen();

			IDbCommand cmdSelectMelraniaInfo = GetCommandSelectMelraniaInfo(path);
			IDataReader rdr = cmdSelectMelraniaInfo.ExecuteReader(CommandBehavior.SingleRow);

			bool result = false;
			if (rdr.Read())
			{
				result = true;
			}

			rdr.Close();

			return result;
		}

		void InternalStoreInfos(string path, GeoTiffInfos gti)
		{
			FileInfo fi = new FileInfo(path);
			if (fi == null)
				return;

			// A stale row is updated in place; only a path with no row gets an insert.
			bool contains = ContainsInfo(path);
			try
			{
				IDbCommand cmdUpdateOrInsert = contains ? GetCommandUpdate(path, fi, gti) : GetCommandInsert(path, fi, gti);
				// Write failures are ignored, so browsing continues and the file is simply read
				// again next time.
				cmdUpdateOrInsert.ExecuteNonQuery();
			}
			catch (Exception)
			{
				/* Not much to do... */
			}
		}
	}
}
