/*
 * Holds the program's shared state as public static fields: fixed app constants and service
 * addresses, file paths, modem and phone details, serial-port settings, trial and licence state,
 * list sorting, and menu colours. None of the fields is readonly, so any code may overwrite one
 * and readers see whatever was written last. Field initialisers run once, in textual order, when
 * the type is first used, so a derived string must come after the fields it reads.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DotRas;

namespace SMS_Smart
{
	/// <summary>
	/// Global Variables used in the app
	/// </summary>
	public class Glb
	{
		#region Tuning Value
		public static int RecomposingIndex			= 0;
		/// <summary>
		/// No initialiser is given, so this holds the enum's default value until something assigns
		/// it.
		/// </summary>
		public static RasConnectionState ConnectionState;
		
		#endregion
		/// <summary>
		/// Untyped ArrayLists that stay null until assigned, so callers must check for null before
		/// enumerating them.
		/// </summary>
		public static ArrayList alCom;
		public static ArrayList alCountry;
		public static ArrayList alModem;
		/// <summary>
		/// Licence strings start as null; LicensedTo and LicenseKey are filled in by the
		/// registration form once a key is accepted.
		/// </summary>
		public static string LicensedTo;
		public static string Reminder;
		public static string LicenseKey;

		static public string NAME_APP				= "MMS Courier";
		static public string NAME_COMPANY			= "Nornefen Studio";
		static public string VERSION				= "1.2";

		static public string URL					= "http://www.nornefen.com";
		static public string EMAIL					= "service@nornefen.com";
		static public string AUTHOR					= "Sam Taylor";

		/// <summary>
		/// These strings are built from URL when the type is initialised. URL must stay declared
		/// above them: otherwise it would still be null at that point and only the path suffix
		/// would remain. Later changes to URL do not update these strings.
		/// </summary>
		static public string URL_ORDERPAGE					= Glb.URL + "/order.aspx";
		static public string URL_AD_CPC_DOWN		= "";
		static public string URL_AD_CPC_UP			= "";
		static public string URL_QUERY4VERSION		= Glb.URL + "/query4version.aspx?prod=mmscourier";
		static public string URL_QUERY4PAYMENT		= Glb.URL + "/query4payment.aspx?prod=mmscourier";
		static public string URL_COLLECTINFO		= Glb.URL + "/mgm_collectinfo.aspx";
		static public string URL_DOWNLOAD			= Glb.URL + "/downloadstart.aspx?prod=mmscourier&ver=lite";
		static public string URL_OPERATORSETTING	= Glb.URL + "/operatorsetting.aspx";
		
		static public string YEAR					= "2009";
		static public string HOSTNAME				= "localhost";
		static public string USERNAME				= "NA";
		
		static public int ADNUMBER					= 5;

		static public string NAME_HELPFILE			= "Help.chm";
		static public string NAME_CONFIGFILE		= "config.xml";
		static public string NAME_ADDRESSBOOKFILE	= "addressbook.xml";


		/// <summary>
		/// Path fields start as null and must be assigned before any file path is built from them.
		/// </summary>
		static public string PathFolderFile			= null;
		static public string PathApp				= null;
		static public string PathFolderRoot			= null;
		static public string PathFolderSent			= null;
		static public string PathFolderDrafts		= null;
		static public string PathFolderDeleted		= null;
		static public string FolderName				= "Sent";

		static public string DialingNumber			= "*99***1#";	
		/// <summary>
		/// Phone and network details default to the text "Unknown" rather than null, so they can be
		/// displayed or concatenated without null checks.
		/// </summary>
		static public string CountryCode			= "Unknown";
		static public string CountryName			= "Unknown";
		static public string MCC					= "Unknown";
		static public string MNC					= "Unknown";
		static public string OP						= "Unknown";
		static public string Imei					= "Unknown";
		static public string Imsi					= "Unknown";
		static public string Version				= "Unknown";
		static public string CSCANumber				= "Unknown";
		static public string LocalNumber			= "Unknown";
		static public string Model					= "Unknown";
		static public string Make					= "Unknown";
		static public string ConnectingStatus		= "disconnected";
		static public string ComposingStatus		= "idle";

		/// <summary>
		/// TRIAL_DAYS is the trial length. RemainingDays is a separate counter that starts equal to
		/// it and can change independently.
		/// </summary>
		static public int TRIAL_DAYS				= 15;
		static public int RemainingDays				= 15;
		static public bool IsRegistered				= false;

		/// <summary>
		/// Active modem and connection settings are kept as strings, including the serial
		/// parameters (port, baud, parity letter, data and stop bits). Any code that needs numbers
		/// must parse them back.
		/// </summary>
		static public string currentModem				= "";
		static public string currentApn				= "";
		static public string currentUsername		= "";
		static public string currentPassword		= "";
		static public string currentMmsc			= "";
		static public string currentProxy			= "";
		static public string currentPort			= "COM3";
		static public string lastPortInList			= "COM3";
		static public string currentBaud			= "115200";
		static public string currentParitycheck		= "N";
		static public string currentDatabit			= "8";
		static public string currentStopbit			= "1";
		
		static public int ReceivingTimeout			= 1200;
		static public int DelayTime					= 180;
		static public short RTHRESHOLD				= 10; // 1PDU=140B; RTHRESHOLD PDUS = 1400Bs
		static public int BUFFER_SIZE				= 2048;
		static public int SMS_CAPACITY				= 100;
		static public string RetrievingStatus		= "";

		/// <summary>
		/// Holds three sort directions, using the codes in the SorterIndex comment. SorterIndex
		/// picks one of them, so with the defaults Sorter[2] gives -1, which is descending.
		/// SorterIndex must stay between 0 and 2 or the array lookup throws.
		/// </summary>
		public static int[] Sorter					= new int[3]{1, 1, -1};
		public static int SorterIndex				= 2; //-1 descending, 0 unspecified, 1 ascending

		/// <summary>
		/// Explicit values let these states be stored or compared as integers, with bulk_all (4)
		/// after the individual states.
		/// </summary>
		public enum enmBulkStatus 
		{ 
			bulk_unread 		= 0,
			bulk_read 			= 1,
			bulk_drafts			= 2,
			bulk_sent			= 3,
			bulk_all 			= 4,
		} 

		public enum enmMaker 
		{ 
			motorola 		= 0,
			nokia 			= 1,
			ericsson		= 2,
			siemens 		= 3,
			samsung 		= 4,
		} 


		#region OneOutlook
		/// <summary>
		/// Menu layout sizes, plus the menu font, which is read from the system setting once at
		/// type initialisation.
		/// </summary>
		static public int PIC_AREA_SIZE 					= 24;
		static public int MIN_MENU_HEIGHT 					= 22;
		static public Font menuFont 						= SystemInformation.MenuFont;

		public static Color CheckBoxColor					= Color.FromArgb(255, 192, 111);
		public static Color DarkCheckBoxColor				= Color.FromArgb(254, 128, 62);
		public static Color SelectionColor					= Color.FromArgb(255, 238, 194);
		public static Color TextColor						= Color.FromKnownColor(KnownColor.MenuText);
		public static Color TextDisabledColor				= Color.FromKnownColor(KnownColor.GrayText);
		public static Color MenuBgColor						= Color.White;
		public static Color MainColor						= Color.FromKnownColor(KnownColor.Control);
		public static Color MenuDarkColor					= Color.FromKnownColor(KnownColor.ActiveCaption);
		/// <summary>
		/// FromArgb takes the caption colour's RGB and gives it alpha 110 of 255, a partly
		/// transparent tint. MenuLightColor2 below uses alpha 50, so it is fainter.
		/// </summary>
		public static Color MenuDarkColor2					= Color.FromArgb(110, Color.FromKnownColor(KnownColor.ActiveCaption));
		public static Color MenuLightColor					= Color.FromKnownColor(KnownColor.InactiveCaption);
		public static Color MenuLightColor2					= Color.FromArgb(50, Color.FromKnownColor(KnownColor.InactiveCaption));
		#endregion
	}
}
