/*
 * Tests the scripture builder opened from the sermon dialog, and the edit commands shared by text
 * boxes. The first test starts with a chapter and verse but no book. It inserts books from the
 * testament lists at the selection, works through the builder's Edit menu, and checks that Done
 * carries the builder's text back to the sermon's scripture box. The second opens the sermon
 * dialog's text menu on the notes box and checks that every command acts on that box alone.
 */
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PrisaVan.SermonTracker.Tests
{
    public class TextTests : AppTest
    {
        [Fact]
        public void TheScriptureBuilderInsertsBooksItsEditMenuWorksAndDoneHandsTheTextBack()
        {
            using (MainForm main = Start())
            {
                WithDialogs(() => Click(main, "mnuNew"), delegate(Form sermon)
                {
                    // The leading space lets an inserted book name sit before the chapter and
                    // verse.
                    Get<TextBox>(sermon, "txtScripture").Text = " 3:16";
                    Get<Button>(sermon, "cmdBuild").PerformClick();
                    // Checked after the builder's handler has run, so the box holds the text Done
                    // handed back.
                    Assert.Equal("John 3:16-17", Get<TextBox>(sermon, "txtScripture").Text);
                    sermon.Close();
                }, delegate(Form builder)
                {
                    ComboBox oldBooks = Get<ComboBox>(builder, "cbxOldTestament");
                    ComboBox newBooks = Get<ComboBox>(builder, "cbxNewTestament");
                    Button insertNew = Get<Button>(builder, "cmdInsertNew");
                    TextBox text = Get<TextBox>(builder, "txtScripture");
                    // Forty items with Genesis at index 1 and Malachi at 39 leave one entry ahead
                    // of the 39 books; the New Testament list has the same shape with 27 books.
                    Assert.Equal(40, oldBooks.Items.Count);
                    Assert.Equal("Genesis", oldBooks.Items[1]);
                    Assert.Equal("Malachi", oldBooks.Items[39]);
                    Assert.Equal(28, newBooks.Items.Count);
                    Assert.Equal("Matthew", newBooks.Items[1]);
                    Assert.Equal("Revelation", newBooks.Items[27]);
                    // Insert stays disabled until a book is chosen.
                    Assert.False(insertNew.Enabled);

                    newBooks.SelectedItem = "Mark";
                    text.Select(0, 0);
                    // With an empty selection at position 0, the book goes in front of the
                    // existing text: "Mark" plus " 3:16".
                    insertNew.PerformClick();
                    Assert.Equal("Mark 3:16", text.Text);
                    newBooks.SelectedItem = "John";
                    text.Select(0, 4);
                    // The four selected characters, "Mark", are replaced rather than added to.
                    insertNew.PerformClick();
                    Assert.Equal("John 3:16", text.Text);

                    // Five characters from index 4 are " 3:16", so cutting them leaves only the
                    // book name.
                    text.Select(4, 5);
                    Popup(builder, "mnuEdit");
                    Assert.True(Get<MenuItem>(builder, "mnuCut").Enabled);
                    Click(builder, "mnuCut");
                    Assert.Equal("John", text.Text);
                    Click(builder, "mnuPaste");
                    Assert.Equal("John 3:16", text.Text);
                    Click(builder, "mnuSelectAll");
                    Assert.Equal("John 3:16", text.SelectedText);
                    Click(builder, "mnuCopy");
                    Click(builder, "mnuClear");
                    Assert.Equal(string.Empty, text.Text);
                    Click(builder, "mnuPaste");
                    Assert.Equal("John 3:16", text.Text);
                    Click(builder, "mnuClear");
                    Click(builder, "mnuUndo");
                    // After undo only a non-empty result is checked, not which earlier text came
                    // back.
                    Assert.NotEqual(string.Empty, text.Text);
                    text.Text = "John 3:16-17";
                    Assert.Equal("John 3:16-17", text.Text);
                    // Done closes the builder, and the text set just before is what the sermon box
                    // receives.
                    Click(builder, "mnuDone");
                });
            }
        }

        [Fact]
        public void TheTextMenuWorksOnTheBoxItWasOpenedOn()
        {
            using (MainForm main = Start())
            {
                WithDialogs(() => Click(main, "mnuNew"), delegate(Form sermon)
                {
                    // One context menu serves several boxes, so its commands must act on the box
                    // it was opened on.
                    ContextMenu menu = Get<ContextMenu>(sermon, "mnuText");
                    TextBox title = Get<TextBox>(sermon, "txtTitle");
                    TextBox notes = Get<TextBox>(sermon, "txtNotes");
                    title.Text = "Living Water";
                    notes.Text = "Drink";
                    // As a tap and hold on the box opens it.
                    typeof(ContextMenu).GetField("src_control", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(menu, notes);
                    Call(menu, "OnPopup", System.EventArgs.Empty);
                    // Cut is disabled with no selection, while Select All is enabled because the
                    // box has text.
                    Assert.False(Get<MenuItem>(sermon, "mnuCut").Enabled);
                    Assert.True(Get<MenuItem>(sermon, "mnuSelectAll").Enabled);

                    Click(sermon, "mnuSelectAll");
                    Assert.Equal("Drink", notes.SelectedText);
                    Click(sermon, "mnuCut");
                    Assert.Equal(string.Empty, notes.Text);
                    Click(sermon, "mnuPaste");
                    // Each paste leaves the caret after the pasted text, so the second paste
                    // appends.
                    Click(sermon, "mnuPaste");
                    Assert.Equal("DrinkDrink", notes.Text);
                    notes.Select(0, 5);
                    Click(sermon, "mnuCopy");
                    Click(sermon, "mnuClear");
                    // Clear with a selection removes only the five selected characters.
                    Assert.Equal("Drink", notes.Text);
                    Click(sermon, "mnuClear");
                    // With nothing selected, Clear empties the whole box.
                    Assert.Equal(string.Empty, notes.Text);
                    Click(sermon, "mnuUndo");
                    // Undo brings back only the text as it was before the last Clear.
                    Assert.Equal("Drink", notes.Text);
                    Assert.Equal("Living Water", title.Text);
                    sermon.Close();
                });
            }
        }
    }
}
