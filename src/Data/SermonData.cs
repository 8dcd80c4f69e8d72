using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Data.SqlTypes;
using System.Text;
using Microsoft.WindowsMobile.PocketOutlook;

namespace PrisaVan.SermonTracker.Data
{
    /// <summary>
    /// Holds one sermon row and tracks unsaved edits; an ID of 0 means the sermon is not yet in the
    /// database, so Save inserts rather than updates.
    /// </summary>
    public class SermonData
    {
        #region Fields
        Contact _speaker;
        string _connection;
        string _title;
        string _scriptures;
        string _notes;
        DateTime _date;
        int _id;
        bool _bookmarked;
        bool _dirty;
        #endregion

        #region Constructors
        /// <summary>
        /// Fields are reset before the connection is stored, so a new object starts clean with ID
        /// 0, empty strings and today's date.
        /// </summary>
        public SermonData(string connection)
        {
            this.InitializeData();
            _connection = connection;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The connection string to describing the database to save and load the SermonData object from.
        /// </summary>
        public string ConnectionString
        {
            get { return _connection; }
        }

        /// <summary>
        /// The required title of the sermon.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                // Only the empty string is rejected; a null title passes this check and is stored.
                if (value == string.Empty)
                    throw new ArgumentNullException();
                // Every setter marks the object dirty, even when the new value equals the old one,
                // so Save will write it.
                _dirty = true;
                _title = value;
            }
        }

        /// <summary>
        /// The optional scriptures of the sermon.
        /// </summary>
        public string Scriptures
        {
            get { return _scriptures; }
            set
            {
                _dirty = true;
                _scriptures = value;
            }
        }

        /// <summary>
        /// The optional notes of the sermon.
        /// </summary>
        public string Notes
        {
            get { return _notes; }
            set
            {
                _dirty = true;
                _notes = value;
            }
        }

        /// <summary>
        /// The internal identification number of the sermon.
        /// </summary>
        public int ID
        {
            get { return _id; }
            set
            {
                _dirty = true;
                _id = value;
            }
        }

        /// <summary>
        /// The optional Speaker contact from Pocket Outlook.
        /// </summary>
        public Contact Speaker
        {
            get { return _speaker; }
            set
            {
                _dirty = true;
                _speaker = value;
            }
        }

        /// <summary>
        /// The required date of the sermon.
        /// </summary>
        public DateTime SermonDate
        {
            get { return _date; }
            set
            {
                _dirty = true;
                _date = value;
            }
        }

        /// <summary>
        /// Determines if the sermon is a bookmarked sermon to flag as a favorite.
        /// </summary>
        public bool Bookmarked
        {
            get { return _bookmarked; }
            set
            {
                _dirty = true;
                _bookmarked = value;
            }
        }

