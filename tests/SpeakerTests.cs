/*
 * Drives the Speakers dialog and the sermon dialog's speaker box against the contacts file. Each
 * speaker panel has an Add or Remove button, and the tests press those buttons by index and then
 * read the contacts file to see which categories were written. Panels is called again after each
 * press, so an index always names a panel in name order. Other checks cover when the menu's bulk
 * commands are enabled, and whether the sermon dialog keeps its choices after Speakers adds a
 * contact.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PrisaVan.SermonTracker.Tests
{
    public class SpeakerTests : AppTest
    {
        static SpeakerPanel[] Panels(Form speakers)
        {
            // Sorting by name makes an index name a fixed contact, whatever order the panel holds
            // its controls in.
            return Get<Panel>(speakers, "pnlSpeakers").Controls.OfType<SpeakerPanel>().OrderBy(panel => panel.SpeakerName).ToArray();
        }

        static string Listed(Form speakers)
        {
            // Gives each panel as its name and button operation joined by "; ", so one assertion
            // covers the whole dialog.
            return string.Join("; ", Panels(speakers).Select(panel => panel.SpeakerName + " " + panel.Operation));
        }

        static void Press(SpeakerPanel panel)
        {
            Get<Button>(panel, "cmdOperation").PerformClick();
        }

        [Fact]
        public void SpeakersListsEveryContactOnceAndAddOrRemoveChangesItsCategories()
        {
            using (MainForm main = Start())
            {
                WithDialogs(() => Click(main, "mnuSpeakers"), delegate(Form speakers)
                {
                    Assert.Equal("Abbott, Grace Remove; Brenner, Paul Add; Ortiz, Elena Add; Pastor Tom Remove", Listed(speakers));
                    // Index 1 starts as Add and index 0 as Remove, so these presses put one
                    // contact into Speaker and take the first one out.
                    Press(Panels(speakers)[1]);
                    Press(Panels(speakers)[0]);
                    // The file keeps its own line order rather than the sorted panel order, and a
                    // contact with no categories still ends its line with a tab.
                    Assert.Equal("Abbott, Grace\tFamily\nBrenner, Paul\tWork,Speaker\nPastor Tom\tSpeaker\nOrtiz, Elena\t\n", File.ReadAllText(ContactsFile));
                    Press(Panels(speakers)[1]);
                    // Pressing index 1 again takes back the Speaker category it just gained; only
                    // the first two lines are checked.
                    Assert.StartsWith("Abbott, Grace\tFamily\nBrenner, Paul\tWork\n", File.ReadAllText(ContactsFile));

                    // After the refresh the first panel offers Add, so the listing follows the
                    // categories now in the file.
                    Click(speakers, "mnuRefresh");
                    Assert.Equal("Abbott, Grace Add; Brenner, Paul Add; Ortiz, Elena Add; Pastor Tom Remove", Listed(speakers));
                    speakers.Close();
                });
            }
        }

        [Fact]
        public void AddAllAndRemoveAllDoWhatTheySayAndAreOfferedOnlyWhenSomePanelCan()
        {
            using (MainForm main = Start())
            {
                WithDialogs(() => Click(main, "mnuSpeakers"), delegate(Form speakers)
                {
                    MenuItem addAll = Get<MenuItem>(speakers, "mnuAddAll");
                    MenuItem removeAll = Get<MenuItem>(speakers, "mnuRemoveAll");
                    Popup(speakers, "mnuMenu");
                    // Each check follows a Popup, so the states asserted are those the menu has
                    // once opened.
                    Assert.True(addAll.Enabled && removeAll.Enabled);

                    addAll.PerformClick();
                    Assert.All(File.ReadAllLines(ContactsFile), line => Assert.Contains("Speaker", line));
                    Popup(speakers, "mnuMenu");
                    Assert.False(addAll.Enabled);
                    Assert.True(removeAll.Enabled);

                    removeAll.PerformClick();
                    Assert.DoesNotContain("Speaker", File.ReadAllText(ContactsFile));
                    // Removing all drops only the Speaker category and leaves a contact's other
                    // categories on its line.
                    Assert.Contains("Abbott, Grace\tFamily\n", File.ReadAllText(ContactsFile));
                    Popup(speakers, "mnuMenu");
                    Assert.True(addAll.Enabled);
                    Assert.False(removeAll.Enabled);
                    speakers.Close();
                });
            }
        }

        [Fact]
        public void TheSpeakerBoxOffersTheContactsInCategorySpeakerAlsoAfterSpeakers()
        {
            using (MainForm main = Start())
            {
                WithDialogs(() => Click(main, "mnuNew"), delegate(Form sermon)
                {
                    ComboBox speaker = Get<ComboBox>(sermon, "cbxSpeaker");
                    Assert.Equal(new[] { "", "Abbott, Grace", "Pastor Tom" }, speaker.Items.Cast<object>().Select(item => item.ToString()));
                    Get<TextBox>(sermon, "txtTitle").Text = "Chosen";
                    speaker.SelectedIndex = 2;
                    Click(sermon, "mnuSpeakers");
                    // The press in the Speakers handler adds a contact, which now appears among
                    // the others in name order.
                    Assert.Equal(new[] { "", "Abbott, Grace", "Brenner, Paul", "Pastor Tom" }, speaker.Items.Cast<object>().Select(item => item.ToString()));
                    // The title and speaker chosen before Speakers stay, and are saved on close.
                    Assert.Equal("Pastor Tom", speaker.SelectedItem.ToString());
                    sermon.Close();
                }, delegate(Form speakers)
                {
                    Press(Panels(speakers)[1]);
                    speakers.Close();
                });
                Assert.Equal(new[] { "Chosen" }, Titles(main));
                // The saved sermon keeps the speaker picked at index 2 before Speakers was opened.
                Assert.Equal("Pastor Tom", ((Data.SermonData)List(main).Items[0].Tag).Speaker.FileAs);
            }
        }
    }
}
