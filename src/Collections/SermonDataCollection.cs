/*
 * Loads the sermon rows of one database into an in-memory list, drops those the current filter
 * rejects and orders the rest. Load clears the list, runs Program.SqlSelectSermons, turns each row
 * into a SermonData through Read and adds it only if IsKept accepts it. Sorting happens once,
 * after every row is read. SortBy and FilterBy are only consulted inside Load, so changing either
 * has no effect on Count or the indexer until Load runs again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using PrisaVan.SermonTracker.Data;

namespace PrisaVan.SermonTracker.Collections
{
    /// <summary>
    /// The sermons of one database, kept by FilterBy and ordered by SortBy when Load reads them.
    /// </summary>
    class SermonDataCollection
    {
        #region Fields
        string _connection;
        List<SermonData> _items = new List<SermonData>();
        SortByType _sortBy = SortByType.Title;
        FilterByType _filterBy = FilterByType.AllSermons;
        #endregion

        #region Constructors
        public SermonDataCollection(string connection)
        {
            _connection = connection;
        }
        #endregion

        #region Properties
        public SortByType SortBy
        {
            get { return _sortBy; }
            set { _sortBy = value; }
        }

        public FilterByType FilterBy
        {
            get { return _filterBy; }
            set { _filterBy = value; }
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public SermonData this[int index]
        {
            get { return _items[index]; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads every sermon, keeps those the filter asks for and orders them.
        /// </summary>
        public void Load()
        {
            SqlCeConnection conn = new SqlCeConnection(_connection);
            SqlCeDataReader reader = null;

            // The list is emptied before the query runs, so if reading fails partway the rows
            // added so far stay in it while the exception propagates.
            _items.Clear();

            try
            {
                conn.Open();

                SqlCeCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Program.SqlSelectSermons;

                // CloseConnection ties the connection to the reader, so closing the reader, here
                // or in the catch, is what closes the connection.
                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                while (reader.Read())
                {
                    SermonData data = Read(reader);

                    if (IsKept(data))
                        _items.Add(data);
                }

                reader.Close();
            }
            catch (Exception e)
            {
                if (reader != null)
                    reader.Close();

                // Any failure from opening, querying or reading reaches the caller as a
                // SermonDataException carrying the original message and the original exception as
                // its inner one.
                throw new SermonDataException(e.Message, e);
            }

            // Title order uses the current culture's string comparison; any other SortBy orders by
            // date, earliest first. For example, dates 2025-12-01, 2026-01-01 and 2026-02-01 sort
            // in that order. List.Sort is not stable, so rows with equal keys may come out in any
            // order.
            if (_sortBy == SortByType.Title)
                _items.Sort((a, b) => string.Compare(a.Title, b.Title, StringComparison.CurrentCulture));
            else
                _items.Sort((a, b) => a.SermonDate.CompareTo(b.SermonDate));
        }
        #endregion

        #region Private Methods
        SermonData Read(SqlCeDataReader reader)
        {
            SermonData data = new SermonData(_connection);

            data.BeginLoad();
            data.ID = (int)reader.GetInt64(Program.OrdinalID);
            data.Title = reader.GetString(Program.OrdinalTitle);
            data.SermonDate = reader.GetDateTime(Program.OrdinalDate);

            // Save writes an empty speaker_oid when there is no speaker.
            string speakerId = reader.IsDBNull(Program.OrdinalSpeakerID) ? string.Empty : reader.GetString(Program.OrdinalSpeakerID);
            // A NULL column is treated the same as an empty string, so SetSpeaker is only called
            // with a non-empty id.
            if (speakerId != string.Empty)
                data.SetSpeaker(speakerId);

            // A NULL scriptures, notes or bookmark column leaves whatever value a new SermonData
            // already holds for that field.
            if (!reader.IsDBNull(Program.OrdinalScriptures))
                data.Scriptures = reader.GetString(Program.OrdinalScriptures);

            if (!reader.IsDBNull(Program.OrdinalNotes))
                data.Notes = reader.GetString(Program.OrdinalNotes);

            if (!reader.IsDBNull(Program.OrdinalBookmarked))
                data.Bookmarked = reader.GetBoolean(Program.OrdinalBookmarked);

            data.EndLoad();

            return data;
        }

        /// <summary>
        /// Bookmarked keeps only bookmarked sermons, WithScriptures and WithNotes keep those whose
        /// text differs from the empty string, and AllSermons or any other value keeps every
        /// sermon.
        /// </summary>
        bool IsKept(SermonData data)
        {
            switch (_filterBy)
            {
                case FilterByType.Bookmarked:
                    return data.Bookmarked;
                case FilterByType.WithScriptures:
                    return data.Scriptures != string.Empty;
                case FilterByType.WithNotes:
                    return data.Notes != string.Empty;
                default:
                    return true;
            }
        }
        #endregion
    }
}
