using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrisaVan.SermonTracker.Tests
{
    /// <summary>
    /// Each test starts on a new database made from the shipped schema and on the sample contacts,
    /// beside the program where it looks for them. The helpers reach the forms' own menus, boxes and
    /// handlers, and answer the dialogs that open while a test runs.
    /// </summary>
    public abstract class AppTest
    {
        protected static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        protected static readonly string ContactsFile = Path.Combine(Folder, "Contacts.txt");

        protected AppTest()
        {
            File.WriteAllText(ContactsFile, "Abbott, Grace\tSpeaker,Family\nBrenner, Paul\tWork\nPastor Tom\tSpeaker\nOrtiz, Elena\t\n");
            File.Delete(Path.Combine(Folder, "SermonTracker.sdf"));
            SqlCeConnection conn = new SqlCeConnection(Program.GetConnectionString());
            conn.Open();
            SqlCeCommand cmd = conn.CreateCommand();
            cmd.CommandText = File.ReadAllText(Path.Combine(Folder, "SermonTracker.sql"));
            cmd.ExecuteNonQuery();
            conn.Close();
            Program.SetRegistryValue(Program.RegDataSortBy, SortByType.Title);
            Program.SetRegistryValue(Program.RegDataFilterBy, FilterByType.AllSermons);
        }

        protected static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        protected static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(owner, args);
        }

        protected static void Click(object form, string menuItem)
        {
            Get<MenuItem>(form, menuItem).PerformClick();
        }

        protected static void Popup(object form, string menuItem)
        {
            Call(Get<MenuItem>(form, menuItem), "OnPopup", EventArgs.Empty);
        }

        /// <summary>
        /// Runs act; each handler in turn is given the next modal window that shows meanwhile (a
        /// dialog or a message box) and answers or closes it. An extra window fails the test.
        /// </summary>
        protected static void WithDialogs(Action act, params Action<Form>[] handlers)
        {
            Queue<Action<Form>> waiting = new Queue<Action<Form>>(handlers);
            HashSet<Form> seen = new HashSet<Form>();
            Exception failure = null;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Modal || !form.Visible || !seen.Add(form))
                        continue;
                    Action<Form> handler = waiting.Count > 0 ? waiting.Dequeue() : null;
                    form.BeginInvoke((Action)delegate
                    {
                        try
                        {
                            if (handler == null)
                                throw new InvalidOperationException("unexpected window: " + MessageText(form));
                            handler(form);
                        }
                        catch (Exception e)
                        {
                            failure = failure ?? e;
                            form.Close();
                        }
                    });
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                timer.Dispose();
            }
            if (failure != null)
                throw new Exception(failure.Message, failure);
            Assert.Empty(waiting);
        }

        /// <summary>
        /// A message box's text (Mono draws it on the box rather than in a label), or a form's title.
        /// </summary>
        protected static string MessageText(Form form)
        {
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text != null ? (string)text.GetValue(form) : form.Text;
        }

        /// <summary>
        /// Answers a message box with the button named after result, such as Yes.
        /// </summary>
        protected static Action<Form> Answer(DialogResult result, Action<string> check)
        {
            return delegate(Form box)
            {
                check(MessageText(box));
                box.Controls.OfType<Button>().First(button => button.Text.Replace("&", "") == result.ToString()).PerformClick();
            };
        }

        /// <summary>
        /// Shows the main window behind the trial dialog, as the program starts, and closes that dialog.
        /// </summary>
        protected static MainForm Start()
        {
            MainForm main = new MainForm();
            WithDialogs(main.Show, about => about.Close());
            return main;
        }

        protected static ListView List(MainForm main)
        {
            return Get<ListView>(main, "lvSermons");
        }

        /// <summary>
        /// Taps a row, which opens its sermon once the tap is handled.
        /// </summary>
        protected static void Tap(MainForm main, int row)
        {
            List(main).Items[row].Selected = true;
            Application.DoEvents();
        }

        protected static string[] Titles(MainForm main)
        {
            return List(main).Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
        }

        protected static Data.SermonData Sermon(string title, string date, string scriptures = "", string notes = "", bool bookmarked = false, string speaker = null)
        {
            Data.SermonData data = new Data.SermonData(Program.GetConnectionString());
            data.Title = title;
            data.SermonDate = DateTime.Parse(date);
            data.Scriptures = scriptures;
            data.Notes = notes;
            data.Bookmarked = bookmarked;
            if (speaker != null)
                data.Speaker = Program.GetSpeaker(speaker);
            data.Save();
            return data;
        }
    }
}
