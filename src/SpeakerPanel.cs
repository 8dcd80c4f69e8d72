/*
 * Shows one speaker name beside a button whose caption says whether the row adds or removes that
 * speaker. The operation has no field of its own: it lives in the caption, and Operation reads it
 * back by comparing the caption with the Remove resource, so any other caption counts as Add. A
 * button click raises SpeakerClick with event arguments built from this panel, so a handler can
 * read the name and operation from it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using PrisaVan.SermonTracker.Properties;

namespace PrisaVan.SermonTracker
{
	public class SpeakerPanel : System.Windows.Forms.UserControl
	{
		public event SpeakerPanelEventHandler SpeakerClick;

		private System.ComponentModel.IContainer components;
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private System.Windows.Forms.Label lblSpeaker;
		private System.Windows.Forms.Button cmdOperation;
		
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblSpeaker = new System.Windows.Forms.Label();
            this.cmdOperation = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSpeaker
            // 
            this.lblSpeaker.Location = new System.Drawing.Point(81, 3);
            this.lblSpeaker.Name = "lblSpeaker";
            this.lblSpeaker.Size = new System.Drawing.Size(195, 23);
            this.lblSpeaker.Text = "label1";
            // 
            // cmdOperation
            // 
            this.cmdOperation.Location = new System.Drawing.Point(3, 3);
            this.cmdOperation.Name = "cmdOperation";
            this.cmdOperation.Size = new System.Drawing.Size(72, 22);
            this.cmdOperation.TabIndex = 2;
            this.cmdOperation.Text = "button1";
            this.cmdOperation.Click += new System.EventHandler(this.cmdOperation_Click);
            // 
            // SpeakerPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.cmdOperation);
            this.Controls.Add(this.lblSpeaker);
            this.Name = "SpeakerPanel";
            this.Size = new System.Drawing.Size(279, 27);
            this.Resize += new System.EventHandler(this.SpeakerPanel_Resize);
            this.ResumeLayout(false);

		}
		#endregion
		#region Constructors

		public SpeakerPanel(string speaker, SpeakerOperationType operation )
		{			
			InitializeComponent();

			cmdOperation.Text = ( operation == SpeakerOperationType.Add ) ? Resources.SpeakerAddCaption : Resources.SpeakerRemoveCaption;

			lblSpeaker.Text = speaker;
		}
		#endregion
		#region Public Properties
		public string SpeakerName
		{
			get
			{
				return lblSpeaker.Text;
			}
		}

		public SpeakerOperationType Operation
		{
			get
			{
				SpeakerOperationType result = SpeakerOperationType.Add;
				if ( cmdOperation.Text == Resources.SpeakerRemoveCaption )
				{
					result = SpeakerOperationType.Remove;
				} 
				return result;
			}
			set
			{
				cmdOperation.Text = ( value == SpeakerOperationType.Add ) ? Resources.SpeakerAddCaption : Resources.SpeakerRemoveCaption;
			}
		}
		#endregion
		#region Private Stuff
		protected virtual void OnSpeakerClick(SpeakerOperationEventArgs e)
		{
			// With no subscribers, the click is ignored.
			if ( SpeakerClick != null )
			{
				SpeakerClick( this, e );
			}
		}
		#endregion

		private void SpeakerPanel_Resize(object sender, System.EventArgs e)
		{		
			// Stretches the label to the right edge; at the default width of 279 and a left edge
			// of 81, it becomes 198 wide.
			lblSpeaker.Width = ClientSize.Width - lblSpeaker.Left;
		}

		private void cmdOperation_Click(object sender, System.EventArgs e)
		{
			SpeakerOperationEventArgs args = new SpeakerOperationEventArgs( this );
			OnSpeakerClick( args );
		}
	}
}
