/*
 * Holds the shared constants, SQL text and helpers that the forms of the SermonTracker Windows
 * Mobile app call, and starts the app by running MainForm. Sermon rows in the SermonData table of
 * a SQL Server CE file beside the executable are read and written with the SQL strings and
 * parameter names below. Speakers are Outlook contacts, looked up by their FileAs value. Settings
 * persist under one current-user registry key, and help opens in peghelp.exe through native
 * CreateProcess.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.WindowsMobile.PocketOutlook;

namespace PrisaVan.SermonTracker
{
    static class Program
    {
        #region General Constants
        /// <summary>
        /// The {0} slot takes the executable's folder from GetConnectionString, so the database
        /// file must sit next to the program.
        /// </summary>
        public const string ConnectionString = @"Data Source=""{0}\SermonTracker.sdf"";Password=""DATABASE_PASSWORD""";
        public const string HelpFilePath = @"file:sermontrackerhelp.htm#{0}";

        /// <summary>
        /// These ordinals follow the column order of SqlSelectSermons, from sermon_id at 0 to
        /// bookmarked at 6; SqlSelectSermon leaves out sermon_id, so its columns sit one lower.
        /// </summary>
        public const int OrdinalID = 0;
        public const int OrdinalSpeakerID = 1;
        public const int OrdinalTitle = 2;
        public const int OrdinalDate = 3;
        public const int OrdinalScriptures = 4;
        public const int OrdinalNotes = 5;
        public const int OrdinalBookmarked = 6;
        #endregion 

        #region Data Constants
        /// <summary>
        /// Each name matches a placeholder in SqlInsertSermon, SqlUpdateSermon or SqlDeleteSermon,
        /// so renaming one here means renaming it in the SQL too.
        /// </summary>
        public const string TrackerParamID = @"@id";
        public const string TrackerParamSpeakerID = @"@speaker_oid";
        public const string TrackerParamTitle = @"@sermon_title";
        public const string TrackerParamDate = @"@sermon_date";
        public const string TrackerParamScriptures = @"@sermon_scripture";
        public const string TrackerParamNotes = @"@sermon_notes";
        public const string TrackerParamBookmarked = @"@bookmarked";
        
        /// <summary>
        /// MAX over an empty table yields SQL NULL, which ADO.NET returns as DBNull rather than a
        /// number.
        /// </summary>
        public const string SqlSelectLastId = "Select max(sermon_id) From SermonData";
        public const string SqlSelectSermons = "Select sermon_id, speaker_oid, sermon_title, sermon_date, sermon_scripture, sermon_notes, bookmarked From SermonData";
        /// <summary>
        /// The id is put into the text with string.Format instead of a parameter, e.g. 12 gives
        /// "... Where sermon_id = 12".
        /// </summary>
        public const string SqlSelectSermon = "Select speaker_oid, sermon_title, sermon_date, sermon_scripture, sermon_notes, bookmarked From SermonData Where sermon_id = {0}";
        public const string SqlInsertSermon = "Insert Into SermonData (speaker_oid, sermon_title, sermon_date, sermon_scripture, sermon_notes, bookmarked) Values (@speaker_oid, @sermon_title, @sermon_date, @sermon_scripture, @sermon_notes, @bookmarked)";
        public const string SqlUpdateSermon = "Update SermonData Set speaker_oid = @speaker_oid, sermon_title = @sermon_title, sermon_date = @sermon_date, sermon_scripture = @sermon_scripture, sermon_notes = @sermon_notes, bookmarked = @bookmarked Where sermon_id = @id";
        public const string SqlDeleteSermon = "Delete From SermonData Where sermon_id = @id";

        #endregion

        #region Categories
        public const string SpeakerCategory = "Speaker";
        #endregion 

        #region String Constants
        public const string Comma = ",";
        public const string DoubleQuote = "\"";
        public const char CommaChar = ',';

        /// <summary>
        /// The value names below are stored under this key in HKEY_CURRENT_USER.
        /// </summary>
        public const string RegAppData = @"Software\PrisaVan\SermonTracker";
        public const string RegDataFilterBy = @"FilterBy";
        public const string RegDataSortBy = @"SortBy";
        public const string RegDataCodeDate = @"CodeDate";
        public const string RegDataCode = @"RegCode"; 
        #endregion

        #region Interop
        [DllImport("coredll.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public extern static int CreateProcess(string ImageName,
                                               string CmdLine,
                                               IntPtr Process,
                                               IntPtr Thread,
                                               bool InheritHandles,
                                               uint Create,
                                               IntPtr Environment,
                                               char[] CurDir,
                                               IntPtr StartInfo,
                                               ref PROCESS_INFORMATION procInfo);

        [DllImport("coredll.dll", SetLastError = true)]
        public extern static bool CloseHandle(IntPtr Handle);

        /// <summary>
        /// The field order matches the native PROCESS_INFORMATION that CreateProcess fills through
        /// the ref argument, so fields must not be reordered or added.
        /// </summary>
        public struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public uint dwProcessId;
            public uint dwThreadId;
        }
        #endregion

        [MTAThread]
        static void Main()
        {
            // Run blocks until MainForm closes, which ends the app.
            Application.Run(new MainForm());
        }

        public static string GetConnectionString()
        {
            // For an executable in \Program Files\SermonTracker the result is Data
            // Source="\Program Files\SermonTracker\SermonTracker.sdf".
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            string connectionString = string.Format(Program.ConnectionString, path);

            return connectionString;
        }

        public static object GetRegistryValue(string name, object defValue)
        {
            RegistryKey key;
            object value;

            // CreateSubKey opens the key or creates it if absent, so even a read leaves the key in
            // place; GetValue returns defValue when the name is not set.
            key = Registry.CurrentUser.CreateSubKey(RegAppData);
            value = key.GetValue(name, defValue);
            key.Close();

            return value;
        }
        
        public static void SetRegistryValue(string name, object value)
        {
            RegistryKey key;

            key = Registry.CurrentUser.CreateSubKey(RegAppData);
            key.SetValue(name, value);
            key.Close();
        }

        public static Contact GetSpeaker(string speakerId)
        {
            using (OutlookSession session = new OutlookSession())
            {
                ContactFolder contacts;
                Contact contact = null;
                // FileAs is the Contact property that speaker ids are matched against.
                PropertyDescriptor propertyDesc = TypeDescriptor.GetProperties(typeof(Contact))["FileAs"];

                contacts = session.Contacts;
                int indexOfSpeaker = contacts.Items.Find(propertyDesc, speakerId);
                // Find returns a negative index when no contact has that FileAs, and the method
                // then returns null.
                if (indexOfSpeaker >= 0)
                {
                    contact = contacts.Items[indexOfSpeaker];
                }

                return contact;
            }
        }

        public static void PaintDialogCaption(Graphics g, string caption, int width)
        {
            // The caption is drawn in 9 pt bold Tahoma at (4, 2), with a rule across the full
            // width at y = 20 beneath it.
            Font tempFont = new Font("Tahoma", 9F, FontStyle.Bold);
            SolidBrush brush = new SolidBrush(SystemColors.ControlText);
            Pen pen = new Pen(Color.Black);

            g.DrawString(caption, tempFont,
                          brush, 4, 2);
            g.DrawLine(pen, 0, 20, width, 20);

            // The following code is explicitly called after all painting has occured 
            // is _very_ important! We need to get rid of these custom objects.
            tempFont.Dispose();
            brush.Dispose();
            pen.Dispose();
        }

        /// <summary>
        /// On Windows a control with no HelpRequested handler hands F1 on to its parent, so the
        /// form's handler answers for every control on it. Mono's controls don't, so the form's
        /// handler is given to each control below it, also to those added later.
        /// </summary>
        public static void HandHelpToControls(Control parent, HelpEventHandler handler)
        {
            // The ControlAdded hook comes first so controls added later, with their own children,
            // also get the handler; each call adds new subscriptions, so calling it twice on one
            // tree makes the handler run twice.
            parent.ControlAdded += delegate(object sender, ControlEventArgs e)
            {
                e.Control.HelpRequested += handler;
                HandHelpToControls(e.Control, handler);
            };
            foreach (Control child in parent.Controls)
            {
                child.HelpRequested += handler;
                HandHelpToControls(child, handler);
            }
        }

        public static void StartHelp(string bookmark)
        {
           PROCESS_INFORMATION info = new PROCESS_INFORMATION();
 
           // With bookmark "add" the command line is "file:sermontrackerhelp.htm#add", so help
           // opens at that anchor.
           CreateProcess("peghelp.exe", string.Format(HelpFilePath, bookmark),
                         IntPtr.Zero, IntPtr.Zero,
                         false, 0, IntPtr.Zero,
                         null, IntPtr.Zero, ref info);
           // The new process's handles are not kept, so they are closed at once.
           CloseHandle(info.hProcess);
           CloseHandle(info.hThread);
        }
    }
}
