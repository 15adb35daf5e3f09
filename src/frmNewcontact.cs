/*
 * Dialog for entering a new address-book contact or editing an existing one. The parameterless
 * constructor opens with empty fields. The ListViewItem constructor loads the XML address book,
 * finds the Contact whose Index attribute equals the item's text, and copies its attributes into
 * the text boxes. Save checks the names, number and email, then passes all five fields to
 * Contact.StoreContact2File and closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace SMS_Smart
{
	/// <summary>
	/// Summary description for frmNewcontact.
	/// </summary>
	public class frmNewcontact : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtFirstname;
		private System.Windows.Forms.TextBox txtLastname;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtNumber;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.ImageList imagelistAll;
		/// <summary>
		/// Hidden box that carries the edited contact's Index into the saved Contact; it stays
		/// empty for a new contact.
		/// </summary>
		private System.Windows.Forms.TextBox txtIndex;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Misc misc;

		public frmNewcontact()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			misc=new Misc();
			// The tick and cross icons are added in this order so that ImageIndex 0 and 1 match
			// Save and Cancel.
			System.Resources.ResourceManager resources=new System.Resources.ResourceManager("SMS_Smart.icons",System.Reflection.Assembly.GetExecutingAssembly());
			this.Icon =(System.Drawing.Icon)(resources.GetObject("menu_exportcontact"));
			imagelistAll.Images.Add((System.Drawing.Icon)(resources.GetObject("btn_tick")));
            imagelistAll.Images.Add((System.Drawing.Icon)(resources.GetObject("btn_cross")));
			btnSave.ImageIndex=0;
			btnCancel.ImageIndex=1;
		}

		public frmNewcontact(ListViewItem lvitm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			misc=new Misc();
			System.Resources.ResourceManager resources=new System.Resources.ResourceManager("SMS_Smart.icons",System.Reflection.Assembly.GetExecutingAssembly());
			this.Icon =(System.Drawing.Icon)(resources.GetObject("menu_exportcontact"));
			imagelistAll.Images.Add((System.Drawing.Icon)(resources.GetObject("btn_tick")));
			imagelistAll.Images.Add((System.Drawing.Icon)(resources.GetObject("btn_cross")));
			btnSave.ImageIndex=0;
			btnCancel.ImageIndex=1;
			XmlDocument doc=new XmlDocument();
			doc.Load(Glb.NAME_ADDRESSBOOKFILE);
			XmlElement root=doc.DocumentElement;
			// If no Contact has that Index, target is null and the attribute reads below throw
			// NullReferenceException.
			XmlNode target=root.SelectSingleNode("/Contacts/Contact[@Index='"+lvitm.Text.Trim()+"']");
			txtFirstname.Text=target.Attributes["FirstName"].Value;
			txtLastname.Text=target.Attributes["LastName"].Value;
			txtNumber.Text=target.Attributes["Number"].Value;
			txtEmail.Text=target.Attributes["Email"].Value;
			txtIndex.Text=target.Attributes["Index"].Value;
			// The title is replaced here because InitializeComponent set it to "Create New
			// Contact".
			this.Text="Contact Property";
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
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.txtFirstname = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtLastname = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtNumber = new System.Windows.Forms.TextBox();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.imagelistAll = new System.Windows.Forms.ImageList(this.components);
			this.btnSave = new System.Windows.Forms.Button();
			this.txtIndex = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "First Name";
			//
			// txtFirstname
			//
			this.txtFirstname.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtFirstname.Location = new System.Drawing.Point(96, 22);
			this.txtFirstname.Name = "txtFirstname";
			this.txtFirstname.Size = new System.Drawing.Size(80, 21);
			this.txtFirstname.TabIndex = 1;
			this.txtFirstname.Text = "";
			//
			// label2
			//
			this.label2.Location = new System.Drawing.Point(192, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 23);
			this.label2.TabIndex = 2;
			this.label2.Text = "Last Name";
			//
			// txtLastname
			//
			this.txtLastname.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtLastname.Location = new System.Drawing.Point(264, 23);
			this.txtLastname.Name = "txtLastname";
			this.txtLastname.Size = new System.Drawing.Size(80, 21);
			this.txtLastname.TabIndex = 3;
			this.txtLastname.Text = "";
			//
			// label3
			//
			this.label3.Location = new System.Drawing.Point(40, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(48, 23);
			this.label3.TabIndex = 4;
			this.label3.Text = "Number";
			//
			// txtNumber
			//
			this.txtNumber.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtNumber.Location = new System.Drawing.Point(96, 64);
			this.txtNumber.Name = "txtNumber";
			this.txtNumber.Size = new System.Drawing.Size(248, 21);
			this.txtNumber.TabIndex = 5;
			this.txtNumber.Text = "";
			//
			// txtEmail
			//
			this.txtEmail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtEmail.Location = new System.Drawing.Point(96, 104);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(248, 21);
			this.txtEmail.TabIndex = 6;
			this.txtEmail.Text = "";
			//
			// label4
			//
			this.label4.Location = new System.Drawing.Point(45, 110);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(48, 23);
			this.label4.TabIndex = 7;
			this.label4.Text = "Email";
			//
			// btnCancel
			//
			this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnCancel.ImageList = this.imagelistAll;
			this.btnCancel.Location = new System.Drawing.Point(230, 144);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(90, 25);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// imagelistAll
			//
			this.imagelistAll.ImageSize = new System.Drawing.Size(16, 16);
			this.imagelistAll.TransparentColor = System.Drawing.Color.Transparent;
			//
			// btnSave
			//
			this.btnSave.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSave.ImageList = this.imagelistAll;
			this.btnSave.Location = new System.Drawing.Point(48, 144);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(90, 25);
			this.btnSave.TabIndex = 8;
			this.btnSave.Text = "&Save";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			//
			// txtIndex
			//
			this.txtIndex.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtIndex.Location = new System.Drawing.Point(144, 160);
			this.txtIndex.Name = "txtIndex";
			this.txtIndex.Size = new System.Drawing.Size(80, 21);
			this.txtIndex.TabIndex = 10;
			this.txtIndex.Text = "";
			this.txtIndex.Visible = false;
			//
			// frmNewcontact
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(368, 197);
			this.Controls.Add(this.txtIndex);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txtEmail);
			this.Controls.Add(this.txtNumber);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtLastname);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtFirstname);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmNewcontact";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Create New Contact";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.frmNewcontact_Load);
			this.Deactivate += new System.EventHandler(this.frmNewcontact_Deactivate);
			this.ResumeLayout(false);
		}
		#endregion

		private void frmNewcontact_Load(object sender, System.EventArgs e)
		{

		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// The names are trimmed only for this check; Contact receives the untrimmed text.
			if (txtFirstname.Text.Trim()=="")
			{
				MessageBox.Show("Please enter first name!","Error!",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			if (txtLastname.Text.Trim()=="")
			{
				MessageBox.Show("Please enter last name!","Error!",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			// A number or email rejected by Misc.VerifyText stops the save and leaves the form
			// open.
			if (!misc.VerifyText(txtNumber.Text.Trim(),"number"))
			{
				return;
			}
			if (!misc.VerifyText(txtEmail.Text.Trim(),"email"))
			{
				return;
			}
			Contact c=new Contact(txtFirstname.Text,txtLastname.Text,txtNumber.Text,txtEmail.Text,txtIndex.Text);
			c.StoreContact2File(Glb.NAME_ADDRESSBOOKFILE);
			this.Close();
		}

		private void frmNewcontact_Deactivate(object sender, System.EventArgs e)
		{
		}
	}
}
