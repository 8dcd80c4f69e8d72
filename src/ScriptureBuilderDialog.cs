/*
 * Hosts a text box holding a scripture reference, plus two book pickers that let the user splice a
 * book name into the text at the caret or over the selection. The constructor seeds the text. Load
 * fills both pickers from string resources, raises the soft input panel and leaves both Insert
 * buttons off until a real book is picked. Each Insert button hands its combo's selection to
 * HandleBookInsert, and the Edit menu works directly on the same text box and the clipboard. Done
 * sets an OK result, after which callers read the edited text through Scripture.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace PrisaVan.SermonTracker
{
    public class ScriptureBuilderDialog : Form
    {
        #region Constants
        /// <summary>
        /// This is the blank first entry of both book combos, so index 0 means no book is chosen.
        /// </summary>
        private const string Space = " ";
        /// <summary>
        /// Format for the resource keys: book 1 gives book_1 and book 66 gives book_66.
        /// </summary>
        private const string BookIndex = "book_{0}";
        #endregion

        private System.ComponentModel.IContainer components;

        #region Interface Controls
        private System.Windows.Forms.MainMenu mnuMain;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtScripture;
        private System.Windows.Forms.Label lblBook;
        private System.Windows.Forms.ComboBox cbxOldTestament;
        private System.Windows.Forms.Button cmdInsertOld;
        private Microsoft.WindowsCE.Forms.InputPanel sip;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbxNewTestament;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button cmdInsertNew;
        private System.Windows.Forms.MenuItem mnuDone;
        private System.Windows.Forms.MenuItem mnuEdit;
        private System.Windows.Forms.MenuItem mnuUndo;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem mnuCut;
        private System.Windows.Forms.MenuItem mnuCopy;
        private System.Windows.Forms.MenuItem mnuPaste;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem mnuSelectAll;
        private System.Windows.Forms.MenuItem mnuClear;
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Forms Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptureBuilderDialog));
            this.mnuMain = new System.Windows.Forms.MainMenu();
            this.mnuDone = new System.Windows.Forms.MenuItem();
            this.mnuEdit = new System.Windows.Forms.MenuItem();
            this.mnuUndo = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mnuCut = new System.Windows.Forms.MenuItem();
            this.mnuCopy = new System.Windows.Forms.MenuItem();
            this.mnuPaste = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.mnuSelectAll = new System.Windows.Forms.MenuItem();
            this.mnuClear = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.txtScripture = new System.Windows.Forms.TextBox();
            this.lblBook = new System.Windows.Forms.Label();
            this.cbxOldTestament = new System.Windows.Forms.ComboBox();
            this.cmdInsertOld = new System.Windows.Forms.Button();
            this.sip = new Microsoft.WindowsCE.Forms.InputPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.cbxNewTestament = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmdInsertNew = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.MenuItems.Add(this.mnuDone);
            this.mnuMain.MenuItems.Add(this.mnuEdit);
            // 
            // mnuDone
            // 
            this.mnuDone.Text = "Done";
            this.mnuDone.Click += new System.EventHandler(this.mnuDone_Click);
            // 
            // mnuEdit
            // 
            this.mnuEdit.MenuItems.Add(this.mnuUndo);
            this.mnuEdit.MenuItems.Add(this.menuItem1);
            this.mnuEdit.MenuItems.Add(this.mnuCut);
            this.mnuEdit.MenuItems.Add(this.mnuCopy);
            this.mnuEdit.MenuItems.Add(this.mnuPaste);
            this.mnuEdit.MenuItems.Add(this.menuItem2);
            this.mnuEdit.MenuItems.Add(this.mnuSelectAll);
            this.mnuEdit.MenuItems.Add(this.mnuClear);
            this.mnuEdit.Text = "Edit";
            this.mnuEdit.Popup += new System.EventHandler(this.mnuEdit_Popup);
            // 
            // mnuUndo
            // 
            this.mnuUndo.Text = "Undo";
            this.mnuUndo.Click += new System.EventHandler(this.mnuUndo_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "-";
            // 
            // mnuCut
            // 
            this.mnuCut.Text = "Cut";
            this.mnuCut.Click += new System.EventHandler(this.mnuCut_Click);
            // 
            // mnuCopy
            // 
            this.mnuCopy.Text = "Copy";
            this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
            // 
            // mnuPaste
            // 
            this.mnuPaste.Text = "Paste";
            this.mnuPaste.Click += new System.EventHandler(this.mnuPaste_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "-";
            // 
            // mnuSelectAll
            // 
            this.mnuSelectAll.Text = "Select All";
            this.mnuSelectAll.Click += new System.EventHandler(this.mnuSelectAll_Click);
            // 
            // mnuClear
            // 
            this.mnuClear.Text = "Clear";
            this.mnuClear.Click += new System.EventHandler(this.mnuClear_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(5, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 20);
            this.label1.Text = "Scripture:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtScripture
            // 
            this.txtScripture.Location = new System.Drawing.Point(72, 24);
            this.txtScripture.Name = "txtScripture";
            this.txtScripture.Size = new System.Drawing.Size(165, 21);
            this.txtScripture.TabIndex = 2;
            // 
            // lblBook
            // 
            this.lblBook.Location = new System.Drawing.Point(3, 47);
            this.lblBook.Name = "lblBook";
            this.lblBook.Size = new System.Drawing.Size(33, 20);
            this.lblBook.Text = "Book";
            // 
            // cbxOldTestament
            // 
            this.cbxOldTestament.Location = new System.Drawing.Point(5, 90);
            this.cbxOldTestament.Name = "cbxOldTestament";
            this.cbxOldTestament.Size = new System.Drawing.Size(113, 22);
            this.cbxOldTestament.TabIndex = 5;
            this.cbxOldTestament.SelectedIndexChanged += new System.EventHandler(this.cbxOldTestament_SelectedIndexChanged);
            // 
            // cmdInsertOld
            // 
            this.cmdInsertOld.Location = new System.Drawing.Point(5, 118);
            this.cmdInsertOld.Name = "cmdInsertOld";
            this.cmdInsertOld.Size = new System.Drawing.Size(72, 22);
            this.cmdInsertOld.TabIndex = 6;
            this.cmdInsertOld.Text = "Insert";
            this.cmdInsertOld.Click += new System.EventHandler(this.cmdInsertOld_Click);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 67);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 20);
            this.label3.Text = "Old testament";
            // 
            // cbxNewTestament
            // 
            this.cbxNewTestament.Location = new System.Drawing.Point(125, 90);
            this.cbxNewTestament.Name = "cbxNewTestament";
            this.cbxNewTestament.Size = new System.Drawing.Size(112, 22);
            this.cbxNewTestament.TabIndex = 8;
            this.cbxNewTestament.SelectedIndexChanged += new System.EventHandler(this.cbxNewTestament_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(125, 67);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 20);
            this.label4.Text = "New Testament";
            // 
            // cmdInsertNew
            // 
            this.cmdInsertNew.Location = new System.Drawing.Point(125, 118);
            this.cmdInsertNew.Name = "cmdInsertNew";
            this.cmdInsertNew.Size = new System.Drawing.Size(72, 22);
            this.cmdInsertNew.TabIndex = 9;
            this.cmdInsertNew.Text = "Insert";
            this.cmdInsertNew.Click += new System.EventHandler(this.cmdInsertNew_Click);
            // 
            // ScriptureBuilderDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.cmdInsertNew);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbxNewTestament);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmdInsertOld);
            this.Controls.Add(this.cbxOldTestament);
            this.Controls.Add(this.lblBook);
            this.Controls.Add(this.txtScripture);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mnuMain;
            this.MinimizeBox = false;
            this.Name = "ScriptureBuilderDialog";
            this.Text = "SermonTracker";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ScriptureBuilderDialog_Paint);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ScriptureBuilderDialog_Closing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ScriptureBuilderDialog_HelpRequested);
            this.Load += new System.EventHandler(this.ScriptureBuilderDialog_Load);
            this.ResumeLayout(false);

        }
        #endregion

        public ScriptureBuilderDialog(string scripture)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            Program.HandHelpToControls(this, this.ScriptureBuilderDialog_HelpRequested);

            txtScripture.Text = scripture;
        }

        /// <summary>
        /// Reads and writes the text box directly, so the value reflects every edit made while the
        /// dialog was open.
        /// </summary>
        public string Scripture
        {
            get
            {
                return txtScripture.Text;
            }
            set
            {
                txtScripture.Text = value;
            }
        }
        #region Private Methods
        /// <summary>
        /// Books are numbered continuously across both lists: the Old Testament takes keys 1 to 39
        /// and the New Testament 40 to 66. So New Testament combo index 1 is book_40 and index 27
        /// is book_66. Clearing first keeps repeat calls from duplicating entries.
        /// </summary>
        private void PopulateBookList()
        {
            cbxOldTestament.Items.Clear();
            cbxOldTestament.Items.Add(Space);
            int i;
            for (i = 1; i <= 39; i++)
            {
                cbxOldTestament.Items.Add (Properties.Resources.ResourceManager.GetString(string.Format(BookIndex,i)));
            }
            cbxNewTestament.Items.Clear();
            cbxNewTestament.Items.Add(Space);
            for (i = 40; i <= 66; i++)
            {
                cbxNewTestament.Items.Add(Properties.Resources.ResourceManager.GetString(string.Format(BookIndex, i)));
            }
       }
        #endregion


        #region Events

        private void ScriptureBuilderDialog_Load(object sender, System.EventArgs e)
        {
            // The soft input panel is enabled here and disabled again in Closing.
            sip.Enabled = true;
            PopulateBookList();
            txtScripture.Focus();
            // The selection starts after the existing text, so an Insert with nothing selected
            // places the book at the end.
            int i = txtScripture.TextLength;
            txtScripture.Select(i, i);
            // Both Insert buttons stay off until a SelectedIndexChanged handler sees a real book.
            cmdInsertNew.Enabled = false;
            cmdInsertOld.Enabled = false;
        }

        private void ScriptureBuilderDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            sip.Enabled = false;
        }

        private void cmdInsertOld_Click(object sender, System.EventArgs e)
        {
            HandleBookInsert((string)cbxOldTestament.SelectedItem);
        }

        private void cmdInsertNew_Click(object sender, System.EventArgs e)
        {
            HandleBookInsert((string) cbxNewTestament.SelectedItem);
        }

        private void cbxOldTestament_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Index 0 is the blank placeholder, so only a real book enables Insert.
            cmdInsertOld.Enabled = (cbxOldTestament.SelectedIndex > 0);
        }

        private void cbxNewTestament_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            cmdInsertNew.Enabled = (cbxNewTestament.SelectedIndex > 0);
        }

        private void ScriptureBuilderDialog_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Program.PaintDialogCaption(e.Graphics, Properties.Resources.ScriptureBuilderCaption, this.ClientSize.Width);
            // Draws a gray rule 10 pixels below the top of the Book label, from the label's right
            // edge to the form's right edge. With the label at 47, the line runs at y 57.
            int yAxis = lblBook.Top + 10;
            Pen pen = new Pen(Color.Gray);
            e.Graphics.DrawLine(pen, lblBook.Right, yAxis, this.ClientSize.Width, yAxis);
            pen.Dispose();
        }
        private void mnuDone_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// Replaces the selection when there is one; otherwise inserts at SelectionStart. With text
        /// 3:16 and the caret at 0, inserting John gives John3:16, because no space is added.
        /// </summary>
        private void HandleBookInsert(string book)
        {
            if (txtScripture.SelectedText != string.Empty)
            {
                txtScripture.SelectedText = book;
            }
            else
            {
                string scripture = txtScripture.Text;
                txtScripture.Text = scripture.Insert(txtScripture.SelectionStart, book);
            }
        }

        private void mnuEdit_Popup(object sender, System.EventArgs e)
        {
            // Each Edit item takes its state from the text box when the menu opens. Cut and Copy
            // need a selection, Paste needs string data on the clipboard, and Clear needs any
            // text.
            mnuUndo.Enabled = txtScripture.CanUndo;
            bool enable = (txtScripture.SelectedText != string.Empty);
            mnuCut.Enabled = enable;
            mnuCopy.Enabled = enable;
            IDataObject objData = Clipboard.GetDataObject();
            if (objData != null)
            {
                // The true argument also accepts clipboard data that can be converted to a string.
                enable = objData.GetDataPresent(DataFormats.StringFormat, true);
            }
            else
            {
                enable = false;
            }
            mnuPaste.Enabled = enable;
            mnuClear.Enabled = (txtScripture.TextLength > 0);
        }

        private void mnuUndo_Click(object sender, System.EventArgs e)
        {
            txtScripture.Undo();
        }

        private void mnuCut_Click(object sender, System.EventArgs e)
        {
            mnuCopy_Click(sender, e);
            // Cut is enabled only with a selection, so Clear removes just that text.
            mnuClear_Click(sender, e);
        }

        private void mnuCopy_Click(object sender, System.EventArgs e)
        {
            // Copies only the selected text.
            Clipboard.SetDataObject(txtScripture.SelectedText);
        }

        private void mnuPaste_Click(object sender, System.EventArgs e)
        {
            IDataObject clipData = Clipboard.GetDataObject();
            // Replaces any selection with the clipboard text, or inserts it at the caret when
            // nothing is selected.
            txtScripture.SelectedText = (string)clipData.GetData(DataFormats.StringFormat, true);
        }

        private void mnuSelectAll_Click(object sender, System.EventArgs e)
        {
            txtScripture.SelectAll();
        }

        private void mnuClear_Click(object sender, System.EventArgs e)
        {
            // With a selection, only that text is removed; otherwise the whole box is emptied.
            if (txtScripture.SelectedText != string.Empty)
            {
                txtScripture.SelectedText = string.Empty;
            }
            else
            {
                txtScripture.Text = string.Empty;
            }
        }

        private void ScriptureBuilderDialog_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            Program.StartHelp("builderDlg");
        }
        #endregion

    }
}
