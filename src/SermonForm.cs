/*
 * Edits one sermon record held in a SermonData object given to the constructor. Load opens an
 * Outlook session, fills the speaker box from contacts carrying the speaker category, and copies
 * the record into the controls. The session must exist before PopulateSpeakers runs, and it is
 * disposed on closing. Change events from the title, scripture and notes boxes, the check box, the
 * date picker and the speaker box all set _dirty, which decides whether closing saves and whether
 * New asks to save. One context menu serves all three text boxes and acts on whichever box opened
 * it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace PrisaVan.SermonTracker
{
	public class SermonForm : System.Windows.Forms.Form
	{
		#region Variables

        /// <summary>
        /// Opened in Load and disposed in Closing; PopulateSpeakers reads contacts through it, so
        /// it may only be called between the two.
        /// </summary>
        private global::Microsoft.WindowsMobile.PocketOutlook.OutlookSession _session;
		private PrisaVan.SermonTracker.Data.SermonData _data;
		/// <summary>
		/// True once any edit event fires after the last fill or save; only a dirty record with a
		/// non-empty title is saved.
		/// </summary>
		private bool _dirty;
		private System.Windows.Forms.MainMenu mnuMain;
		private Microsoft.WindowsCE.Forms.InputPanel sip;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tcSermon;
		private System.Windows.Forms.TabPage tabDetails;
		private System.Windows.Forms.ComboBox cbxSpeaker;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button cmdBuild;
		private System.Windows.Forms.TextBox txtScripture;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtTitle;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TabPage tabNotes;
		private System.Windows.Forms.DateTimePicker dtpSermon;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox chkBookmark;
		private System.Windows.Forms.TextBox txtNotes;
		private System.Windows.Forms.MenuItem mnuSpeakers;
		private System.Windows.Forms.MenuItem mnuNew;
		private System.Windows.Forms.ContextMenu mnuText;
		private System.Windows.Forms.MenuItem mnuUndo;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuCut;
		private System.Windows.Forms.MenuItem mnuCopy;
		private System.Windows.Forms.MenuItem mnuPaste;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem mnuSelectAll;
		private System.Windows.Forms.MenuItem mnuClear;

		#endregion

		#region Constructor
		public SermonForm(PrisaVan.SermonTracker.Data.SermonData data)
		{				
			InitializeComponent();			
			Program.HandHelpToControls(this, this.SermonForm_HelpRequested);
			_data = data;
			_dirty = false;
		}
		#endregion
		#region Internal Methods
		/// <summary>
		/// Rebuilds the list with a blank first entry standing for no speaker, then adds each
		/// contact whose Categories text contains Program.SpeakerCategory anywhere. The contact
		/// whose FileAs equals the record's speaker is selected; with no match, nothing is
		/// selected.
		/// </summary>
		private void PopulateSpeakers()
		{
			ContactFolder folder = _session.Contacts;
			cbxSpeaker.BeginUpdate();
			cbxSpeaker.Items.Clear();
			// Windows empties the box's text with its items; Mono keeps the old speaker's name.
			cbxSpeaker.Text = string.Empty;
			cbxSpeaker.Items.Add(string.Empty);
			foreach(Contact item in folder.Items)
			{
				if ( item.Categories.IndexOf(Program.SpeakerCategory) != -1 )
				{
					cbxSpeaker.Items.Add(item);
					if ( _data.Speaker != null && item.FileAs == _data.Speaker.FileAs )
					{
						cbxSpeaker.SelectedItem = item;
					}
				}
			}
			cbxSpeaker.EndUpdate();
		}

		private void SaveData()
		{
			_data.Title = txtTitle.Text;
			_data.Bookmarked = chkBookmark.Checked;
			_data.Notes = txtNotes.Text;
			_data.Scriptures = txtScripture.Text;
			_data.SermonDate = dtpSermon.Value;
			// The blank entry is a string, not a Contact, so picking it stores null as the
			// speaker.
			_data.Speaker = cbxSpeaker.SelectedItem as Contact;
			_data.Save();
			_dirty = false;
		}

		#endregion
		#region Event Handlers
		private void SermonForm_Load(object sender, System.EventArgs e)
		{
            _session = new OutlookSession();
			sip.Enabled = true;
			PopulateSpeakers();
			txtTitle.Text = _data.Title;
			txtScripture.Text = _data.Scriptures;
			dtpSermon.Value = _data.SermonDate;
			chkBookmark.Checked = _data.Bookmarked;
			txtNotes.Text = _data.Notes;
			// A record still carrying the placeholder title gets its title selected, so the first
			// keystroke replaces it.
			if ( _data.Title == Properties.Resources.NoTitle )
			{
				txtTitle.Focus();
				txtTitle.SelectAll();
			}
			// Filling the fields above raises their change events, so the flag is reset only after
			// every field is set.
			_dirty = false;
		}

		private void SermonForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			sip.Enabled = false;
			// A blank title skips the save, so edits to an untitled record are dropped on close.
			if ( _dirty && txtTitle.Text != string.Empty )
			{
				SaveData();
			}
			_session.Dispose();
		}

		private void cmdBuild_Click(object sender, System.EventArgs e)
		{
			// The dialog starts from the current scripture text, which is replaced only when the
			// dialog closes with OK.
			ScriptureBuilderDialog dlg = new ScriptureBuilderDialog( txtScripture.Text );			
			DialogResult res = dlg.ShowDialog();
			if ( res == DialogResult.OK )
			{
				txtScripture.Text = dlg.Scripture;
			}
		}

		private void SermonForm_Activated(object sender, System.EventArgs e)
		{
			this.sip.Enabled = true;
		}

		/// <summary>
		/// Shared by the text boxes' TextChanged, the check box's CheckedChanged and the date
		/// picker's ValueChanged.
		/// </summary>
		private void OnTextChanged(object sender, System.EventArgs e)
		{
			_dirty = true;
		}

		private void cbxSpeaker_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			_dirty = true;
		}

		private void tcSermon_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 1 is the Notes page, the second page added to the tab control.
			if ( tcSermon.SelectedIndex == 1 )
			{
				txtNotes.Focus();
			}
		}

		private void mnuNew_Click(object sender, System.EventArgs e)
		{
			// As on close, an entry with an empty title is not saved, so it is not asked about.
			if ( _dirty && txtTitle.Text != string.Empty )
			{
				DialogResult res = MessageBox.Show( Properties.Resources.SaveText, Properties.Resources.SaveCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 );
				if ( res == DialogResult.Yes )
				{
					SaveData();
				}
			}
			_data.Clear();
			txtNotes.Text = string.Empty;
			txtScripture.Text = string.Empty;
			txtTitle.Text = Properties.Resources.NoTitle;
			chkBookmark.Checked = false;
			dtpSermon.Value = DateTime.Now;
			// Refills the speaker box, selecting whatever speaker the cleared record still holds,
			// if any.
			PopulateSpeakers();		
			// Resetting the fields raised their change events; the blank entry starts clean.
			_dirty = false;
		}

		/// <summary>
		/// Sets each item from the state of the box that opened the menu: Cut and Copy need a
		/// selection, Paste needs text on the clipboard, Select All needs text that is not wholly
		/// selected, and Clear needs any text. If anything throws, for example when the source is
		/// not a text box, every item is disabled.
		/// </summary>
		private void mnuText_Popup(object sender, System.EventArgs e)
		{	
			ContextMenu ctx = (ContextMenu) sender;
			try
			{
				TextBox txtBox = ctx.SourceControl as TextBox;
				mnuUndo.Enabled = txtBox.CanUndo;
				
				bool has = ( txtBox.SelectionLength > 0 );
				mnuCut.Enabled = has;
				mnuCopy.Enabled = has;
				has = false;
				IDataObject clipData = Clipboard.GetDataObject();
				if ( clipData != null )
				{
					has = clipData.GetDataPresent(DataFormats.StringFormat, true);
				}		
				mnuPaste.Enabled = has;
				has = false;
				if ( txtBox.TextLength > 0 )
				{
					// For example, with 5 characters and all 5 selected, Select All is off; with 2
					// selected, it is on.
					has = txtBox.SelectionLength < txtBox.TextLength;
				}
				mnuSelectAll.Enabled = has;
				mnuClear.Enabled = ( txtBox.TextLength > 0 );			
			}
			catch(Exception)
			{
				mnuClear.Enabled = false;
				mnuCopy.Enabled = false;
				mnuCut.Enabled = false;
				mnuPaste.Enabled = false;
				mnuSelectAll.Enabled = false;
				mnuUndo.Enabled = false;
			}
		}

		private void mnuUndo_Click(object sender, System.EventArgs e)
		{
			TextBox txtBox = mnuText.SourceControl as TextBox;
			txtBox.Undo();
		}

		private void mnuCut_Click(object sender, System.EventArgs e)
		{
			// Copy puts the selection on the clipboard and Clear then deletes it; Cut is only
			// enabled when there is a selection, so Clear takes just the selected text.
			mnuCopy_Click(sender, e);
			mnuClear_Click(sender, e);
		}

		private void mnuCopy_Click(object sender, System.EventArgs e)
		{
			TextBox txtBox = mnuText.SourceControl as TextBox;
			Clipboard.SetDataObject(txtBox.SelectedText);
		}

		private void mnuPaste_Click(object sender, System.EventArgs e)
		{
			TextBox txtBox = mnuText.SourceControl as TextBox;
			IDataObject clipData = Clipboard.GetDataObject();				
			// The clipboard text replaces the selection, or is inserted at the caret when nothing
			// is selected.
			txtBox.SelectedText = (string) clipData.GetData(DataFormats.StringFormat, true);
		}

		private void mnuSelectAll_Click(object sender, System.EventArgs e)
		{
			TextBox txtBox = mnuText.SourceControl as TextBox;
			txtBox.SelectAll();
		}

		private void mnuClear_Click(object sender, System.EventArgs e)
		{
			TextBox txtBox = mnuText.SourceControl as TextBox;
			// With a selection, only the selected text is deleted; with none, the whole box is
			// emptied.
			if ( txtBox.SelectedText != string.Empty )
			{
				txtBox.SelectedText = string.Empty;
			}
			else
			{
				txtBox.Text = string.Empty;
			}
		}

		private void mnuSpeakers_Click(object sender, System.EventArgs e)
		{
			SpeakersDialog dlg = new SpeakersDialog();
			// Refilling the box reselects the data's speaker and raises SelectedIndexChanged, so the
			// speaker chosen so far is handed to the data first, and the flag is kept as it was.
			bool dirty = _dirty;
			_data.Speaker = cbxSpeaker.SelectedItem as Contact;
			// The input panel stays hidden while the speakers dialog is open and is shown again
			// afterwards.
			sip.Enabled = false;
			dlg.ShowDialog();
			dlg.Dispose();
			PopulateSpeakers();
			sip.Enabled = true;
			_dirty = dirty;
		}

		private void SermonForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			Program.StartHelp( "sermonDlg" );
		}
		#endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SermonForm));
            this.mnuMain = new System.Windows.Forms.MainMenu();
            this.mnuNew = new System.Windows.Forms.MenuItem();
            this.mnuSpeakers = new System.Windows.Forms.MenuItem();
            this.sip = new Microsoft.WindowsCE.Forms.InputPanel();
            this.tcSermon = new System.Windows.Forms.TabControl();
            this.tabDetails = new System.Windows.Forms.TabPage();
            this.chkBookmark = new System.Windows.Forms.CheckBox();
            this.dtpSermon = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.cbxSpeaker = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmdBuild = new System.Windows.Forms.Button();
            this.txtScripture = new System.Windows.Forms.TextBox();
            this.mnuText = new System.Windows.Forms.ContextMenu();
            this.mnuUndo = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mnuCut = new System.Windows.Forms.MenuItem();
            this.mnuCopy = new System.Windows.Forms.MenuItem();
            this.mnuPaste = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.mnuSelectAll = new System.Windows.Forms.MenuItem();
            this.mnuClear = new System.Windows.Forms.MenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabNotes = new System.Windows.Forms.TabPage();
            this.txtNotes = new System.Windows.Forms.TextBox();
            this.tcSermon.SuspendLayout();
            this.tabDetails.SuspendLayout();
            this.tabNotes.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.MenuItems.Add(this.mnuNew);
            this.mnuMain.MenuItems.Add(this.mnuSpeakers);
            // 
            // mnuNew
            // 
            this.mnuNew.Text = "New";
            this.mnuNew.Click += new System.EventHandler(this.mnuNew_Click);
            // 
            // mnuSpeakers
            // 
            this.mnuSpeakers.Text = "Speakers";
            this.mnuSpeakers.Click += new System.EventHandler(this.mnuSpeakers_Click);
            // 
            // tcSermon
            // 
            this.tcSermon.Controls.Add(this.tabDetails);
            this.tcSermon.Controls.Add(this.tabNotes);
            this.tcSermon.Location = new System.Drawing.Point(0, 0);
            this.tcSermon.Name = "tcSermon";
            this.tcSermon.SelectedIndex = 0;
            this.tcSermon.Size = new System.Drawing.Size(240, 166);
            this.tcSermon.TabIndex = 0;
            this.tcSermon.SelectedIndexChanged += new System.EventHandler(this.tcSermon_SelectedIndexChanged);
            // 
            // tabDetails
            // 
            this.tabDetails.Controls.Add(this.chkBookmark);
            this.tabDetails.Controls.Add(this.dtpSermon);
            this.tabDetails.Controls.Add(this.label4);
            this.tabDetails.Controls.Add(this.cbxSpeaker);
            this.tabDetails.Controls.Add(this.label3);
            this.tabDetails.Controls.Add(this.cmdBuild);
            this.tabDetails.Controls.Add(this.txtScripture);
            this.tabDetails.Controls.Add(this.label2);
            this.tabDetails.Controls.Add(this.txtTitle);
            this.tabDetails.Controls.Add(this.label1);
            this.tabDetails.Location = new System.Drawing.Point(0, 0);
            this.tabDetails.Name = "tabDetails";
            this.tabDetails.Size = new System.Drawing.Size(240, 143);
            this.tabDetails.Text = "Details";
            // 
            // chkBookmark
            // 
            this.chkBookmark.Location = new System.Drawing.Point(70, 118);
            this.chkBookmark.Name = "chkBookmark";
            this.chkBookmark.Size = new System.Drawing.Size(100, 20);
            this.chkBookmark.TabIndex = 20;
            this.chkBookmark.Text = "Bookmark";
            this.chkBookmark.CheckedChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // dtpSermon
            // 
            this.dtpSermon.CustomFormat = "dddd, MM/dd/yyyy";
            this.dtpSermon.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpSermon.Location = new System.Drawing.Point(60, 89);
            this.dtpSermon.Name = "dtpSermon";
            this.dtpSermon.Size = new System.Drawing.Size(177, 22);
            this.dtpSermon.TabIndex = 19;
            this.dtpSermon.ValueChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(3, 91);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(51, 20);
            this.label4.Text = "Date:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cbxSpeaker
            // 
            this.cbxSpeaker.Location = new System.Drawing.Point(60, 60);
            this.cbxSpeaker.Name = "cbxSpeaker";
            this.cbxSpeaker.Size = new System.Drawing.Size(177, 22);
            this.cbxSpeaker.TabIndex = 14;
            this.cbxSpeaker.SelectedIndexChanged += new System.EventHandler(this.cbxSpeaker_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 62);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 20);
            this.label3.Text = "Speaker:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cmdBuild
            // 
            this.cmdBuild.Location = new System.Drawing.Point(209, 33);
            this.cmdBuild.Name = "cmdBuild";
            this.cmdBuild.Size = new System.Drawing.Size(28, 22);
            this.cmdBuild.TabIndex = 13;
            this.cmdBuild.Text = "...";
            this.cmdBuild.Click += new System.EventHandler(this.cmdBuild_Click);
            // 
            // txtScripture
            // 
            this.txtScripture.ContextMenu = this.mnuText;
            this.txtScripture.Location = new System.Drawing.Point(60, 32);
            this.txtScripture.MaxLength = 80;
            this.txtScripture.Name = "txtScripture";
            this.txtScripture.Size = new System.Drawing.Size(144, 21);
            this.txtScripture.TabIndex = 12;
            this.txtScripture.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // mnuText
            // 
            this.mnuText.MenuItems.Add(this.mnuUndo);
            this.mnuText.MenuItems.Add(this.menuItem1);
            this.mnuText.MenuItems.Add(this.mnuCut);
            this.mnuText.MenuItems.Add(this.mnuCopy);
            this.mnuText.MenuItems.Add(this.mnuPaste);
            this.mnuText.MenuItems.Add(this.menuItem2);
            this.mnuText.MenuItems.Add(this.mnuSelectAll);
            this.mnuText.MenuItems.Add(this.mnuClear);
            this.mnuText.Popup += new System.EventHandler(this.mnuText_Popup);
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
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 20);
            this.label2.Text = "Text:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtTitle
            // 
            this.txtTitle.ContextMenu = this.mnuText;
            this.txtTitle.Location = new System.Drawing.Point(60, 4);
            this.txtTitle.MaxLength = 100;
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(177, 21);
            this.txtTitle.TabIndex = 11;
            this.txtTitle.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 20);
            this.label1.Text = "Title: ";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tabNotes
            // 
            this.tabNotes.Controls.Add(this.txtNotes);
            this.tabNotes.Location = new System.Drawing.Point(0, 0);
            this.tabNotes.Name = "tabNotes";
            this.tabNotes.Size = new System.Drawing.Size(232, 140);
            this.tabNotes.Text = "Notes";
            // 
            // txtNotes
            // 
            this.txtNotes.ContextMenu = this.mnuText;
            this.txtNotes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtNotes.Location = new System.Drawing.Point(0, 0);
            this.txtNotes.Multiline = true;
            this.txtNotes.Name = "txtNotes";
            this.txtNotes.Size = new System.Drawing.Size(232, 140);
            this.txtNotes.TabIndex = 0;
            this.txtNotes.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // SermonForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.tcSermon);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mnuMain;
            this.MinimizeBox = false;
            this.Name = "SermonForm";
            this.Text = "SermonTracker";
            this.Activated += new System.EventHandler(this.SermonForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SermonForm_Closing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SermonForm_HelpRequested);
            this.Load += new System.EventHandler(this.SermonForm_Load);
            this.tcSermon.ResumeLayout(false);
            this.tabDetails.ResumeLayout(false);
            this.tabNotes.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

	}
}
