namespace PrisaVan.SermonTracker
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Microsoft.WindowsCE.Forms;
    using PrisaVan.SermonTracker.Properties;

    /// <summary>
    /// Summary description for AboutDialog.
    /// </summary>
    public class AboutDialog : System.Windows.Forms.Form
    {
        // Compile parameters
        private const int MagicDaysLeft = 15;
        /// <summary>
        /// Required length of a registration code: four text boxes of four characters. The
        /// constructor also uses it as the number of days until the trial date.
        /// </summary>
        private const int MagicLen = 16;
        /// <summary>
        /// Target for the digit sum computed in IsValidCode.
        /// </summary>
        private const int MagicCount = 21;

        // Registration code variables
        private string _code;
        /// <summary>
        /// Set once in the constructor from the stored code. A successful registration saves the
        /// new code but does not update this field.
        /// </summary>
        private bool _valid;

        // Form components and controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mnuMain;
        private Microsoft.WindowsCE.Forms.InputPanel sip;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblApplication;
        private System.Windows.Forms.Label lblCompany;
        private System.Windows.Forms.Label lblRegistrationCode;
        private System.Windows.Forms.TextBox txtCode1;
        private System.Windows.Forms.TextBox txtCode2;
        private System.Windows.Forms.TextBox txtCode3;
        private System.Windows.Forms.TextBox txtCode4;
        private System.Windows.Forms.Button cmdRegister;
        private System.Windows.Forms.Label lblExpiration;

        //
        // Properties
        //

        /// <summary>
        /// Property for the number of days left in the trial
        /// </summary>
        public int DaysLeft
        {
            get
            {
                string sTmp;
                int iDays = 0;

                // Get the expiration date from the registry
                sTmp = (string)Program.GetRegistryValue("CodeDate", string.Empty);

                // If they found the registration code value
                if ((sTmp != null) && (sTmp != string.Empty))
                {
                    try
                    {
                        // Subtract the expiration date from today's date
                        iDays = DateTime.Parse(sTmp).Subtract(DateTime.Now).Days;

                        // If there are negative days left, force it to zero
                        if (iDays < 0) { iDays = 0; }
                    }
                    catch (Exception exce)
                    {
                        // An unparsable stored date counts as an expired trial, not as a full one.
                        iDays = 0;
                    }
                }

                // A missing CodeDate also yields 0, which AboutDialog_Load treats as expired.
                return iDays;
            }
        }

        /// <summary>
        /// Property for the validity of the Registration Code
        /// </summary>
        public bool IsValid
        {
            get
            {
                return _valid;
            }
        }

        // Digit indices (zero-based) that comprise 7 digits
        private int[] DigitIndexes = {3, 5, 6, 9, 11, 13, 14};

        /// <summary>
        /// Verifies that the Registration Code is valid
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private bool IsValidCode(string code)
        {
            // Assume it's not good
            bool result = false;

            // If the value passed is not empty and is the correct length
            if ((code != null) && (code != string.Empty) && (code.Length == MagicLen))
            {
                try
                {
                    // Compute the magic number
                    int i = 1;
                    for (int j = 0; j < DigitIndexes.Length; j++)
                    {
                        // int.Parse on a one-character substring throws for any non-digit, and the
                        // catch below turns that into false. Characters at positions outside
                        // DigitIndexes may be anything.
                        i += int.Parse(code.Substring(DigitIndexes[j], 1));
                    }

                    // See if it's valid
                    result = (i == MagicCount);
                }
                catch (Exception exce)
                {
                    // Not valid
                    result = false;
                }
            }

            // Return the result
            return result;
        }

        public AboutDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Get the date the code expires, if the code isn't valid
            string sTmp = (string)Program.GetRegistryValue("CodeDate", string.Empty);

            // If the expiration code date is not present in the registry
            if ((sTmp == null) || (sTmp == string.Empty))
            {
                // Set the date to 16 days from now
                DateTime dt = DateTime.Now;
                // The stored date is MagicLen days from now, not MagicDaysLeft days. It is written
                // only when no date exists yet, so reopening the dialog never extends the trial.
                dt = DateTime.Now.AddDays(MagicLen);
                Program.SetRegistryValue("CodeDate", dt.ToShortDateString());
            }

            // Get the registration code, if there is one
            this._code = (string)Program.GetRegistryValue("RegCode", string.Empty);

            // See if it's valid
            this._valid = IsValidCode(this._code);
        }

        /// <summary>
        /// The expiry check runs before the validity check, so a valid code re-enables the
        /// ControlBox even after the trial has run out. Keep that order.
        /// </summary>
        private void AboutDialog_Load(object sender, System.EventArgs e)
        {
            // If they are through the expiration period
            if (this.DaysLeft == 0)
            {
                // Disable the cancel button
                this.ControlBox = false;
            }

            // Enable the SIP
            this.sip.Enabled = true;

            // Reset the labels
            this.lblApplication.Text = Resources.AppNameVersion;
            this.lblCompany.Text = Resources.CompanyDescription;
            this.lblRegistrationCode.Text = Resources.EnterCodeText;

            // If the registration code is valid, display it
            if (this._valid)
            {
                // These substrings cannot go out of range, because _valid is true only for a code
                // of exactly MagicLen (16) characters.
                this.txtCode1.Text = _code.Substring(0, 4);
                this.txtCode2.Text = _code.Substring(4, 4);
                this.txtCode3.Text = _code.Substring(8, 4);
                this.txtCode4.Text = _code.Substring(12, 4);
                this.txtCode1.Enabled = false;
                this.txtCode2.Enabled = false;
                this.txtCode3.Enabled = false;
                this.txtCode4.Enabled = false;
                this.cmdRegister.Visible = false;
                this.lblExpiration.Visible = false;

                // Enable the cancel button
                this.ControlBox = true;
            }
            else
            {
                // Set the expiration label
                string tmp = string.Format(Resources.ExpirationText, MagicDaysLeft, this.DaysLeft);
                // MagicDaysLeft fills {0} and the computed DaysLeft fills {1} in the resource
                // format string.
                this.lblExpiration.Text = tmp;

                // Disable the CmdRegister Button
                this.cmdRegister.Enabled = false;
            }
        }

        #region Control Methods

        /// <summary>
        /// Code Out textbox Text Changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCode1_TextChanged(object sender, System.EventArgs e)
        {
            // If the maximum digits have been entered, go to the next textbox
            if (this.txtCode1.TextLength == 4)
            {
                // Filling a box moves focus to the next one. A box that is not full keeps Register
                // disabled, so a short earlier box cannot be left behind a full last box.
                this.txtCode2.Focus();
            }
            else
            {
                // Disable the Register button
                this.cmdRegister.Enabled = false;
            }
        }

        /// <summary>
        /// Code Two textbox Text Changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCode2_TextChanged(object sender, System.EventArgs e)
        {
            // If the maximum digits have been entered, go to the next textbox
            if (this.txtCode2.TextLength == 4)
            {
                this.txtCode3.Focus();
            }
            else
            {
                // Disable the Register button
                this.cmdRegister.Enabled = false;
            }
        }

        /// <summary>
        /// Code Three textbox Text Changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCode3_TextChanged(object sender, System.EventArgs e)
        {
            // If the maximum digits have been entered, go to the next textbox
            if (this.txtCode3.TextLength == 4)
            {
                this.txtCode4.Focus();
            }
            else
            {
                // Disable the Register button
                this.cmdRegister.Enabled = false;
            }
        }

        /// <summary>
        /// Code Four textbox Text Changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCode4_TextChanged(object sender, System.EventArgs e)
        {
            // Enable the Register button if enough characters were entered
            this.cmdRegister.Enabled = (this.txtCode4.TextLength == 4);
        }

        /// <summary>
        /// Register button clicked event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdRegister_Click(object sender, System.EventArgs e)
        {
            // Copy the 4 textboxes into a single string
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Each box holds at most four characters because of MaxLength, so the joined string
            // reaches MagicLen only when every box is full.
            sb.Append(this.txtCode1.Text);
            sb.Append(this.txtCode2.Text);
            sb.Append(this.txtCode3.Text);
            sb.Append(this.txtCode4.Text);

            // If the code is valid
            if (IsValidCode(sb.ToString()))
            {
                // Save the value and close the dialog
                Program.SetRegistryValue("RegCode", sb.ToString());
                // The registry is written before the dialog closes, so the code is read back as
                // valid the next time the dialog is constructed.
                this.Close();
            }
            else
            {
                // Otherwise, show an invalid code message
                MessageBox.Show(Resources.InvalidCodeText, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Paint event for this form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AboutDialog_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Draw a line under the company label
            Pen pen = new Pen(Color.Black);
            g.DrawLine(pen, this.lblCompany.Left, this.lblCompany.Bottom, this.lblCompany.Left + this.lblCompany.Width, this.lblCompany.Bottom);
            // A new pen is created and released on every paint, so no GDI object outlives the
            // handler.
            pen.Dispose();
        }

        /// <summary>
        /// Closing event for about dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AboutDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Ensure the SIP is put away when the form closes
            this.sip.Enabled = false;
            // Lets the input panel finish hiding before the form goes away, so it does not stay on
            // screen over the next form.
            System.Windows.Forms.Application.DoEvents();
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutDialog));
            this.mnuMain = new System.Windows.Forms.MainMenu();
            this.sip = new Microsoft.WindowsCE.Forms.InputPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblApplication = new System.Windows.Forms.Label();
            this.lblCompany = new System.Windows.Forms.Label();
            this.lblRegistrationCode = new System.Windows.Forms.Label();
            this.txtCode1 = new System.Windows.Forms.TextBox();
            this.txtCode2 = new System.Windows.Forms.TextBox();
            this.txtCode3 = new System.Windows.Forms.TextBox();
            this.txtCode4 = new System.Windows.Forms.TextBox();
            this.cmdRegister = new System.Windows.Forms.Button();
            this.lblExpiration = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(4, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            // 
            // lblApplication
            // 
            this.lblApplication.Location = new System.Drawing.Point(43, 4);
            this.lblApplication.Name = "lblApplication";
            this.lblApplication.Size = new System.Drawing.Size(194, 16);
            this.lblApplication.Text = "SermonTracker v1.0";
            // 
            // lblCompany
            // 
            this.lblCompany.Location = new System.Drawing.Point(43, 22);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(194, 48);
            this.lblCompany.Text = "Designed for Windows Mobile\r\nby Northwind Labs\r\nSpringfield, IL";
            // 
            // lblRegistrationCode
            // 
            this.lblRegistrationCode.Location = new System.Drawing.Point(43, 74);
            this.lblRegistrationCode.Name = "lblRegistrationCode";
            this.lblRegistrationCode.Size = new System.Drawing.Size(194, 16);
            this.lblRegistrationCode.Text = "Enter your registration code here:";
            // 
            // txtCode1
            // 
            this.txtCode1.Location = new System.Drawing.Point(43, 92);
            this.txtCode1.MaxLength = 4;
            this.txtCode1.Name = "txtCode1";
            this.txtCode1.Size = new System.Drawing.Size(45, 21);
            this.txtCode1.TabIndex = 4;
            this.txtCode1.TextChanged += new System.EventHandler(this.txtCode1_TextChanged);
            // 
            // txtCode2
            // 
            this.txtCode2.Location = new System.Drawing.Point(85, 92);
            this.txtCode2.MaxLength = 4;
            this.txtCode2.Name = "txtCode2";
            this.txtCode2.Size = new System.Drawing.Size(45, 21);
            this.txtCode2.TabIndex = 5;
            this.txtCode2.TextChanged += new System.EventHandler(this.txtCode2_TextChanged);
            // 
            // txtCode3
            // 
            this.txtCode3.Location = new System.Drawing.Point(127, 92);
            this.txtCode3.MaxLength = 4;
            this.txtCode3.Name = "txtCode3";
            this.txtCode3.Size = new System.Drawing.Size(45, 21);
            this.txtCode3.TabIndex = 6;
            this.txtCode3.TextChanged += new System.EventHandler(this.txtCode3_TextChanged);
            // 
            // txtCode4
            // 
            this.txtCode4.Location = new System.Drawing.Point(169, 92);
            this.txtCode4.MaxLength = 4;
            this.txtCode4.Name = "txtCode4";
            this.txtCode4.Size = new System.Drawing.Size(45, 21);
            this.txtCode4.TabIndex = 7;
            this.txtCode4.TextChanged += new System.EventHandler(this.txtCode4_TextChanged);
            // 
            // cmdRegister
            // 
            this.cmdRegister.Location = new System.Drawing.Point(91, 118);
            this.cmdRegister.Name = "cmdRegister";
            this.cmdRegister.Size = new System.Drawing.Size(72, 22);
            this.cmdRegister.TabIndex = 8;
            this.cmdRegister.Text = "Register";
            this.cmdRegister.Click += new System.EventHandler(this.cmdRegister_Click);
            // 
            // lblExpiration
            // 
            this.lblExpiration.Location = new System.Drawing.Point(43, 142);
            this.lblExpiration.Name = "lblExpiration";
            this.lblExpiration.Size = new System.Drawing.Size(194, 47);
            this.lblExpiration.Text = "You are using a 15 day trial of SermonTracker. You have {0} days left.";
            // 
            // AboutDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.lblExpiration);
            this.Controls.Add(this.cmdRegister);
            this.Controls.Add(this.txtCode4);
            this.Controls.Add(this.txtCode3);
            this.Controls.Add(this.txtCode2);
            this.Controls.Add(this.txtCode1);
            this.Controls.Add(this.lblRegistrationCode);
            this.Controls.Add(this.lblCompany);
            this.Controls.Add(this.lblApplication);
            this.Controls.Add(this.pictureBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mnuMain;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.Text = "SermonTracker";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.AboutDialog_Paint);
            this.Closing += new CancelEventHandler(this.AboutDialog_Closing);
            this.Load += new System.EventHandler(this.AboutDialog_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
