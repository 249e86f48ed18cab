/*
 * Keeps geocoding results in a local SQLite file so they can be looked up again by an id string.
 * The constructor opens the connection, brings the schema to the current version, then prepares
 * one reusable select command and one reusable upsert command. The public read and write methods
 * run those commands against the single shared connection. If opening fails, every later method
 * sees a closed connection and returns early without doing anything.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Data;

using BriveVik.Common.Logging;
using BriveVik.Data.Common.Helper;
using BriveVik.GeocoderService.Models.Geocoder;

namespace BriveVik.Easymap.App.Geocoder
{
    internal class LocationDbContext : IDisposable
    {
        /// <summary>
        /// The single connection shared by the schema setup, the prepared commands and the
        /// transaction methods; Dispose closes it and sets it to null.
        /// </summary>
        internal SQLiteConnection _Connection;

        /// <summary>
        /// The prepared commands are built once in CreateCommands and reused on every call. Calls
        /// must not overlap, since each one overwrites the same parameter values before it
        /// executes.
        /// </summary>
        private SQLiteCommand _GetLocation;
        private SQLiteParameter _GetLocation_Id;
        private SQLiteCommand _AddLocation;

        private const int DbVersion = 3;
        private const string TableName = "Locations";
        private const int id = 0;
        private const int street = 1;
        private const int housenumber = 2;
        private const int postal = 3;
        private const int city = 4;
        private const int district = 5;
        private const int country = 6;
        private const int lat = 7;
        private const int lon = 8;
        private const int status = 9;
        private const int quality = 10;
        private const int properties = 11;

        /// <summary>
        /// The steps must run in this order: the schema steps need an open connection, and the
        /// prepared commands refer to the Locations table that CreateTables makes. Both later steps
        /// do nothing if the open failed.
        /// </summary>
        private LocationDbContext(string filename, SQLiteConnection conn)
        {
            _Connection = conn;
            Filename = filename;

            InitializeConnection();
            CreateTables();
            CreateCommands();
        }

        /// <summary>
        /// Journal Mode=Off turns off SQLite's rollback journal for this file.
        /// </summary>
        public LocationDbContext(string filename)
            : this(filename, new SQLiteConnection($"Data Source={filename};Version=3;Journal Mode=Off;"))
        {
        }

        public string Filename { get; private set; }

        /// <summary>
        /// Tries to open the file. A file that is not a database or is corrupt is deleted and the
        /// open is retried. With such a file, the first failure sets retry to 1 and loops again;
        /// the fourth failure sets it to 4, which exceeds 3 and stops, so there are at most four
        /// attempts. Any other error is reported and the loop ends after one try, leaving the
        /// connection closed.
        /// </summary>
        private void InitializeConnection()
        {
            var retry = 0;
            while (true)
            {
                try
                {
                    _Connection.Open();
                    Trace.TraceInformation($"LocationDbContext: Connection initalized: {Filename}");
                    break;
                }
                catch (SQLiteException xcp)
                {
                    TraceHelper.TraceAndReportError($"LocationDbContext: Connection failed: ErrorCode: {xcp.ErrorCode} File: {Filename}", xcp, true, true);

                    retry++;
                    if (xcp.ErrorCode == (int)SQLiteErrorCode.NotADb || xcp.ErrorCode == (int)SQLiteErrorCode.Corrupt)
                    {
                        try
                        {
                            // A failed delete is ignored; the next open attempt then fails again
                            // on the same file and counts as another retry.
                            File.Delete(Filename);
                        }
                        catch
                        {
                        }

                        if (retry > 3)
                        {
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                catch (Exception xcp)
                {
                    TraceHelper.TraceAndReportError($"LocationDbContext: Connection failed: File: {Filename}", xcp, true, true);
                }

                break;
            }
        }

        private void CreateTables()
        {
            if (_Connection.State != ConnectionState.Open)
            {
                return;
            }

            // GetDbVersion returns -1 when reading the version fails, for example when a new file
            // has no Properties table. It returns 0 when no version row exists, because TryParse
            // sets its output to 0 when parsing fails. That 0 falls into the delete branch below.
            int version = GetDbVersion();

            // Versions 0 and 1 are not migrated. The file is deleted and reopened empty, and
            // version is forced to -1 so the full create branch runs next.
            if (version <= 1 && version >= 0)
            {
                // lower than 2, delete and start with empty
                _Connection.Close();
                File.Delete(Filename);
                _Connection.Open();
                version = -1;
            }

            // A version of -1 creates both tables and stores version 3. A version of 2 only
            // appends the properties column. Version 3, or any higher value, leaves the schema
            // unchanged.
            if (version == -1)
            {
                using (var command = this._Connection.CreateCommand())
                {
                    command.CommandText = SqLiteCommandBuilder.Default
                        .GetCreateTableStatement("Properties", true, new ColumnDefinition[]
                        {
                            new ColumnDefinition("key", DbType.String, false, true),
                            new ColumnDefinition("value", DbType.String, true, false),
                        });
                    command.ExecuteNonQuery();
                }

                using (var command = this._Connection.CreateCommand())
                {
                    command.CommandText = SqLiteCommandBuilder.Default
                        .GetCreateTableStatement(TableName, true, new ColumnDefinition[]
                        {
                            new ColumnDefinition("id", DbType.String, false, true),
                            new ColumnDefinition("street", DbType.String, true, false),
                            new ColumnDefinition("housenumber", DbType.String, true, false),
                            new ColumnDefinition("postal", DbType.String, true, false),
                            new ColumnDefinition("city", DbType.String, true, false),
                            new ColumnDefinition("district", DbType.String, true, false),
                            new ColumnDefinition("country", DbType.String, true, false),
                            new ColumnDefinition("lat", DbType.Double, true, false),
                            new ColumnDefinition("lon", DbType.Double, true, false),
                            new ColumnDefinition("status", DbType.Int32, false, false),
                            new ColumnDefinition("quality", DbType.String, true, false),
                            new ColumnDefinition("properties", DbType.String, true, false),
                        });
                    command.ExecuteNonQuery();
                }

                // The version is written only after both tables exist, so a failure part way
                // through is not recorded as a finished schema.
                SetDbVersion(DbVersion);
            }
            else if (version == 2)
            {
                using (var command = this._Connection.CreateCommand())
                {
                    // Adding the column appends it last. A migrated version 2 table therefore ends
                    // up with the same column order as a freshly created one, which the positional
                    // reads in GetLocation rely on.
                    command.CommandText = SqLiteCommandBuilder.Default
                        .GetAddColumnStatement(TableName, new ColumnDefinition("properties", DbType.String, true, false));
                    command.ExecuteNonQuery();
                }
                SetDbVersion(DbVersion);
            }
        }

        private void CreateCommands()
        {
            if (_Connection.State != ConnectionState.Open)
            {
                return;
            }

            _GetLocation = _Connection.CreateCommand();
            // SELECT * returns the columns in table order. GetLocation reads them by position 0 to
            // 11, matching the order in CreateTables.
            _GetLocation.CommandText = "SELECT * FROM Locations WHERE id=@id";
            _GetLocation_Id = _GetLocation.Parameters.Add("@id", DbType.String);

            _AddLocation = _Connection.CreateCommand();
            // REPLACE INTO is SQLite's shorthand for INSERT OR REPLACE. A row that conflicts on a
            // unique or primary key is deleted and the new row is inserted in its place.
            _AddLocation.CommandText = "REPLACE INTO Locations (id,street,housenumber,postal,city,district,country,lat,lon,status,quality,properties) Values (@id,@street,@housenumber,@postal,@city,@district,@country,@lat,@lon,@status,@quality,@properties)";
            _AddLocation.Parameters.Add("@id", DbType.String);
            _AddLocation.Parameters.Add("@street", DbType.String);
            _AddLocation.Parameters.Add("@housenumber", DbType.String);
            _AddLocation.Parameters.Add("@postal", DbType.String);
            _AddLocation.Parameters.Add("@city", DbType.String);
            _AddLocation.Parameters.Add("@district", DbType.String);
            _AddLocation.Parameters.Add("@country", DbType.String);
            _AddLocation.Parameters.Add("@lat", DbType.Double);
            _AddLocation.Parameters.Add("@lon", DbType.Double);
            _AddLocation.Parameters.Add("@status", DbType.Int32);
            _AddLocation.Parameters.Add("@quality", DbType.String);
            _AddLocation.Parameters.Add("@properties", DbType.String);
        }

        private int GetDbVersion()
        {
            // Starts at -1 so that a query that throws still reports "no schema".
            int version = -1;

            using (var command = this._Connection.CreateCommand())
            {
                command.CommandText = "SELECT value FROM Properties WHERE key='version'";
                try
                {
                    // A null scalar, meaning no version row, becomes an empty string. Parsing that
                    // fails and yields 0.
                    var v = (command.ExecuteScalar() ?? string.Empty).ToString();
                    Int32.TryParse(v, out version);
                }
                catch
                {
                    version = -1;
                }
            }
            return version;
        }

        private void SetDbVersion(int version)
        {
            using (var command = this._Connection.CreateCommand())
            {
                // The version is stored as text in the generic key/value table, under the key
                // "version".
                command.CommandText = $"REPLACE INTO Properties VALUES (@key, @value)";
                command.Parameters.Add("@key", DbType.String).Value = "version";
                command.Parameters.Add("@value", DbType.String).Value = version.ToString();

                command.ExecuteNonQuery();
            }
        }

        public GeocodeResult GetLocation(string hash)
        {
            if (_Connection.State != ConnectionState.Open)
            {
                return null;
            }

            GeocodeResult result = null;

            // Only the first matching row is read; a missing id returns null.
            _GetLocation_Id.Value = hash;
            using (var dr = _GetLocation.ExecuteReader())
            {
                if (!dr.Read())
                {
                    return null;
                }

                var v0 = dr.GetValue(0);
                var v1 = dr.GetValue(1);
                var v2 = dr.GetValue(2);
                var v3 = dr.GetValue(3);
                var v4 = dr.GetValue(4);
                var v5 = dr.GetValue(5);
                var v6 = dr.GetValue(6);
                var v7 = dr.GetValue(7);
                var v8 = dr.GetValue(8);
                var v9 = dr.GetValue(9);
                var v10 = dr.GetValue(10);
                var v11 = dr.GetValue(11);

                // A row whose id is NULL is treated as no result.
                if (v0 == DBNull.Value)
                {
                    return null;
                }

                // For a DBNull value, Convert.ToString returns an empty string, so NULL text
                // columns come back as "" rather than null. NULL coordinates become 0, so a stored
                // NULL lat reads back as Lat 0.
                result = new GeocodeResult()
                {
                    Id = Convert.ToString(v0),
                    Street = Convert.ToString(v1),
                    Housenumber = Convert.ToString(v2),
                    Postal = Convert.ToString(v3),
                    City = Convert.ToString(v4),
                    District = Convert.ToString(v5),
                    Country = Convert.ToString(v6),
                    Lat = v7 == DBNull.Value ? 0 : Convert.ToDouble(v7),
                    Lon = v8 == DBNull.Value ? 0 : Convert.ToDouble(v8),
                    Status = (GeocoderStatus)(Convert.ToInt32(v9)),
                    Quality = Convert.ToString(v10),
                    SerializedProperties = Convert.ToString(v11)
                };
            }

            return result;
        }

        /// <summary>
        /// Sends a plain BEGIN. Writes made before the matching EndUpdateAsync are grouped into one
        /// transaction instead of one transaction per statement.
        /// </summary>
        public async Task BeginUpdateAsync()
        {
            if (_Connection.State != ConnectionState.Open)
            {
                return;
            }

            using (var sqlComm = new SQLiteCommand("begin", _Connection))
            {
                await sqlComm.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// In SQLite, END is an alias for COMMIT. Calling this without a prior BeginUpdateAsync
        /// makes SQLite report that no transaction is active.
        /// </summary>
        public async Task EndUpdateAsync()
        {
            if (_Connection.State != ConnectionState.Open)
            {
                return;
            }

            using (var sqlComm = new SQLiteCommand("end", _Connection))
            {
                await sqlComm.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Fills every parameter of the shared upsert command from one result. The status enum is
        /// stored as its integer value, which GetLocation casts back.
        /// </summary>
        private void SetAddLocationParams(GeocodeResult result)
        {
            _AddLocation.Parameters["@id"].Value = result.Id;
            _AddLocation.Parameters["@street"].Value = result.Street;
            _AddLocation.Parameters["@housenumber"].Value = result.Housenumber;
            _AddLocation.Parameters["@postal"].Value = result.Postal;
            _AddLocation.Parameters["@city"].Value = result.City;
            _AddLocation.Parameters["@district"].Value = result.District;
            _AddLocation.Parameters["@country"].Value = result.Country;
            _AddLocation.Parameters["@lat"].Value = result.Lat;
            _AddLocation.Parameters["@lon"].Value = result.Lon;
            _AddLocation.Parameters["@status"].Value = (int)result.Status;
            _AddLocation.Parameters["@quality"].Value = result.Quality;
            _AddLocation.Parameters["@properties"].Value = result.SerializedProperties;
        }

        /// <summary>
        /// Both the async and sync variants write through the same prepared command and parameters.
        /// </summary>
        public async Task AddLocationAsync(GeocodeResult result)
        {
            if (_Connection.State != ConnectionState.Open)
            {
                return;
            }

            SetAddLocationParams(result);
            await _AddLocation.ExecuteNonQueryAsync();
        }

        public void AddLocation(GeocodeResult result)
        {
            if (_Connection.State != ConnectionState.Open)
            {
                return;
            }

            SetAddLocationParams(result);
            _AddLocation.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes every entry whose status is not Ok. Like the other public methods this
        /// returns early when the connection is closed.
        /// </summary>
        public void DeleteEmptyLocations()
        {
            if (_Connection.State != ConnectionState.Open)
            {
                return;
            }

            using (var command = this._Connection.CreateCommand())
            {
                // The Ok value is inlined as an integer literal, so this matches the integer form
                // that SetAddLocationParams stores.
                command.CommandText = $"DELETE FROM {TableName} WHERE status <> {(int)GeocoderStatus.Ok}";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The prepared commands are disposed before the connection they belong to is closed. The
        /// null checks let Dispose run after a failed open, when no commands were ever created.
        /// </summary>
        public void Dispose()
        {
            _AddLocation?.Dispose();
            _GetLocation?.Dispose();
            _Connection?.Close();
            _Connection?.Dispose();
            _Connection = null;
        }
    }
}
