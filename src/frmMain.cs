/*
 * The main window, which reads a phone over a serial port and shows its messages and details. The
 * constructor loads config.xml into the static Glb settings, makes the address book and folder
 * files when missing, and checks registration. A registered copy starts a timer when the window
 * first shows, and each tick runs ReadPhone; an unregistered copy shows the reminder first.
 * ReadPhone sends AT commands one at a time through Exchange, switches to a maker-specific command
 * set after AT+CGMI, and stores the answers in Glb. It then lists the current folder with
 * ShowMessages and the phone's details with ShowStatus.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Threading;
using System.Xml;

namespace SMS_Smart
{
	/// <summary>
	/// The main window: the contacts, the messages of one folder, and the phone's details in the
	/// status bar. Phone > Read Messages reads the phone's details and messages over the serial port.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuPhone;
		private System.Windows.Forms.MenuItem mnuReadMessages;
		private System.Windows.Forms.MenuItem mnuContacts;
		private System.Windows.Forms.MenuItem mnuNewContact;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.ListView lvContacts;
		private System.Windows.Forms.ColumnHeader colIndex;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colNumber;
		private System.Windows.Forms.ColumnHeader colEmail;
		private System.Windows.Forms.Panel pnlMessages;
		private System.Windows.Forms.ComboBox cbxFolder;
		private System.Windows.Forms.ListView lvMessages;
		private System.Windows.Forms.ColumnHeader colMsgNumber;
		private System.Windows.Forms.ColumnHeader colMessage;
		private System.Windows.Forms.ColumnHeader colTime;
		private System.Windows.Forms.Panel pnlAd;
		private System.Windows.Forms.Label lblAd;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.Timer tmrRefresh;
		private System.ComponentModel.IContainer components;

		public CookieContainer glb_cc = new CookieContainer();
		private Misc misc;
		private Registration reg;
		/// <summary>
		/// Shown by ShowStatus as "Unknown" until a ReadPhone gets an answer.
		/// </summary>
		private string signal = "Unknown";
		private string battery = "Unknown";

		/// <summary>
		/// Works in the current folder: config.xml is read back when it exists, and the address
		/// book and the message folder file are made when missing. An unregistered copy starts
		/// hidden, and the reminder is shown when the window first shows.
		/// </summary>
		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			misc = new Misc();
			reg = new Registration();

			Glb.PathApp = Application.StartupPath;
			// GetFullPath resolves against the current folder, not Glb.PathApp, so a program
			// started from elsewhere uses that folder's Message.xml.
			Glb.PathFolderFile = Path.GetFullPath("Message.xml");
			Glb.alCountry = misc.ListCountry();
			// Without config.xml, every Glb setting keeps its starting value.
			if (File.Exists(Glb.NAME_CONFIGFILE))
				ReadConfig(Glb.NAME_CONFIGFILE);
			misc.CreateEmptyAddressbookFile(Glb.NAME_ADDRESSBOOKFILE);
			misc.CreateEmptyFolderFile(Glb.PathFolderFile);

			reg.RegisterWhenFirstRun();
			Glb.IsRegistered = reg.IsRegistered();
			if (Glb.IsRegistered)
			{
				Glb.LicensedTo = reg.GetRegIE("LT");
				Glb.LicenseKey = reg.GetRegIE("LK");
				this.Text = Glb.NAME_APP;
			}
			else
			{
				this.Text = Glb.NAME_APP + " - Unregistered";
				Glb.RemainingDays = reg.ComputeRemainingDays();
				// Opacity, not Visible, hides the window, so Application.Run still shows the form
				// and raises Shown, which opens the reminder.
				this.Opacity = 0;
			}

			lvMessages.ListViewItemSorter = new ListViewItemComparer(Glb.SorterIndex, this);
			// Setting the selection raises SelectedIndexChanged, which lists that folder. If
			// Glb.FolderName is none of Inbox, Sent and Drafts, nothing is selected and no
			// messages are listed.
			cbxFolder.SelectedItem = Glb.FolderName;
			misc.ShowAddress(lvContacts);
			ShowStatus();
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
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuPhone = new System.Windows.Forms.MenuItem();
			this.mnuReadMessages = new System.Windows.Forms.MenuItem();
			this.mnuContacts = new System.Windows.Forms.MenuItem();
			this.mnuNewContact = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.lvContacts = new System.Windows.Forms.ListView();
			this.colIndex = new System.Windows.Forms.ColumnHeader();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colNumber = new System.Windows.Forms.ColumnHeader();
			this.colEmail = new System.Windows.Forms.ColumnHeader();
			this.pnlMessages = new System.Windows.Forms.Panel();
			this.cbxFolder = new System.Windows.Forms.ComboBox();
			this.lvMessages = new System.Windows.Forms.ListView();
			this.colMsgNumber = new System.Windows.Forms.ColumnHeader();
			this.colMessage = new System.Windows.Forms.ColumnHeader();
			this.colTime = new System.Windows.Forms.ColumnHeader();
			this.pnlAd = new System.Windows.Forms.Panel();
			this.lblAd = new System.Windows.Forms.Label();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.tmrRefresh = new System.Windows.Forms.Timer(this.components);
			this.pnlMessages.SuspendLayout();
			this.pnlAd.SuspendLayout();
			this.SuspendLayout();
			//
			// mainMenu1
			//
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuPhone,
				this.mnuContacts,
				this.mnuExit});
			//
			// mnuPhone
			//
			this.mnuPhone.Index = 0;
			this.mnuPhone.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuReadMessages});
			this.mnuPhone.OwnerDraw = true;
			this.mnuPhone.Text = "Phone";
			this.mnuPhone.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItem_DrawItem);
			this.mnuPhone.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.menuItem_MeasureItem);
			//
			// mnuReadMessages
			//
			this.mnuReadMessages.Index = 0;
			this.mnuReadMessages.OwnerDraw = true;
			this.mnuReadMessages.Text = "Read Messages";
			this.mnuReadMessages.Click += new System.EventHandler(this.mnuReadMessages_Click);
			this.mnuReadMessages.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItem_DrawItem);
			this.mnuReadMessages.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.menuItem_MeasureItem);
			//
			// mnuContacts
			//
			this.mnuContacts.Index = 1;
			this.mnuContacts.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuNewContact});
			this.mnuContacts.OwnerDraw = true;
			this.mnuContacts.Text = "Contacts";
			this.mnuContacts.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItem_DrawItem);
			this.mnuContacts.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.menuItem_MeasureItem);
			//
			// mnuNewContact
			//
			this.mnuNewContact.Index = 0;
			this.mnuNewContact.OwnerDraw = true;
			this.mnuNewContact.Text = "New Contact";
			this.mnuNewContact.Click += new System.EventHandler(this.mnuNewContact_Click);
			this.mnuNewContact.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItem_DrawItem);
			this.mnuNewContact.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.menuItem_MeasureItem);
			//
			// mnuExit
			//
			this.mnuExit.Index = 2;
			this.mnuExit.OwnerDraw = true;
			this.mnuExit.Text = "Exit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			this.mnuExit.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItem_DrawItem);
			this.mnuExit.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.menuItem_MeasureItem);
			//
			// lvContacts
			//
			this.lvContacts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.colIndex,
				this.colName,
				this.colNumber,
				this.colEmail});
			this.lvContacts.Dock = System.Windows.Forms.DockStyle.Left;
			this.lvContacts.FullRowSelect = true;
			this.lvContacts.MultiSelect = false;
			this.lvContacts.Name = "lvContacts";
			this.lvContacts.Size = new System.Drawing.Size(330, 400);
			this.lvContacts.TabIndex = 0;
			this.lvContacts.View = System.Windows.Forms.View.Details;
			this.lvContacts.DoubleClick += new System.EventHandler(this.lvContacts_DoubleClick);
			this.colIndex.Text = "Index";
			this.colIndex.Width = 40;
			this.colName.Text = "Name";
			this.colName.Width = 100;
			this.colNumber.Text = "Number";
			this.colNumber.Width = 90;
			this.colEmail.Text = "Email";
			this.colEmail.Width = 95;
			//
			// pnlMessages
			//
			this.pnlMessages.Controls.Add(this.lvMessages);
			this.pnlMessages.Controls.Add(this.cbxFolder);
			this.pnlMessages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMessages.Name = "pnlMessages";
			this.pnlMessages.TabIndex = 1;
			//
			// cbxFolder
			//
			this.cbxFolder.Dock = System.Windows.Forms.DockStyle.Top;
			this.cbxFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxFolder.Items.AddRange(new object[] {
				"Inbox",
				"Sent",
				"Drafts"});
			this.cbxFolder.Name = "cbxFolder";
			this.cbxFolder.TabIndex = 0;
			this.cbxFolder.SelectedIndexChanged += new System.EventHandler(this.cbxFolder_SelectedIndexChanged);
			//
			// lvMessages
			//
			this.lvMessages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.colMsgNumber,
				this.colMessage,
				this.colTime});
			this.lvMessages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvMessages.FullRowSelect = true;
			this.lvMessages.Name = "lvMessages";
			this.lvMessages.TabIndex = 1;
			this.lvMessages.View = System.Windows.Forms.View.Details;
			this.lvMessages.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvMessages_ColumnClick);
			this.colMsgNumber.Text = "Number";
			this.colMsgNumber.Width = 100;
			this.colMessage.Text = "Message";
			this.colMessage.Width = 200;
			this.colTime.Text = "Time";
			this.colTime.Width = 120;
			//
			// pnlAd
			//
			this.pnlAd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlAd.Controls.Add(this.lblAd);
			this.pnlAd.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlAd.Name = "pnlAd";
			this.pnlAd.Size = new System.Drawing.Size(760, 60);
			this.pnlAd.TabIndex = 2;
			this.pnlAd.Visible = false;
			//
			// lblAd: the ad area is a plain placeholder; the ad service is not part of this program.
			//
			this.lblAd.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblAd.Name = "lblAd";
			this.lblAd.Text = "Advertisement";
			this.lblAd.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// statusBar1
			//
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.TabIndex = 3;
			//
			// tmrRefresh
			//
			this.tmrRefresh.Tick += new System.EventHandler(this.tmrRefresh_Tick);
			//
			// frmMain
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(760, 480);
			this.Controls.Add(this.pnlMessages);
			this.Controls.Add(this.lvContacts);
			this.Controls.Add(this.pnlAd);
			this.Controls.Add(this.statusBar1);
			this.Menu = this.mainMenu1;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MMS Courier";
			this.Shown += new System.EventHandler(this.frmMain_Shown);
			this.pnlMessages.ResumeLayout(false);
			this.pnlAd.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new frmMain());
		}

		private void frmMain_Shown(object sender, System.EventArgs e)
		{
			if (Glb.IsRegistered)
			{
				// A registered copy sees no reminder and starts the timed reads at once.
				StartRefreshing("withoutproxy");
				return;
			}
			// The window stays hidden behind the reminder, whose own buttons show it or end the
			// program. An ended trial leaves only Register, Buy Now and Exit.
			frmReminder reminder = new frmReminder(Glb.VERSION, this);
			reminder.lblInfo.Text = "There are " + misc.FormatDays(Glb.RemainingDays) + " remaining.";
			if (!reg.IsWithinTrial())
			{
				reminder.lblInfo.Text = "The trial period has ended. Please register to go on using " + Glb.NAME_APP + ".";
				reminder.btnLater.Enabled = false;
			}
			// Modal with this window as owner, so the rest of this handler waits until the
			// reminder closes.
			reminder.ShowDialog(this);
			// Exit on the reminder closes the windows from inside its modal loop, which under Mono
			// leaves the program's own loop running with no window: end the program.
			if (IsDisposed)
				Environment.Exit(0);
		}

		/// <summary>
		/// Shows or hides the ad area.
		/// </summary>
		public void SetAd(bool show)
		{
			pnlAd.Visible = show;
		}

		/// <summary>
		/// Starts reading the phone again every Glb.DelayTime seconds.
		/// </summary>
		public void StartRefreshing(string mode)
		{
			// The setting is in seconds and Interval is in milliseconds, so a Delay of 60 gives
			// 60000. A Delay of zero or less throws here, because a Timer's interval must be
			// positive.
			tmrRefresh.Interval = Glb.DelayTime * 1000;
			tmrRefresh.Start();
		}

		// Reads back the settings that Misc.WriteConfig2File writes.
		private void ReadConfig(string filename)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(filename);
			// Only the root's direct children are read, matched by their local name. Unknown
			// elements are skipped, and missing ones leave their Glb value unchanged. A
			// ReceivingTimeout or Delay that is not an integer throws a FormatException, which
			// escapes the constructor.
			foreach (XmlNode n in doc.DocumentElement.ChildNodes)
			{
				switch (n.LocalName)
				{
					case "Modem": Glb.currentModem = n.InnerText; break;
					case "Port": Glb.currentPort = n.InnerText; break;
					case "Baud": Glb.currentBaud = n.InnerText; break;
					case "ParityCheck": Glb.currentParitycheck = n.InnerText; break;
					case "DataBit": Glb.currentDatabit = n.InnerText; break;
					case "StopBit": Glb.currentStopbit = n.InnerText; break;
					case "ReceivingTimeout": Glb.ReceivingTimeout = Convert.ToInt32(n.InnerText); break;
					case "Delay": Glb.DelayTime = Convert.ToInt32(n.InnerText); break;
					case "Apn": Glb.currentApn = n.InnerText; break;
					case "UserName": Glb.currentUsername = n.InnerText; break;
					case "Password": Glb.currentPassword = n.InnerText; break;
					case "Proxy": Glb.currentProxy = n.InnerText; break;
					case "Mmsc": Glb.currentMmsc = n.InnerText; break;
					case "DialingNumber": Glb.DialingNumber = n.InnerText; break;
				}
			}
		}

		/// <summary>
		/// Reads the phone's details and its messages into the folders, then lists them. A port
		/// that cannot be opened, or a phone that stops answering, is told in the status bar.
		/// </summary>
		public void ReadPhone()
		{
			// The parity is given by its first letter: None, Odd, Even, Mark or Space.
			System.IO.Ports.SerialPort port = new System.IO.Ports.SerialPort(Glb.currentPort, Convert.ToInt32(Glb.currentBaud),
				(Parity)"NOEMS".IndexOf(Glb.currentParitycheck.Substring(0, 1).ToUpper()), Convert.ToInt32(Glb.currentDatabit),
				Glb.currentStopbit == "1.5" ? StopBits.OnePointFive : (StopBits)Convert.ToInt32(Glb.currentStopbit));
			// The port is built before this try, so a bad baud, data bit, parity or stop bit
			// setting throws out of ReadPhone instead of reaching the status bar. "1" and "2" map
			// by number to StopBits.One and Two. "1.5" needs its own case because Convert.ToInt32
			// cannot read it.
			try
			{
				port.Open();
				AtCommon at = new AtCommon();
				// Echo is turned off first, so later replies hold only the answer and not the
				// command again.
				at.ParseAte0(Exchange(port, at.AT_E0));
				Glb.Make = at.ParseAtcgmiGeneral(Exchange(port, at.AT_CGMI));
				// AtCommon reads the maker. Only an exact, case-sensitive match of these three
				// names switches the command set; any other maker keeps AtCommon.
				if (Glb.Make == "Motorola")
					at = new AtMotorola();
				else if (Glb.Make == "Siemens")
					at = new AtSiemens();
				else if (Glb.Make == "Nokia")
					at = new AtNokia();
				Glb.Model = at.ParseAtcgmm(Exchange(port, at.AT_CGMM));
				Glb.Version = at.ParseAtcgmr(Exchange(port, at.AT_CGMR));
				Glb.Imei = at.ParseAtcgsn(Exchange(port, at.AT_CGSN));
				Glb.Imsi = at.ParseAtcimi(Exchange(port, at.AT_CIMI));
				// Without an IMSI, the MCC, MNC and country keep the values from an earlier read.
				if (Glb.Imsi != "Unknown")
				{
					// The IMSI starts with the three-digit MCC and the two-digit MNC.
					Glb.MCC = Glb.Imsi.Substring(0, 3);
					// For example, "123456789012345" gives MCC "123" and MNC "45".
					Glb.MNC = Glb.Imsi.Substring(3, 2);
					Glb.CountryCode = misc.WhichCountry(Glb.MCC, Glb.alCountry, "code");
					Glb.CountryName = misc.WhichCountry(Glb.MCC, Glb.alCountry, "name");
				}
				Glb.CSCANumber = at.ParseAtcsca(Exchange(port, at.AT_CSCA));
				Glb.OP = at.ParseAtcops(Exchange(port, at.AT_COPS));
				int cbc = at.ParseAtcbc(Exchange(port, at.AT_CBC));
				// A negative reading means no answer; 80 gives "80%".
				battery = cbc < 0 ? "Unknown" : cbc + "%";
				signal = misc.GetCSQDbm(at.ParseAtcsq(Exchange(port, at.AT_CSQ)));

				// Mode 0 is PDU mode, so the listings arrive as hex PDUs. The digits 0 to 3 passed
				// below are the PDU-mode statuses received unread, received read, stored unsent
				// and stored sent.
				Exchange(port, at.AT_CMGF_0);
				Exchange(port, at.AT_CPMS_MT);
				at.ParseSMSs(Exchange(port, at.AT_CMGL_0), "Unread", "0");
				at.ParseSMSs(Exchange(port, at.AT_CMGL_1), "Read", "1");
				at.ParseSMSs(Exchange(port, at.AT_CMGL_2), null, "2");
				at.ParseSMSs(Exchange(port, at.AT_CMGL_3), null, "3");
				// The port is closed before the lists are redrawn, so the next tick can open it
				// again.
				port.Close();
				Glb.ConnectingStatus = "connected";
				ShowMessages();
				ShowStatus();
			}
			catch (Exception ex)
			{
				Glb.ConnectingStatus = "disconnected";
				// IsOpen tells a failed Open apart from a phone that failed during the exchange,
				// for example "Cannot open port COM1: … | disconnected".
				statusBar1.Text = (port.IsOpen ? "Cannot read the phone on port " : "Cannot open port ") + Glb.currentPort + ": " + ex.Message + " | " + Glb.ConnectingStatus;
				port.Close();
				misc.ReportError(ex.Message + "--Error in reading the phone!");
			}
		}

		// Writes a command and reads until the reply ends in OK or tells an error, or until
		// Glb.ReceivingTimeout milliseconds pass.
		private string Exchange(System.IO.Ports.SerialPort port, string command)
		{
			// Drops bytes left from an earlier command, such as a late reply after a timeout, so
			// they are not taken as this reply.
			port.DiscardInBuffer();
			port.Write(command);
			string reply = "";
			DateTime end = DateTime.Now.AddMilliseconds(Glb.ReceivingTimeout);
			// The loop stops at a reply that ends in OK after trimming, for example "\r\n+CSQ:
			// 20,99\r\n\r\nOK\r\n", or at ERROR anywhere. On timeout it returns whatever came,
			// with no exception. A ReceivingTimeout of zero returns "" without reading.
			while (DateTime.Now < end && !reply.TrimEnd().EndsWith("OK") && reply.IndexOf("ERROR") < 0)
			{
				if (port.BytesToRead > 0)
					reply = reply + port.ReadExisting();
				else
					Thread.Sleep(20);
			}
			return reply;
		}

		private void ShowStatus()
		{
			// For example "Nokia 6230 | Op | Country | Signal: -73 dBm | Battery: 80% |
			// connected".
			statusBar1.Text = Glb.Make + " " + Glb.Model + " | " + Glb.OP + " | " + Glb.CountryName
				+ " | Signal: " + signal + " | Battery: " + battery + " | " + Glb.ConnectingStatus;
		}

		// Lists the messages of the folder Glb.FolderName, their text decoded.
		private void ShowMessages()
		{
			lvMessages.Items.Clear();
			XmlDocument doc = new XmlDocument();
			doc.Load(Glb.PathFolderFile);
			// With Glb.FolderName "Inbox", the path is "/Folders/Inbox/Message". A message missing
			// its Content node or its Indicator, Number or Time attribute throws a
			// NullReferenceException.
			foreach (XmlNode n in doc.DocumentElement.SelectNodes("/Folders/" + Glb.FolderName + "/Message"))
			{
				// The stored PDU is decoded with the country code from the last IMSI read.
				SMS sms = new SMS(n.SelectSingleNode("Content").InnerText, null, n.Attributes["Indicator"].Value, Glb.CountryCode);
				sms.parseStream();
				ListViewItem li = new ListViewItem(n.Attributes["Number"].Value);
				li.SubItems.Add(sms.msgReadable);
				li.SubItems.Add(n.Attributes["Time"].Value);
				lvMessages.Items.Add(li);
			}
			// Sorts with the comparer last set by the constructor or a column click.
			lvMessages.Sort();
		}

		private void cbxFolder_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The list is a DropDownList, so the text is always one of its three items.
			Glb.FolderName = cbxFolder.Text;
			ShowMessages();
		}

		private void lvMessages_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Each new comparer turns its column's order around.
			lvMessages.ListViewItemSorter = new ListViewItemComparer(e.Column, this);
			lvMessages.Sort();
		}

		private void mnuReadMessages_Click(object sender, System.EventArgs e)
		{
			ReadPhone();
		}

		private void tmrRefresh_Tick(object sender, System.EventArgs e)
		{
			// Ticks run on the UI thread, so the window stops responding while ReadPhone waits, up
			// to ReceivingTimeout for each command.
			ReadPhone();
		}

		private void mnuNewContact_Click(object sender, System.EventArgs e)
		{
			new frmNewcontact().ShowDialog(this);
			// The list is reloaded however the dialog closed.
			misc.ShowAddress(lvContacts);
		}

		private void lvContacts_DoubleClick(object sender, System.EventArgs e)
		{
			// A double-click on empty space selects nothing and is ignored.
			if (lvContacts.SelectedItems.Count == 0)
				return;
			// The dialog is given the row to edit.
			new frmNewcontact(lvContacts.SelectedItems[0]).ShowDialog(this);
			misc.ShowAddress(lvContacts);
		}

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void menuItem_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
		{
			MenuItem mi = (MenuItem)sender;
			e.ItemHeight = Glb.MIN_MENU_HEIGHT;
			// The width is the item text measured in Glb.menuFont, plus Glb.PIC_AREA_SIZE. Every
			// item gets the same fixed height.
			e.ItemWidth = (int)e.Graphics.MeasureString(mi.Text, Glb.menuFont).Width + Glb.PIC_AREA_SIZE;
		}

		private void menuItem_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			// Every owner-drawn item in the menu shares this one drawing routine.
			MainMenuItemDrawing.DrawMenuItem(e, (MenuItem)sender);
		}
	}
}