        /// <summary>
        /// Determines if the sermon object has been updated and needs to be saved.
        /// </summary>
        public bool IsDirty
        {
            get { return _dirty; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Prepares the sermon object to be loaded.
        /// </summary>
        public void BeginLoad()
        {
            
        }

        /// <summary>
        /// Allows the sermon object to process any load information after loading has completed.
        /// </summary>
        public void EndLoad()
        {
            // Load assigns fields directly and leaves the dirty flag alone; EndLoad clears it once
            // the caller has finished filling the object.
            _dirty = false;
        }

        /// <summary>
        /// Resets the fields of the sermon object without removing the information from the database.
        /// </summary>
        public void Clear()
        {
            // Clear also drops the ID to 0, so a later Save after new edits inserts a new row
            // instead of updating the old one.
            this.InitializeData();
        }

        /// <summary>
        /// Deletes a loaded sermon object from the database. The sermon object is left intact but the ID is cleared.
        /// </summary>
        /// <returns>Returns true if successful or false if unsuccessful.</returns>
        public bool Delete()
        {
            bool retVal = false;

            try
            {
                // If the static Delete throws, the exception is swallowed here, the method returns
                // false, and the ID and dirty flag keep their values.
                retVal = SermonData.Delete(_connection, _id);
                // The ID is cleared even when no row matched, so a later Save inserts this sermon
                // as a new row.
                _id         = 0;
                _dirty      = false;
            }
            catch(Exception)
            {
            }

            return retVal;
        }

        /// <summary>
        /// Deletes a specific sermon from the database.
        /// </summary>
        /// <param name="connection">The connection string to the database where the sermon is located.</param>
        /// <param name="id">The ID of the sermon to delete from the database.</param>
        /// <returns>Returns true if successful or false if unsuccessful.</returns>
        public static bool Delete(string connection, int id)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd;
            bool retVal = false;

            try
            {
                conn = new SqlCeConnection(connection);

                conn.Open();
                
                cmd = conn.CreateCommand();

                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Program.SqlDeleteSermon;

                cmd.Parameters.Add(Program.TrackerParamID, SqlDbType.Int).Value = id;

                // True only if at least one row was removed; an ID with no matching row returns
                // false without throwing.
                retVal = (cmd.ExecuteNonQuery() != 0);

                conn.Close();
            }
            catch(Exception e)
            {
                if( conn != null && conn.State != ConnectionState.Closed )
                    conn.Close();

                // Any failure, including an open or SQL error, is rethrown as SermonDataException
                // with the original as inner exception.
                throw new SermonDataException(e.Message, e);
            }

            return retVal;
        }

        /// <summary>
        /// Loads a specific sermon from the database.
        /// </summary>
        /// <param name="id">The ID of the sermon to load from the database. After loading the ID property will correspond to the ID of the sermon in the database.</param>
        public void Load(int id)
        {
            SqlCeConnection conn = null;
            SqlCeDataReader reader = null;
            
            try
            {
                // Resetting first means an ID with no matching row leaves the object blank with ID
                // 0 rather than keeping earlier values.
                this.InitializeData();

                conn = new SqlCeConnection(_connection);

                conn.Open();

                SqlCeCommand cmd = conn.CreateCommand();

                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "Select speaker_oid, sermon_title, sermon_date, sermon_scripture, sermon_notes, bookmarked From SermonData Where sermon_id = @id";
                cmd.Parameters.Add(Program.TrackerParamID, SqlDbType.Int).Value = id;

                // CloseConnection makes closing the reader also close the connection, so conn is
                // closed separately only when no reader was made.
                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                if( reader.Read() )
                {
                    _id = id;

                    if( !reader.IsDBNull(0) )
                    {
                        string speakerId = reader.GetString(0);

                        // Save writes an empty string when there is no speaker, so an empty value
                        // is treated as no speaker.
                        if (speakerId != string.Empty)
                        {
                            // The speaker is looked up by the stored FileAs text, the same value
                            // Save writes to speaker_oid.
                            _speaker = Program.GetSpeaker(speakerId);
                        }
                    }

                    // Title and date are read without a null check, so a null in either column
                    // throws and surfaces as SermonDataException.
                    _title = reader.GetString(1);
                    _date = reader.GetDateTime(2);

                    if( !reader.IsDBNull(3) )
                        _scriptures = reader.GetString(3);

                    if( !reader.IsDBNull(4) )
                        _notes = reader.GetString(4);

                    if( !reader.IsDBNull(5) )
                        _bookmarked = reader.GetBoolean(5);
                }

                reader.Close();
            }
            catch(Exception e)
            {
                if( reader != null )
                    reader.Close();

                if( conn != null && conn.State != ConnectionState.Closed )
                    conn.Close();

                throw new SermonDataException(e.Message, e);
            }
        }

        /// <summary>
        /// Saves a sermon to the database. If the sermon is a new sermon, the ID will be assigned from the database after the save completes.
        /// </summary>
        public void Save()
        {
            // A clean object is not written at all, so calling Save after Load or EndLoad with no
            // edits does nothing.
            if( _dirty )
            {
                SqlCeConnection conn = null;

                try
                {
                    SqlCeCommand cmd;
                    string commandText;
                    int rows = 0;

                    conn = new SqlCeConnection(_connection);

                    conn.Open();

                    // ID 0 selects an insert; any other ID updates the row with that sermon_id.
                    if (_id == 0)
                    {
                        commandText = Program.SqlInsertSermon;
                    }
                    else
                    {
                        commandText = Program.SqlUpdateSermon;
                    }

                    cmd = conn.CreateCommand();

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = commandText;

                    if (_speaker != null)
                        cmd.Parameters.Add(Program.TrackerParamSpeakerID, SqlDbType.NVarChar).Value = _speaker.FileAs;
                    else
                        cmd.Parameters.Add(Program.TrackerParamSpeakerID, SqlDbType.NVarChar).Value = string.Empty;

                    cmd.Parameters.Add(Program.TrackerParamTitle, SqlDbType.NVarChar).Value = _title;
                    cmd.Parameters.Add(Program.TrackerParamDate, SqlDbType.DateTime).Value = _date;
                    cmd.Parameters.Add(Program.TrackerParamScriptures, SqlDbType.NVarChar).Value = _scriptures;
                    cmd.Parameters.Add(Program.TrackerParamNotes, SqlDbType.NText).Value = _notes;
                    // The flag is sent as 1 or 0 to fit the bit column.
                    cmd.Parameters.Add(Program.TrackerParamBookmarked, SqlDbType.Bit).Value = _bookmarked ? 1 : 0;

                    if (_id != 0)
                    {
                        // The @id parameter is added only for updates, since the insert text has
                        // no @id placeholder.
                        cmd.Parameters.Add(Program.TrackerParamID, SqlDbType.BigInt).Value = _id;
                        rows = cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        rows = cmd.ExecuteNonQuery();
                    }

                    conn.Close();

                    // After an insert the new ID is taken as the highest sermon_id, read through a
                    // second connection once this one is closed.
                    if (rows != 0 && _id == 0)
                    {
                        _id = GetNewId(_connection);
                    }

                    // The dirty flag is cleared only after the write succeeds; on an exception it
                    // stays set so a retry will write again.
                    _dirty = false;
                }
                catch(Exception e)
                {
                    
                    if( conn != null && conn.State != ConnectionState.Closed )
                        conn.Close();

                    throw new SermonDataException(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Assigns Speaker contact object from the speaker universal id.
        /// </summary>
        /// <param name="speakerId">The Speaker Id (FileAs property).</param>
        public void SetSpeaker(string speakerId)
        {
            // Unlike the Speaker property, this does not mark the object dirty, so a speaker set
            // this way is not saved by itself.
            _speaker = Program.GetSpeaker(speakerId);
        }

        /// <summary>
        /// Describes the sermon in a CSV string.
        /// </summary>
        /// <returns>A CSV string representation of the sermon.</returns>
        public override string ToString()
        {
            // The six fields that Paste reads, wrapped in double quotes without escaping, so quotes
            // or commas inside a value pass through unchanged. Example output: "Title","John
            // 3:16","Pastor Tom","12/13/2026 10:00:00 AM","True","notes".
            StringBuilder sb = new StringBuilder();

            //
            // title
            sb.Append(Program.DoubleQuote);
            sb.Append(_title);
            sb.Append(Program.DoubleQuote);
            sb.Append(Program.Comma);
            
            //
            // scriptures
            sb.Append(Program.DoubleQuote);
            sb.Append(_scriptures);
            sb.Append(Program.DoubleQuote);
            sb.Append(Program.Comma);
            
            //
            // speaker
            sb.Append(Program.DoubleQuote);
            if (_speaker != null)
                sb.Append(_speaker.FileAs);
            sb.Append(Program.DoubleQuote);
            sb.Append(Program.Comma);

            //
            // date
            sb.Append(Program.DoubleQuote);
            sb.Append(_date.ToString());
            sb.Append(Program.DoubleQuote);
            sb.Append(Program.Comma);

            //
            // bookmarked
            sb.Append(Program.DoubleQuote);
            // The flag is written as bool.TrueString or bool.FalseString.
            sb.Append(_bookmarked ? bool.TrueString : bool.FalseString);
            sb.Append(Program.DoubleQuote);
            sb.Append(Program.Comma);

            //
            // notes
            sb.Append(Program.DoubleQuote);
            sb.Append(_notes);
            sb.Append(Program.DoubleQuote);

            return sb.ToString();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Shared by the constructor, Clear and Load; the date defaults to the current time and the
        /// dirty flag is cleared.
        /// </summary>
        void InitializeData()
        {
            _speaker = null;
            _title = string.Empty;
            _scriptures = string.Empty;
            _notes = string.Empty;
            _date = DateTime.Now;
            _id = 0;
            _bookmarked = false;
            _dirty = false;
        }

        int GetNewId(string connection)
        {
            SqlCeConnection conn;
            SqlCeCommand cmd;
            SqlCeDataReader reader = null;
            int id = 0;

            conn = new SqlCeConnection(connection);
            conn.Open();

            cmd = conn.CreateCommand();
            cmd.CommandType = CommandType.Text;
            // The highest existing ID is taken as the newest row's ID; an empty table returns a
            // null value, which GetInt64 cannot read.
            cmd.CommandText = Program.SqlSelectLastId;

            reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

            try
            {
                if (reader.Read())
                {
                    // The value is read as a 64-bit integer and narrowed to int.
                    id = (int)reader.GetInt64(0);
                }
            }
            finally
            {
                reader.Close();
            }

            return id;
        }
        #endregion
    }
}
