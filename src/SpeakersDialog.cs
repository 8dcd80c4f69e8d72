/*
 * Lists every contact in the device's Outlook contacts as a SpeakerPanel and lets the user toggle
 * whether each contact carries the speaker category. PopulateSpeakers rebuilds the panels on Load
 * and on Refresh, choosing each panel's operation from the contact's current categories. A panel
 * click, or Add All or Remove All, goes through SpeakerPanel_Click. That method finds the contact
 * again by its FileAs name, edits and saves its category string, and flips the panel's operation
 * so the panel and the contact stay in step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace PrisaVan.SermonTracker
{
    public class SpeakerOperationEventArgs : EventArgs
    {
        private SpeakerPanel _sourceCtl;

        public SpeakerOperationEventArgs(SpeakerPanel sourceCtl)
        {
            _sourceCtl = sourceCtl;
        }

        public SpeakerPanel SourceControl
        {
            get
            {
                return _sourceCtl;
            }
        }

        /// <summary>
        /// Reads the panel's operation at the moment it is asked, not when the args were created,
        /// so the value changes once the handler flips the panel.
        /// </summary>
        public SpeakerOperationType Operation
        {
            get
            {
                return _sourceCtl.Operation;
            }
        }
    }

    public class SpeakersDialog : Form
    {
        private System.ComponentModel.IContainer components;

        #region Interface Controls
        private System.Windows.Forms.MainMenu mnuMain;
        private System.Windows.Forms.MenuItem mnuRefresh;
        private System.Windows.Forms.Panel pnlSpeakers;
        private System.Windows.Forms.MenuItem mnuMenu;
        private System.Windows.Forms.MenuItem mnuAddAll;
        private System.Windows.Forms.MenuItem mnuRemoveAll;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpeakersDialog));
            this.mnuMain = new System.Windows.Forms.MainMenu();
            this.mnuRefresh = new System.Windows.Forms.MenuItem();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.mnuAddAll = new System.Windows.Forms.MenuItem();
            this.mnuRemoveAll = new System.Windows.Forms.MenuItem();
            this.pnlSpeakers = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.MenuItems.Add(this.mnuRefresh);
            this.mnuMain.MenuItems.Add(this.mnuMenu);
            // 
            // mnuRefresh
            // 
            this.mnuRefresh.Text = "Refresh";
            this.mnuRefresh.Click += new System.EventHandler(this.mnuRefresh_Click);
            // 
            // mnuMenu
            // 
            this.mnuMenu.MenuItems.Add(this.mnuAddAll);
            this.mnuMenu.MenuItems.Add(this.mnuRemoveAll);
            this.mnuMenu.Text = "Menu";
            this.mnuMenu.Popup += new System.EventHandler(this.mnuMenu_Popup);
            // 
            // mnuAddAll
            // 
            this.mnuAddAll.Text = "Add All";
            this.mnuAddAll.Click += new System.EventHandler(this.mnuAddAll_Click);
            // 
            // mnuRemoveAll
            // 
            this.mnuRemoveAll.Text = "Remove All";
            this.mnuRemoveAll.Click += new System.EventHandler(this.mnuRemoveAll_Click);
            // 
            // pnlSpeakers
            // 
            this.pnlSpeakers.AutoScroll = true;
            this.pnlSpeakers.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlSpeakers.Location = new System.Drawing.Point(0, 23);
            this.pnlSpeakers.Name = "pnlSpeakers";
            this.pnlSpeakers.Size = new System.Drawing.Size(240, 245);
            // 
            // SpeakersDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.pnlSpeakers);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mnuMain;
            this.MinimizeBox = false;
            this.Name = "SpeakersDialog";
            this.Text = "SermonTracker";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SpeakersDialog_Paint);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SpeakersDialog_HelpRequested);
            this.Load += new System.EventHandler(this.SpeakersDialog_Load);
            this.ResumeLayout(false);

        }
        #endregion

        public SpeakersDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            Program.HandHelpToControls(this, this.SpeakersDialog_HelpRequested);
        }

        private void PopulateSpeakers()
        {
            System.Windows.Forms.Cursor curCursor = System.Windows.Forms.Cursor.Current;

            // The previous cursor is saved first and put back at the end, and layout is suspended
            // during the rebuild.
            Cursor.Current = Cursors.WaitCursor;
            this.SuspendLayout();

            // clear the panel and remove the controls as we will re-add them; the walk is over a
            // copy, as removing from the collection being walked would skip every other control
            foreach (System.Windows.Forms.Control objCtl in new System.Collections.ArrayList(pnlSpeakers.Controls))
            {
                // Only controls whose exact type is SpeakerPanel are removed and disposed; any
                // other child of the panel is kept.
                if (objCtl.GetType() == typeof(SpeakerPanel))
                {
                    this.pnlSpeakers.Controls.Remove(objCtl);
                    objCtl.Dispose();
                }
            }

            // look up all the speakers in Outlook's contact list and determine 
            // whether they are speakers or not based on the category string
            using (OutlookSession objOutlook = new OutlookSession())
            {
                ContactFolder objContacts = objOutlook.Contacts;
                // Walks the contacts from the last index down to 0, and each panel's TabIndex is
                // that contact's index.
                int i = objContacts.Items.Count;
                while (i > 0)
                {
                    i -= 1;
                    Contact objContact = objContacts.Items[i];
                    SpeakerPanel objSpeaker;
                    // IndexOf is a substring search over the whole category string, so any match
                    // yields a Remove panel; otherwise the panel offers Add.
                    if (objContact.Categories.IndexOf(Program.SpeakerCategory) != -1)
                    {
                        objSpeaker = new SpeakerPanel(objContact.FileAs, SpeakerOperationType.Remove);
                    }
                    else
                    {
                        objSpeaker = new SpeakerPanel(objContact.FileAs, SpeakerOperationType.Add);
                    }
                    objSpeaker.BackColor = this.BackColor;
                    objSpeaker.Dock = System.Windows.Forms.DockStyle.Top;
                    objSpeaker.SpeakerClick += new SpeakerPanelEventHandler(this.SpeakerPanel_Click);
                    objSpeaker.TabIndex = i;
                    this.pnlSpeakers.Controls.Add(objSpeaker);

                }
            }

            // show the result
            this.ResumeLayout();
            Cursor.Current = curCursor;
        }


        // =========================================================================
        // Events
        // -------------------------------------------------------------------------
        private void SpeakersDialog_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Program.PaintDialogCaption(e.Graphics, Properties.Resources.SpeakerDialogCaption, this.ClientSize.Width);
        }



        private void SpeakersDialog_Load(object sender, System.EventArgs e)
        {
            PopulateSpeakers();
        }

        /// <summary>
        /// The sender must be the SpeakerPanel; the event args are not read.
        /// </summary>
        private void SpeakerPanel_Click(object sender, SpeakerOperationEventArgs e)
        {
            SpeakerPanel speaker = (SpeakerPanel)sender;
            // A new Outlook session is opened on every call, and the contact is found by matching
            // the panel's name against FileAs. If no contact matches, nothing changes, not even
            // the panel's operation.
            using (OutlookSession objOutlook = new OutlookSession())
            {
                ContactFolder objContacts = objOutlook.Contacts;
                System.ComponentModel.PropertyDescriptor objProp = System.ComponentModel.TypeDescriptor.GetProperties(typeof(Contact))["FileAs"];
                int i = objContacts.Items.Find(objProp, speaker.SpeakerName);
                if (i >= 0)
                {
                    Contact objContact = objContacts.Items[i];
                    if (speaker.Operation == SpeakerOperationType.Add)
                    {
                        // Add appends the speaker category, putting Program.Comma before it only
                        // when other categories already exist. An empty list therefore becomes
                        // just the speaker category.
                        if (objContact.Categories == string.Empty)
                        {
                            objContact.Categories = Program.SpeakerCategory;
                        }
                        else
                        {
                            objContact.Categories += Program.Comma;
                            objContact.Categories += Program.SpeakerCategory;
                        }
                        // Flipping the panel to Remove makes its next click, and the Menu popup,
                        // match the contact's new state.
                        speaker.Operation = SpeakerOperationType.Remove;
                    }
                    else
                    {
                        // Remove splits on Program.CommaChar and rebuilds the list from every
                        // other category, each followed by Program.Comma.
                        string[] categories = objContact.Categories.Split(Program.CommaChar);
                        objContact.Categories = string.Empty;
                        foreach (string category in categories)
                        {
                            if (category != Program.SpeakerCategory)
                            {
                                objContact.Categories += category;
                                objContact.Categories += Program.Comma;
                            }

                        }
                        // Cutting at the last Program.Comma drops the trailing separator. With
                        // comma separators, categories A,S,B (where S is the speaker category)
                        // rebuild as A,B, which becomes A,B. If S was the only category, the text
                        // is empty, LastIndexOf returns -1 and no cut is made.
                        i = objContact.Categories.LastIndexOf(Program.Comma);
                        if (i != -1)
                        {
                            objContact.Categories = objContact.Categories.Substring(0, i);
                        }
                        speaker.Operation = SpeakerOperationType.Add;
                    }
                    // Update writes the changed category string back to the contact store.
                    objContact.Update();
                }

            }
        }


        // =========================================================================
        // Menu Commands

        private void mnuRefresh_Click(object sender, System.EventArgs e)
        {
            PopulateSpeakers();
        }

        /// <summary>
        /// Enables Add All if any panel has Operation Add, and Remove All if any has Operation
        /// Remove. The loop stops as soon as both are known.
        /// </summary>
        private void mnuMenu_Popup(object sender, System.EventArgs e)
        {
            bool showAdd = false;
            bool showRemove = false;
            foreach (System.Windows.Forms.Control objCtl in this.pnlSpeakers.Controls)
            {
                if (objCtl.GetType() == typeof(SpeakerPanel))
                {
                    SpeakerPanel speaker = (SpeakerPanel)objCtl;
                    if (speaker.Operation == SpeakerOperationType.Add)
                    {
                        showAdd = true;
                    }
                    if (speaker.Operation == SpeakerOperationType.Remove)
                    {
                        showRemove = true;
                    }
                    if (showAdd && showRemove)
                    {
                        break;
                    }
                }
            }
            mnuAddAll.Enabled = showAdd;
            mnuRemoveAll.Enabled = showRemove;
        }

        private void mnuAddAll_Click(object sender, System.EventArgs e)
        {
            SetSpeakerAccess(SpeakerOperationType.Add);
        }

        private void mnuRemoveAll_Click(object sender, System.EventArgs e)
        {
            SetSpeakerAccess(SpeakerOperationType.Remove);
        }

        private void SetSpeakerAccess(SpeakerOperationType operation)
        {
            this.SuspendLayout();
            // Each panel whose operation matches is pushed through SpeakerPanel_Click just as a
            // click would be. So Add All adds the category to every contact still missing it, and
            // Remove All strips it from every contact that has it. Each call opens its own Outlook
            // session.
            foreach (System.Windows.Forms.Control objCtl in this.pnlSpeakers.Controls)
            {
                if (objCtl.GetType() == typeof(SpeakerPanel))
                {
                    SpeakerPanel speaker = (SpeakerPanel)objCtl;
                    if (speaker.Operation == operation)
                    {
                        SpeakerOperationEventArgs args = new SpeakerOperationEventArgs(speaker);
                        SpeakerPanel_Click(speaker, args);
                    }
                }
            }
            this.ResumeLayout();
        }

        private void SpeakersDialog_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            Program.StartHelp("speakerDlg");
        }
    }
}
