-- The table SermonTracker.sdf holds; the build makes the database from this file with sqlite3.
CREATE TABLE SermonData (
    sermon_id INTEGER PRIMARY KEY,
    speaker_oid NVARCHAR(100),
    sermon_title NVARCHAR(100) NOT NULL,
    sermon_date DATETIME NOT NULL,
    sermon_scripture NVARCHAR(80),
    sermon_notes NTEXT,
    bookmarked BIT NOT NULL DEFAULT 0
);
