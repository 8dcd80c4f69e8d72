/*
 * Shows the stored sermons in a list with tick boxes and drives all work on them from menus.
 * PopulateList rebuilds the list from a fresh SermonDataCollection each time, using sort and
 * filter choices read back from which menu items are checked, so those check marks are the form's
 * only record of the current view. Load restores both choices from the registry before the first
 * fill, and each sort or filter click writes its new choice back before reloading. Selecting a row
 * opens SermonForm for that record, the Edit menu acts on ticked rows and the clipboard, and
 * actions that add, edit or delete records reload the list afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

namespace PrisaVan.SermonTracker
{
	/// <summary>
	/// Main list of sermons.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.MenuItem mnuNew;
		private System.Windows.Forms.ListView lvSermons;
		private System.Windows.Forms.ColumnHeader colTitle;
		private System.Windows.Forms.ColumnHeader colDate;
		private System.Windows.Forms.MenuItem mnuMenu;
		private System.Windows.Forms.MenuItem mnuFilterBy;
		private System.Windows.Forms.MenuItem mnuBookmarked;
		private System.Windows.Forms.MenuItem mnuAllSermons;
		private System.Windows.Forms.MenuItem mnuEdit;
		private System.Windows.Forms.MenuItem mnuCut;
		private System.Windows.Forms.MenuItem mnuCopy;
		private System.Windows.Forms.MenuItem mnuPaste;
		private System.Windows.Forms.MenuItem mnuSortBy;
		private System.Windows.Forms.MenuItem mnuTitle;
		private System.Windows.Forms.MenuItem mnuDate;
		/// <summary>
		/// Separator inside Filter By; SetFilterByCheck walks it with the real items and leaves it
		/// unchecked.
		/// </summary>
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuScriptures;
		private System.Windows.Forms.MenuItem mnuNotes;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem mnuSpeakers;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem mnuSelectAll;
		private System.Windows.Forms.MenuItem mnuClear;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem mnuDelete;
		private System.Windows.Forms.MenuItem mnuAbout;

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.mnuNew = new System.Windows.Forms.MenuItem();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mnuEdit = new System.Windows.Forms.MenuItem();
			this.mnuCut = new System.Windows.Forms.MenuItem();
			this.mnuCopy = new System.Windows.Forms.MenuItem();
			this.mnuPaste = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.mnuSelectAll = new System.Windows.Forms.MenuItem();
			this.mnuClear = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.mnuDelete = new System.Windows.Forms.MenuItem();
			this.mnuSortBy = new System.Windows.Forms.MenuItem();
			this.mnuTitle = new System.Windows.Forms.MenuItem();
			this.mnuDate = new System.Windows.Forms.MenuItem();
			this.mnuFilterBy = new System.Windows.Forms.MenuItem();
			this.mnuAllSermons = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuBookmarked = new System.Windows.Forms.MenuItem();
			this.mnuScriptures = new System.Windows.Forms.MenuItem();
			this.mnuNotes = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mnuSpeakers = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.lvSermons = new System.Windows.Forms.ListView();
			this.colTitle = new System.Windows.Forms.ColumnHeader();
			this.colDate = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.Add(this.mnuNew);
			this.mnuMain.MenuItems.Add(this.mnuMenu);
			// 
			// mnuNew
			// 
			this.mnuNew.Text = "New";
			this.mnuNew.Click += new System.EventHandler(this.mnuNew_Click);
			// 
			// mnuMenu
			// 
			this.mnuMenu.MenuItems.Add(this.mnuEdit);
			this.mnuMenu.MenuItems.Add(this.mnuSortBy);
			this.mnuMenu.MenuItems.Add(this.mnuFilterBy);
			this.mnuMenu.MenuItems.Add(this.menuItem2);
			this.mnuMenu.MenuItems.Add(this.mnuSpeakers);
			this.mnuMenu.MenuItems.Add(this.mnuAbout);
			this.mnuMenu.Text = "Menu";
			// 
			// mnuEdit
			// 
			this.mnuEdit.MenuItems.Add(this.mnuCut);
			this.mnuEdit.MenuItems.Add(this.mnuCopy);
			this.mnuEdit.MenuItems.Add(this.mnuPaste);
			this.mnuEdit.MenuItems.Add(this.menuItem3);
			this.mnuEdit.MenuItems.Add(this.mnuSelectAll);
			this.mnuEdit.MenuItems.Add(this.mnuClear);
			this.mnuEdit.MenuItems.Add(this.menuItem4);
			this.mnuEdit.MenuItems.Add(this.mnuDelete);
			this.mnuEdit.Text = "Edit";
			this.mnuEdit.Popup += new System.EventHandler(this.mnuEdit_Popup);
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
			// menuItem3
			// 
			this.menuItem3.Text = "-";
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
			// menuItem4
			// 
			this.menuItem4.Text = "-";
			// 
			// mnuDelete
			// 
			this.mnuDelete.Text = "Delete";
			this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
			// 
			// mnuSortBy
			// 
			this.mnuSortBy.MenuItems.Add(this.mnuTitle);
			this.mnuSortBy.MenuItems.Add(this.mnuDate);
			this.mnuSortBy.Text = "Sort By";
			// 
			// mnuTitle
			// 
			this.mnuTitle.Checked = true;
			this.mnuTitle.Text = "Title";
			this.mnuTitle.Click += new System.EventHandler(this.mnuTitle_Click);
			// 
			// mnuDate
			// 
			this.mnuDate.Text = "Date";
			this.mnuDate.Click += new System.EventHandler(this.mnuDate_Click);
			// 
			// mnuFilterBy
			// 
			this.mnuFilterBy.MenuItems.Add(this.mnuAllSermons);
			this.mnuFilterBy.MenuItems.Add(this.menuItem1);
			this.mnuFilterBy.MenuItems.Add(this.mnuBookmarked);
			this.mnuFilterBy.MenuItems.Add(this.mnuScriptures);
			this.mnuFilterBy.MenuItems.Add(this.mnuNotes);
			this.mnuFilterBy.Text = "Filter By";
			// 
			// mnuAllSermons
			// 
			this.mnuAllSermons.Checked = true;
			this.mnuAllSermons.Text = "All Sermons";
			this.mnuAllSermons.Click += new System.EventHandler(this.mnuFilterBy_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "-";
			// 
			// mnuBookmarked
			// 
			this.mnuBookmarked.Text = "Bookmarked";
			this.mnuBookmarked.Click += new System.EventHandler(this.mnuFilterBy_Click);
			// 
			// mnuScriptures
			// 
			this.mnuScriptures.Text = "Scriptures";
			this.mnuScriptures.Click += new System.EventHandler(this.mnuFilterBy_Click);
			// 
			// mnuNotes
			// 
			this.mnuNotes.Text = "Notes";
			this.mnuNotes.Click += new System.EventHandler(this.mnuFilterBy_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "-";
			// 
			// mnuSpeakers
			// 
			this.mnuSpeakers.Text = "Speakers...";
			this.mnuSpeakers.Click += new System.EventHandler(this.mnuSpeakers_Click);
			// 
			// mnuAbout
			// 
			this.mnuAbout.Text = "About...";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// lvSermons
			// 
			this.lvSermons.CheckBoxes = true;
			this.lvSermons.Columns.Add(this.colTitle);
			this.lvSermons.Columns.Add(this.colDate);
			this.lvSermons.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvSermons.FullRowSelect = true;
			this.lvSermons.Location = new System.Drawing.Point(0, 0);
			this.lvSermons.Name = "lvSermons";
			this.lvSermons.Size = new System.Drawing.Size(240, 268);
			this.lvSermons.TabIndex = 0;
			this.lvSermons.View = System.Windows.Forms.View.Details;
			this.lvSermons.SelectedIndexChanged += new System.EventHandler(this.lvSermons_SelectedIndexChanged);
			// 
			// colTitle
			// 
			this.colTitle.Text = "Title";
			this.colTitle.Width = 177;
			// 
			// colDate
			// 
			this.colDate.Text = "Date";
			this.colDate.Width = 60;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lvSermons);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mnuMain;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.Text = "SermonTracker";
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MainForm_HelpRequested);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.ResumeLayout(false);
		}
		#endregion

		// Constructor
		public MainForm()
		{
			InitializeComponent();
			// Runs after InitializeComponent so that the controls it is given already exist.
			Program.HandHelpToControls(this, this.MainForm_HelpRequested);
		}

		/// <summary>
		/// Populate the list with sermons
		/// </summary>
		private void PopulateList()
		{
			lvSermons.BeginUpdate();
			try
			{
				// Each SermonData built here is new, so Tag references taken before a reload point
				// to objects that are no longer in the list.
				lvSermons.Items.Clear();

				Collections.SermonDataCollection sermons = new PrisaVan.SermonTracker.Collections.SermonDataCollection(Program.GetConnectionString());
				sermons.SortBy = GetSortBy();
				sermons.FilterBy = GetFilterBy();
				sermons.Load();

				for (int i = 0; i < sermons.Count; i++)
				{
					Data.SermonData data = sermons[i];
					ListViewItem item = new ListViewItem();

					item.Text = data.Title;
					item.SubItems.Add(data.SermonDate.ToShortDateString());
					item.Tag = data;

					// If loading or building an item throws, the catch below keeps the rows added
					// so far, and EndUpdate still runs.
					lvSermons.Items.Add(item);
				}   				
			}
			catch(System.Exception)
			{
			}

			lvSermons.EndUpdate();
		}

		/// <summary>
		/// Display sermon data
		/// </summary>
		/// <param name="data"></param>
		private void DisplaySermonForm(Data.SermonData data)
		{
			SermonForm frmSermon = new SermonForm(data);
			frmSermon.ShowDialog();
			frmSermon.Dispose();
			// The reload shows any change made in the dialog, but new rows only appear if they
			// match the current filter.
			PopulateList();
		}

		/// <summary>
		/// Set the filter by check
		/// </summary>
		/// <param name="item"></param>
		private void SetFilterByCheck(MenuItem item)
		{
			foreach (MenuItem menuItem in mnuFilterBy.MenuItems)
				menuItem.Checked = (menuItem == item);
		}

		/// <summary>
		/// Set the sort by check
		/// </summary>
		/// <param name="item"></param>
		private void SetSortByCheck(MenuItem item)
		{
			foreach (MenuItem menuItem in mnuSortBy.MenuItems)
				menuItem.Checked = (menuItem == item);
		}

		/// <summary>
		/// Get the current SortByType
		/// </summary>
		/// <returns></returns>
		private SortByType GetSortBy()
		{
			// Anything other than Title being checked counts as Date.
			return mnuTitle.Checked ? SortByType.Title : SortByType.Date;
		}

		/// <summary>
		/// Get the FilterByType
		/// </summary>
		/// <returns></returns>
		private FilterByType GetFilterBy()
		{
			FilterByType filterType;

			// The order sets the priority if several items are checked; if none is checked, the
			// result is WithNotes.
			if (mnuAllSermons.Checked)
				filterType = FilterByType.AllSermons;
			else if (mnuBookmarked.Checked)
				filterType = FilterByType.Bookmarked;
			else if (mnuScriptures.Checked)
				filterType = FilterByType.WithScriptures;
			else
				filterType = FilterByType.WithNotes;

			return filterType;
		}

		/// <summary>
		/// Set the CheckedState of the List Items
		/// </summary>
		/// <param name="state"></param>
		private void SetItemCheckedState(bool state)
		{
			lvSermons.BeginUpdate();
			foreach (ListViewItem item in lvSermons.Items)
				item.Checked = state;
			lvSermons.EndUpdate();
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			AboutDialog frmAbout = new AboutDialog();

			string strValue = (string)Program.GetRegistryValue(Program.RegDataSortBy, SortByType.Date.ToString());
			// The stored value is parsed as an enum name, ignoring case, with the default's name
			// passed in as the fallback. A name that matches no member makes Enum.Parse throw.
			SortByType sortBy = (SortByType)Enum.Parse(typeof(SortByType), strValue, true);

			if (sortBy == SortByType.Date)
				SetSortByCheck(mnuDate);
			else
				SetSortByCheck(mnuTitle);

			strValue = (string)Program.GetRegistryValue(Program.RegDataFilterBy, FilterByType.AllSermons.ToString());
			FilterByType filterBy = (FilterByType)Enum.Parse(typeof(FilterByType), strValue, true);

			switch(filterBy)
			{
				case FilterByType.AllSermons:
					SetFilterByCheck(mnuAllSermons);
					break;
				case FilterByType.Bookmarked:
					SetFilterByCheck(mnuBookmarked);
					break;
				case FilterByType.WithNotes:
					SetFilterByCheck(mnuNotes);
					break;
				case FilterByType.WithScriptures:
					SetFilterByCheck(mnuScriptures);
					break;
			}

			// The menus must be set before this call, because PopulateList takes its sort and
			// filter from their check marks.
			PopulateList();

			// The dialog is built before the list is filled but is only shown afterwards, and only
			// when IsValid is false.
			if (!frmAbout.IsValid)
				frmAbout.ShowDialog();
		}

		private void mnuNew_Click(object sender, System.EventArgs e)
		{
			Data.SermonData data = new PrisaVan.SermonTracker.Data.SermonData(Program.GetConnectionString());
			// The record is not stored here; it goes to SermonForm with only its title set.
			data.Title = Properties.Resources.NoTitle;
			DisplaySermonForm(data);
		}

		private void lvSermons_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(lvSermons.SelectedIndices.Count > 0)
			{
				Data.SermonData data;

				// get selected item
				int index = lvSermons.SelectedIndices[0];

				// reference from the tag
				data = (Data.SermonData)lvSermons.Items[index].Tag;

				// display once the tap is over: under Mono a dialog opened inside the list's mouse
				// handling leaves the tap pending, and the next tap on the list opens it again.
				BeginInvoke(new MethodInvoker(delegate { DisplaySermonForm(data); }));
			}
		}

		private void mnuTitle_Click(object sender, System.EventArgs e)
		{
			// Clicking the item that is already checked does nothing, so there is no write and no
			// reload.
			if (!mnuTitle.Checked)
			{
				SetSortByCheck(mnuTitle);
				Program.SetRegistryValue(Program.RegDataSortBy, SortByType.Title);
				PopulateList();
			}
		}

		private void mnuDate_Click(object sender, System.EventArgs e)
		{
			if (!mnuDate.Checked)
			{
				SetSortByCheck(mnuDate);
				Program.SetRegistryValue(Program.RegDataSortBy, SortByType.Date);
				PopulateList();
			}
		}

		/// <summary>
		/// Any of the Filter By items: checks it, stores the choice and reloads the list.
		/// </summary>
		private void mnuFilterBy_Click(object sender, System.EventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			if (!item.Checked)
			{
				SetFilterByCheck(item);
				// Called after SetFilterByCheck, so GetFilterBy reads the new choice. Swapping
				// these two lines would store the old choice.
				Program.SetRegistryValue(Program.RegDataFilterBy, GetFilterBy());
				PopulateList();
			}
		}

		/// <summary>
		/// Enable/Disable menuitems based on the ticked rows
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mnuEdit_Popup(object sender, System.EventArgs e)
		{
			// Popup fires each time the Edit menu opens, so the enabled states follow the current
			// ticks. For example, with 2 of 3 rows ticked, Cut, Copy, Clear, Delete and Select All
			// are all enabled.
			bool selected = (lvSermons.CheckedIndices.Count > 0);
			mnuClear.Enabled = selected;
			mnuCut.Enabled = selected;
			mnuCopy.Enabled = selected;
			mnuDelete.Enabled = selected;
			// Select All is disabled when every item is ticked, and also when the list is empty,
			// because 0 equals 0.
			mnuSelectAll.Enabled = !(lvSermons.CheckedIndices.Count == lvSermons.Items.Count);

			IDataObject data = Clipboard.GetDataObject();
			// Paste is only offered when the clipboard can supply text, with conversion allowed; an
			// empty clipboard gives no data object.
			mnuPaste.Enabled = data != null && data.GetDataPresent(DataFormats.StringFormat, true);
		}

		private void mnuCut_Click(object sender, System.EventArgs e)
		{
			// This reads the first ticked record, which is the same one mnuCopy_Click copies,
			// because both calls happen before any change to the list.
			Data.SermonData data = (Data.SermonData)lvSermons.Items[lvSermons.CheckedIndices[0]].Tag;
			mnuCopy_Click(sender, e);
			// Deleted after the copy, so the clipboard still holds the record's text.
			data.Delete();
			PopulateList();
		}

		private void mnuCopy_Click(object sender, System.EventArgs e)
		{
			// Only the first ticked item is copied.
			Data.SermonData data = (Data.SermonData)lvSermons.Items[lvSermons.CheckedIndices[0]].Tag;
			// The text comes from the record's ToString, and Paste parses that same text back.
			Clipboard.SetDataObject(data.ToString());
		}

		private void mnuPaste_Click(object sender, System.EventArgs e)
		{
			IDataObject ido = Clipboard.GetDataObject();
			try
			{
				// With an empty clipboard, ido is null and this line throws. The catch below then
				// ends the paste with no record saved.
				string s = (string)ido.GetData(DataFormats.StringFormat, true);

				string[] data = s.Split(Program.CommaChar);

				// The text must split into exactly six comma-separated fields: title, scriptures,
				// speaker, date, bookmarked, notes, each in the double quotes that Copy writes.
				// Any other count is ignored, so a comma inside a field stops the paste.
				if(data.Length == 6)
				{
					for(int i = 0; i < data.Length; i++)
						data[i] = data[i].Trim('"');

					Data.SermonData newData = new Data.SermonData(Program.GetConnectionString());
					newData.Title = data[0];
					newData.Scriptures = data[1];

					// An empty speaker or date field leaves the value the new record already has.
					if(data[2] != String.Empty)
						newData.Speaker = Program.GetSpeaker(data[2]);

					if(data[3] != String.Empty)
						newData.SermonDate = DateTime.Parse(data[3]);

					// Any text other than true or false, in any case, throws, so the record is not
					// saved.
					newData.Bookmarked = bool.Parse(data[4]);
					newData.Notes = data[5];
					newData.Save();
					PopulateList();
				}
			}
			catch(Exception)
			{
			}
		}

		private void mnuSelectAll_Click(object sender, System.EventArgs e)
		{
			SetItemCheckedState(true);
		}

		private void mnuClear_Click(object sender, System.EventArgs e)
		{
			SetItemCheckedState(false);
		}

		private void mnuDelete_Click(object sender, System.EventArgs e)
		{
			DialogResult result = MessageBox.Show(
				String.Format(Properties.Resources.DeleteText, lvSermons.CheckedIndices.Count),
				Properties.Resources.DeleteCaption,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2);

			if(result == DialogResult.Yes)
			{
				// Every ticked record is deleted before the single reload, so the ticked
				// indices stay valid during the loop.
				for(int i = 0; i < lvSermons.CheckedIndices.Count; i++)
				{
					Data.SermonData data = (Data.SermonData)lvSermons.Items[lvSermons.CheckedIndices[i]].Tag;
					data.Delete();
				}

				PopulateList();
			}
		}

		private void mnuSpeakers_Click(object sender, System.EventArgs e)
		{
			SpeakersDialog dlg = new SpeakersDialog();
			// Handles any window messages still waiting before the modal dialog starts its own
			// loop.
			System.Windows.Forms.Application.DoEvents();
			dlg.ShowDialog();
			dlg.Dispose();
		}

		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			AboutDialog dlg = new AboutDialog();
			dlg.ShowDialog();
		}

		private void MainForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			// The key string passed here selects which help content opens for this form.
			Program.StartHelp("mainFrm");
		}
	}
}
