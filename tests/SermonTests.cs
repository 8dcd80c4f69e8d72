/*
 * Exercises the sermon window and SermonData against a fresh database. The tests cover creating a
 * sermon, editing one opened from its row, New inside the sermon window, sort and filter choices
 * kept across a restart, direct save, load, update and delete, and a speaker whose contact has
 * gone. Window tests run the form's own handlers inside WithDialogs. Its delegates answer the
 * sermon window and any message box in the order they open, so a question the test does not expect
 * fails it. Loaded rereads a sermon by id, so assertions check what was stored rather than the
 * object on screen.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Xunit;

namespace PrisaVan.SermonTracker.Tests
{
    public class SermonTests : AppTest
    {
        /// <summary>
        /// Each call builds a separate SermonData and loads it. For an id with no row, the delete
        /// test shows the ID left at 0.
        /// </summary>
        static Data.SermonData Loaded(int id)
        {
            Data.SermonData data = new Data.SermonData(Program.GetConnectionString());
            data.Load(id);
            return data;
        }

        [Fact]
        public void NewSermonOpensWithNoTitleSelectedAndSavesEveryFieldOnClose()
        {
            // A time of day is included so the test shows the whole date and time surviving the
            // save, not just the date.
            DateTime date = new DateTime(2026, 3, 1, 10, 0, 0);
            using (MainForm main = Start())
            {
                WithDialogs(() => Click(main, "mnuNew"), delegate(Form sermon)
                {
                    TextBox title = Get<TextBox>(sermon, "txtTitle");
                    // A new sermon's title box holds NoTitle already selected, so typing replaces
                    // it.
                    Assert.Equal(Properties.Resources.NoTitle, title.SelectedText);
                    title.Text = "Grace Abounds";
                    Get<TextBox>(sermon, "txtScripture").Text = "Romans 5:20";
                    Get<DateTimePicker>(sermon, "dtpSermon").Value = date;
                    Get<CheckBox>(sermon, "chkBookmark").Checked = true;
                    Get<TextBox>(sermon, "txtNotes").Text = "Where sin increased";
                    ComboBox speaker = Get<ComboBox>(sermon, "cbxSpeaker");
                    // The speaker is picked by its ToString text, which the contact store gives as
                    // FileAs.
                    speaker.SelectedItem = speaker.Items.Cast<object>().First(item => item.ToString() == "Pastor Tom");
                    // Only one handler is queued, so closing must save without asking. A save
                    // question here would be an unexpected window.
                    sermon.Close();
                });
                ListViewItem row = List(main).Items.Cast<ListViewItem>().Single();
                Assert.Equal("Grace Abounds", row.Text);
                // The second column shows the sermon date in short date form.
                Assert.Equal(date.ToShortDateString(), row.SubItems[1].Text);

                Data.SermonData saved = Loaded(((Data.SermonData)row.Tag).ID);
                Assert.Equal("Grace Abounds", saved.Title);
                Assert.Equal("Romans 5:20", saved.Scriptures);
                Assert.Equal(date, saved.SermonDate);
                Assert.True(saved.Bookmarked);
                Assert.Equal("Where sin increased", saved.Notes);
                Assert.Equal("Pastor Tom", saved.Speaker.FileAs);
            }
        }

        [Fact]
        public void OpeningARowShowsItAsSavedSavesEditsAndNotAnEmptiedTitle()
        {
            Data.SermonData data = Sermon("Salt and Light", "2026-02-01", "Matthew 5:13", "Be seen", true, "Abbott, Grace");
            using (MainForm main = Start())
            {
                WithDialogs(() => Tap(main, 0), delegate(Form sermon)
                {
                    Assert.Equal("Salt and Light", Get<TextBox>(sermon, "txtTitle").Text);
                    Assert.Equal("Matthew 5:13", Get<TextBox>(sermon, "txtScripture").Text);
                    Assert.Equal("Be seen", Get<TextBox>(sermon, "txtNotes").Text);
                    Assert.Equal(new DateTime(2026, 2, 1), Get<DateTimePicker>(sermon, "dtpSermon").Value.Date);
                    Assert.True(Get<CheckBox>(sermon, "chkBookmark").Checked);
                    Assert.Equal("Abbott, Grace", Get<ComboBox>(sermon, "cbxSpeaker").SelectedItem.ToString());
                    Get<TextBox>(sermon, "txtTitle").Text = "Salt of the Earth";
                    sermon.Close();
                });
                Assert.Equal(new[] { "Salt of the Earth" }, Titles(main));

                WithDialogs(() => Tap(main, 0), delegate(Form sermon)
                {
                    // With the title emptied, closing saves nothing. The old title stays in the
                    // list and the notes typed here are not stored.
                    Get<TextBox>(sermon, "txtTitle").Text = string.Empty;
                    Get<TextBox>(sermon, "txtNotes").Text = "Lost";
                    sermon.Close();
                });
                Assert.Equal(new[] { "Salt of the Earth" }, Titles(main));
                Assert.Equal("Be seen", Loaded(data.ID).Notes);

                // A change of the date alone, or of the bookmark alone, is an edit too.
                WithDialogs(() => Tap(main, 0), delegate(Form sermon)
                {
                    Get<DateTimePicker>(sermon, "dtpSermon").Value = new DateTime(2026, 2, 8);
                    sermon.Close();
                });
                // Only the date part is compared, since the picker was set to midnight of the new
                // day.
                Assert.Equal(new DateTime(2026, 2, 8), Loaded(data.ID).SermonDate.Date);
                WithDialogs(() => Tap(main, 0), delegate(Form sermon)
                {
                    Get<CheckBox>(sermon, "chkBookmark").Checked = false;
                    sermon.Close();
                });
                Assert.False(Loaded(data.ID).Bookmarked);
            }
        }

        [Fact]
        public void NewInsideTheSermonWindowAsksToSaveAChangedSermonThenStartsABlankOne()
        {
            using (MainForm main = Start())
            {
                WithDialogs(() => Click(main, "mnuNew"), delegate(Form sermon)
                {
                    Get<TextBox>(sermon, "txtTitle").Text = "First Fruits";
                    Get<TextBox>(sermon, "txtNotes").Text = "Give";
                    Get<ComboBox>(sermon, "cbxSpeaker").SelectedIndex = 1;
                    // The title, notes and speaker were changed, so New asks SaveText. The one Yes
                    // answer queued for this test is used here, and the saved sermon shows in the
                    // main list afterwards.
                    Click(sermon, "mnuNew");
                    Assert.Equal(Properties.Resources.NoTitle, Get<TextBox>(sermon, "txtTitle").Text);
                    Assert.Equal(string.Empty, Get<TextBox>(sermon, "txtNotes").Text);
                    Assert.Equal(string.Empty, Get<ComboBox>(sermon, "cbxSpeaker").Text);
                    // Unchanged, the blank sermon is not asked about; nor is one whose title is emptied.
                    Click(sermon, "mnuNew");
                    Get<TextBox>(sermon, "txtTitle").Text = string.Empty;
                    Click(sermon, "mnuNew");
                    // Neither New call after the first raises a question, because no second answer
                    // is queued. A title emptied before New still yields a fresh NoTitle sermon.
                    Assert.Equal(Properties.Resources.NoTitle, Get<TextBox>(sermon, "txtTitle").Text);
                    sermon.Close();
                }, Answer(DialogResult.Yes, text => Assert.Equal(Properties.Resources.SaveText, text)));
                Assert.Equal(new[] { "First Fruits" }, Titles(main));
            }
        }

        [Fact]
        public void SortByTitleOrDateOrdersTheListAndSurvivesARestart()
        {
            Sermon("Beta", "2026-01-01");
            Sermon("Alpha", "2026-02-01");
            Sermon("Gamma", "2025-12-01");
            using (MainForm main = Start())
            {
                // The AppTest constructor resets the stored sort to Title, so the first window
                // lists alphabetically.
                Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, Titles(main));
                Click(main, "mnuDate");
                // Date order is earliest first: Gamma on 2025-12-01, Beta on 2026-01-01, Alpha on
                // 2026-02-01.
                Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, Titles(main));
            }
            // The second window is built within the same test, so it reads the date sort stored by
            // the first and ticks mnuDate.
            using (MainForm main = Start())
            {
                Assert.True(Get<MenuItem>(main, "mnuDate").Checked);
                Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, Titles(main));
                Click(main, "mnuTitle");
                Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, Titles(main));
            }
        }

        [Fact]
        public void FilterByShowsOnlyThoseSermonsAndSurvivesARestart()
        {
            Sermon("Marked", "2026-01-01", bookmarked: true);
            Sermon("Read", "2026-01-02", scriptures: "Psalm 23");
            Sermon("Noted", "2026-01-03", notes: "Still waters");
            Sermon("Plain", "2026-01-04");
            using (MainForm main = Start())
            {
                // Each filter replaces the previous one rather than combining with it, so only the
                // one sermon with that field shows each time.
                Click(main, "mnuBookmarked");
                Assert.Equal(new[] { "Marked" }, Titles(main));
                Click(main, "mnuScriptures");
                Assert.Equal(new[] { "Read" }, Titles(main));
                Click(main, "mnuNotes");
                Assert.Equal(new[] { "Noted" }, Titles(main));
            }
            using (MainForm main = Start())
            {
                Assert.True(Get<MenuItem>(main, "mnuNotes").Checked);
                Assert.False(Get<MenuItem>(main, "mnuAllSermons").Checked);
                Assert.Equal(new[] { "Noted" }, Titles(main));
                Click(main, "mnuAllSermons");
                // Back on all sermons, the stored title sort lists the four alphabetically.
                Assert.Equal(new[] { "Marked", "Noted", "Plain", "Read" }, Titles(main));
            }
        }

        [Fact]
        public void SermonDataSavesLoadsUpdatesAndDeletesRows()
        {
            Data.SermonData first = Sermon("One", "2026-01-01", "John 1", "In the beginning", true, "Pastor Tom");
            Data.SermonData second = Sermon("Two", "2026-01-02");
            // Two saves in a row on the fresh database get consecutive IDs, and a saved sermon is
            // no longer dirty.
            Assert.Equal(first.ID + 1, second.ID);
            Assert.False(first.IsDirty);

            Data.SermonData loaded = Loaded(first.ID);
            Assert.Equal("One", loaded.Title);
            Assert.Equal("John 1", loaded.Scriptures);
            Assert.Equal("In the beginning", loaded.Notes);
            Assert.True(loaded.Bookmarked);
            Assert.Equal("Pastor Tom", loaded.Speaker.FileAs);

            loaded.Title = "One Again";
            // Clearing the speaker and saving keeps the same ID, and the sermon then loads with no
            // speaker.
            loaded.Speaker = null;
            loaded.Save();
            Assert.Equal(first.ID, loaded.ID);
            Assert.Equal("One Again", Loaded(first.ID).Title);
            Assert.Null(Loaded(first.ID).Speaker);

            // Delete returns true and resets the object's ID to 0. Loading the deleted id leaves
            // the ID at 0, and deleting it again through the static overload returns false. The
            // other sermon is untouched.
            Assert.True(loaded.Delete());
            Assert.Equal(0, loaded.ID);
            Assert.Equal(0, Loaded(first.ID).ID);
            Assert.False(Data.SermonData.Delete(Program.GetConnectionString(), first.ID));
            Assert.Equal("Two", Loaded(second.ID).Title);
        }

        [Fact]
        public void ASpeakerWhoseContactIsGoneLoadsAsNone()
        {
            Data.SermonData data = Sermon("Farewell", "2026-01-01", speaker: "Brenner, Paul");
            // The contacts file is rewritten without the saved speaker. The contact store reads
            // the file each time it is asked, so the next load finds no match and the speaker
            // comes back null.
            System.IO.File.WriteAllText(ContactsFile, "Abbott, Grace\tSpeaker\n");
            Assert.Null(Loaded(data.ID).Speaker);
        }
    }
}
