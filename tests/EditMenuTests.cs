/*
 * Drives the main window's Edit menu against seeded sermons. The tests tick rows, open the menu to
 * see which items it enables, select all or clear, delete ticked rows after a confirmation, and
 * copy, cut and paste whole sermons through the clipboard. Each test seeds rows with Sermon, opens
 * the main window with Start and reaches menu items by their field names.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PrisaVan.SermonTracker.Tests
{
    public class EditMenuTests : AppTest
    {
        [Fact]
        public void SelectAllAndClearTickAndUntickEveryRowAndSetWhatTheMenuOffers()
        {
            Sermon("One", "2026-01-01");
            Sermon("Two", "2026-01-02");
            using (MainForm main = Start())
            {
                // The clipboard is emptied first so Paste has nothing to offer. Enabled is only
                // checked after Popup, because the menu's popup handler sets it.
                Clipboard.Clear();
                Popup(main, "mnuEdit");
                Assert.False(Get<MenuItem>(main, "mnuPaste").Enabled);
                Click(main, "mnuSelectAll");
                Assert.All(List(main).Items.Cast<ListViewItem>(), item => Assert.True(item.Checked));
                Popup(main, "mnuEdit");
                Assert.True(Get<MenuItem>(main, "mnuDelete").Enabled);
                Assert.True(Get<MenuItem>(main, "mnuCopy").Enabled);
                // With every row ticked, Select All is turned off while Delete and Copy are
                // offered.
                Assert.False(Get<MenuItem>(main, "mnuSelectAll").Enabled);

                Click(main, "mnuClear");
                Assert.All(List(main).Items.Cast<ListViewItem>(), item => Assert.False(item.Checked));
                Popup(main, "mnuEdit");
                Assert.False(Get<MenuItem>(main, "mnuDelete").Enabled);
                Assert.False(Get<MenuItem>(main, "mnuCut").Enabled);
                Assert.True(Get<MenuItem>(main, "mnuSelectAll").Enabled);
            }
        }

        [Fact]
        public void DeleteRemovesTheTickedRowsOnlyWhenTheQuestionIsAnsweredYes()
        {
            Sermon("One", "2026-01-01");
            Sermon("Two", "2026-01-02");
            Sermon("Three", "2026-01-03");
            using (MainForm main = Start())
            {
                List(main).Items[0].Checked = true;
                List(main).Items[2].Checked = true;
                // Two rows are ticked, so the question is DeleteText formatted with 2. Answering
                // No leaves all three rows.
                WithDialogs(() => Click(main, "mnuDelete"), Answer(DialogResult.No, text => Assert.Equal(string.Format(Properties.Resources.DeleteText, 2), text)));
                Assert.Equal(3, List(main).Items.Count);

                // Under title order the rows read One, Three, Two, so rows 0 and 2 are One and
                // Two, and a Yes leaves only Three.
                List(main).Items[0].Checked = true;
                List(main).Items[2].Checked = true;
                WithDialogs(() => Click(main, "mnuDelete"), Answer(DialogResult.Yes, text => { }));
                Assert.Equal(new[] { "Three" }, Titles(main));
            }
        }

        [Fact]
        public void CopyCutAndPasteMoveAWholeSermonThroughTheClipboard()
        {
            Data.SermonData data = Sermon("Bread of Life", "2026-04-05", "John 6:35", "Never hunger", true, "Pastor Tom");
            using (MainForm main = Start())
            {
                List(main).Items[0].Checked = true;
                Click(main, "mnuCopy");
                // Pasting saves a new sermon, so both rows show the title while their IDs differ.
                // The copy is found as the row whose ID is not the original's.
                Click(main, "mnuPaste");
                Assert.Equal(new[] { "Bread of Life", "Bread of Life" }, Titles(main));
                Data.SermonData copy = List(main).Items.Cast<ListViewItem>().Select(item => (Data.SermonData)item.Tag).Single(item => item.ID != data.ID);
                Assert.Equal("John 6:35", copy.Scriptures);
                Assert.Equal("Never hunger", copy.Notes);
                Assert.True(copy.Bookmarked);
                // The dates are compared as the text ToString gives, so only the parts that text
                // shows must match.
                Assert.Equal(data.SermonDate.ToString(), copy.SermonDate.ToString());
                Assert.Equal("Pastor Tom", copy.Speaker.FileAs);

                Click(main, "mnuSelectAll");
                // Cut removes the only ticked row. The paste after it brings the sermon back from
                // the clipboard, added beside the existing one.
                Click(main, "mnuCut");
                Assert.Equal(new[] { "Bread of Life" }, Titles(main));
                Click(main, "mnuPaste");
                Assert.Equal(new[] { "Bread of Life", "Bread of Life" }, Titles(main));
            }
        }

        [Fact]
        public void PasteOfTextWithAnotherNumberOfFieldsChangesNothing()
        {
            Sermon("Bread of Life", "2026-04-05", speaker: "Abbott, Grace");
            using (MainForm main = Start())
            {
                // The speaker's name holds a comma, so the copied text has seven fields.
                List(main).Items[0].Checked = true;
                Click(main, "mnuCopy");
                // Because the comma in the speaker's name gives one field more than a sermon's
                // text has, this paste adds no row.
                Click(main, "mnuPaste");
                // Text with just two fields is refused the same way, so the list still holds the
                // single sermon.
                Clipboard.SetDataObject("\"Title\",\"Notes\"");
                Click(main, "mnuPaste");
                Assert.Equal(new[] { "Bread of Life" }, Titles(main));
            }
        }
    }
}
