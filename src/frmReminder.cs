/*
 * Registration dialog: the user can keep the trial, quit the app, open the order page, or register
 * with an email and licence key. Registering checks the key locally with Registration, then
 * confirms payment online through Misc.Query4Payment. It then stores the licence, sets the Glb
 * licence fields, and restores and refreshes the main form passed to the constructor. The Register
 * button stays disabled until both text boxes hold non-blank text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SMS_Smart
{
	/// <summary>
	/// Summary description for frmReminder.
	/// </summary>
	public class frmReminder : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnGetcode;
		private System.Windows.Forms.Button btnExit;
		public System.Windows.Forms.Button btnLater;
		public System.Windows.Forms.Label lblInfo;

		private System.Windows.Forms.Button btnFinish;
		private System.Windows.Forms.TextBox txtKey;
		private Misc misc;
		private Registration reg;
		private string Version;
		/// <summary>
		/// The main form that opened this dialog. Continue Trial and Register both call into it, so
		/// it must not be null.
		/// </summary>
		public frmMain parMain;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// ver is kept and later passed to RegisterRegistration when a key is accepted.
		/// </summary>
		public frmReminder(string ver, frmMain par)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			parMain = par;
			misc = new Misc();
			reg = new Registration();
			Version = ver;
		}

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


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.txtKey = new System.Windows.Forms.TextBox();
			this.btnExit = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.btnLater = new System.Windows.Forms.Button();
			this.btnFinish = new System.Windows.Forms.Button();
			this.btnGetcode = new System.Windows.Forms.Button();
			this.lblInfo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtEmail
			// 
			this.txtEmail.Location = new System.Drawing.Point(24, 40);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(224, 21);
			this.txtEmail.TabIndex = 0;
			this.txtEmail.TextChanged += new System.EventHandler(this.txtEmail_TextChanged);
			// 
			// txtKey
			// 
			this.txtKey.Location = new System.Drawing.Point(24, 96);
			this.txtKey.Name = "txtKey";
			this.txtKey.Size = new System.Drawing.Size(224, 21);
			this.txtKey.TabIndex = 1;
			this.txtKey.TextChanged += new System.EventHandler(this.txtKey_TextChanged);
			// 
			// btnExit
			// 
			this.btnExit.Location = new System.Drawing.Point(256, 216);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(110, 23);
			this.btnExit.TabIndex = 2;
			this.btnExit.Text = "Exit";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(240, 23);
			this.label1.TabIndex = 3;
			this.label1.Text = "Please enter registration email:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 72);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(240, 23);
			this.label2.TabIndex = 4;
			this.label2.Text = "Please enter license key:";
			// 
			// btnLater
			// 
			this.btnLater.Location = new System.Drawing.Point(24, 216);
			this.btnLater.Name = "btnLater";
			this.btnLater.Size = new System.Drawing.Size(110, 23);
			this.btnLater.TabIndex = 5;
			this.btnLater.Text = "Continue Trial";
			this.btnLater.Click += new System.EventHandler(this.btnLater_Click);
			// 
			// btnFinish
			// 
			this.btnFinish.Enabled = false;
			this.btnFinish.Location = new System.Drawing.Point(256, 96);
			this.btnFinish.Name = "btnFinish";
			this.btnFinish.Size = new System.Drawing.Size(110, 23);
			this.btnFinish.TabIndex = 6;
			this.btnFinish.Text = "Register";
			this.btnFinish.Click += new System.EventHandler(this.btnRegister_Click);
			// 
			// btnGetcode
			// 
			this.btnGetcode.Location = new System.Drawing.Point(256, 40);
			this.btnGetcode.Name = "btnGetcode";
			this.btnGetcode.Size = new System.Drawing.Size(110, 23);
			this.btnGetcode.TabIndex = 7;
			this.btnGetcode.Text = "Buy Now";
			this.btnGetcode.Click += new System.EventHandler(this.btnGetcode_Click);
			// 
			// lblInfo
			// 
			this.lblInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblInfo.Location = new System.Drawing.Point(23, 136);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(344, 56);
			this.lblInfo.TabIndex = 8;
			this.lblInfo.Text = "There are 12 days remaining.";
			// 
			// frmReminder
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(378, 253);
			this.ControlBox = false;
			this.Controls.Add(this.txtEmail);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.btnGetcode);
			this.Controls.Add(this.btnFinish);
			this.Controls.Add(this.btnLater);
			this.Controls.Add(this.txtKey);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnExit);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmReminder";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Registration";
			this.Load += new System.EventHandler(this.frmReminder_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			// Ends the whole application, not just this dialog.
			Application.Exit();
		}

		/// <summary>
		/// Closes the dialog, makes the main form fully opaque (Opacity is a 0 to 1 fraction, so
		/// 100 is clamped to 1) and calls SetAd(true). Successful registration calls SetAd(false)
		/// instead.
		/// </summary>
		private void btnLater_Click(object sender, System.EventArgs e)
		{
			Close();
			parMain.Opacity = 100;
			parMain.SetAd(true);
		}

		private void frmReminder_Load(object sender, System.EventArgs e)
		{

		}

		private void btnGetcode_Click(object sender, System.EventArgs e)
		{
			// Opens the order page with the system's default handler for that address.
			System.Diagnostics.Process.Start(Glb.URL_ORDERPAGE);
		}

		private void btnRegister_Click(object sender, System.EventArgs e)
		{
			// Both inputs are trimmed, so entries made only of spaces count as empty in the checks
			// below.
			string email		= txtEmail.Text.Trim();
			string key			= txtKey.Text.Trim();

			if (email == "")
			{
				MessageBox.Show("Please enter your registration email!", "Error!",
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}

			// Rejects an address with no '@': "user.example" stops here, while "a@b" goes on to
			// the key check.
			if( email.IndexOf("@", 0, email.Length) < 0 || email.IndexOf("@", 0, email.Length) >= email.Length)
			{
				MessageBox.Show("The email address you entered is not valid!", "Error!",
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}

			if (key == "")
			{
				MessageBox.Show("Please enter your license key!", "Error!",
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}

			// The local key check runs first, so the online payment query is made only for a key
			// that already matches the email.
			if( reg.IsValidKey(email, key) == true)
			{
				// If the payment query returns false, the method returns before anything is stored
				// or any Glb field changes.
				bool flag			= Misc.Query4Payment(email);
				if (!flag)
				{
					MessageBox.Show("License key illegal, please use a key that has been delivered to you by Nornefen!", "Error!",
						MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				// The licence is saved before the in-memory Glb flags are set; after that the main
				// form's title, opacity and refresh are updated.
				reg.RegisterRegistration(Version, Glb.PathApp, key, email);
					
				Glb.IsRegistered		= true;
				Glb.LicensedTo			= email;
				Glb.LicenseKey			= key;
					
				parMain.Text			= Glb.NAME_APP;

				MessageBox.Show(Glb.NAME_APP + " now is registered!", "Congratulations!",
					MessageBoxButtons.OK, MessageBoxIcon.Information);

				parMain.Opacity			= 100;
				parMain.SetAd(false);

				parMain.StartRefreshing("withoutproxy");

				// Sends the untrimmed email text together with the main form's glb_cc value.
				misc.ReportReg(txtEmail.Text, parMain.glb_cc);

				Close();
			}
			else
				MessageBox.Show("The license key you entered is not valid!", "Error!!",
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
		}

		private void txtEmail_TextChanged(object sender, System.EventArgs e)
		{
			// Register is enabled only when both trimmed fields are non-empty. txtKey_TextChanged
			// repeats this rule, so the two handlers must be kept the same.
			if (txtKey.Text.Trim() !="" && txtEmail.Text.Trim() != "")
				btnFinish.Enabled			= true;
			else btnFinish.Enabled			= false;
		}

		private void txtKey_TextChanged(object sender, System.EventArgs e)
		{
			if (txtKey.Text.Trim() !="" && txtEmail.Text.Trim() != "")
				btnFinish.Enabled			= true;
			else btnFinish.Enabled			= false;
		}
	}
}
