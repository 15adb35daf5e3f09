/*
 * Gathers the helpers a desktop SMS/MMS tool needs around its main forms: it finds serial ports in
 * the registry and modems through DotRas, formats modem signal levels, writes the modem
 * configuration and creates or reads the XML files for contacts and message folders. It also
 * checks user input, fills and reads country-code combo boxes, and looks up country data by mobile
 * country code. Most methods are independent, but ListPorts and GetLastPort share the valueNames
 * field. ReportError, ReportSucc and ReportReg store their text and cookies in fields, then hand a
 * shallow copy of the object to a background thread that sends one HTTP GET to the collection URL.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO.Ports;
using System.IO;
using System.Xml;
using DotRas;
using System.Drawing;
using System.Threading;
using System.Net;
using Microsoft.Win32;
using System.Xml.XPath;
using System.Collections.ObjectModel;

namespace SMS_Smart
{
    /// <summary>
    /// Each instance holds a little per-call state in its fields. The fields are overwritten by
    /// every registry read and every report call, and the report methods copy the object before
    /// starting their thread so the values travel with it.
    /// </summary>
    public class Misc
    {
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const int CREATE_NEW = 1;
        private const int CREATE_ALWAYS = 2;
        private const int OPEN_EXISTING = 3;
        private const int OPEN_ALWAYS = 4;
        private const int INVALID_HANDLE_VALUE = -1;
        private const int FILE_SHARE_READ = 0x00000001;
        private const int FILE_SHARE_WRITE = 0x00000002;
        private const uint FILE_ATTRIBUTE_READONLY = 0x00000001;
        private const uint FILE_ATTRIBUTE_HIDDEN = 0x00000002;
        private const uint FILE_ATTRIBUTE_SYSTEM = 0x00000004;
        private const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;
        private const uint FILE_ATTRIBUTE_ARCHIVE = 0x00000020;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
        private const uint FILE_ATTRIBUTE_TEMPORARY = 0x00000100;
        private const uint FILE_ATTRIBUTE_COMPRESSED = 0x00000800;

        private const uint FILE_FLAG_NO_BUFFERING   = 0x20000000;
        private const uint FILE_FLAG_WRITE_THROUGH  = 0x80000000;

        /// <summary>
        /// Holds the value names of the SERIALCOMM registry key from the last ListPorts or
        /// GetLastPort call. Each of those calls replaces it, and entry i goes with value i of the
        /// key.
        /// </summary>
        private string[] valueNames;
        /// <summary>
        /// Holds the text for the next report thread. ReportError and ReportSucc store the caller's
        /// text here, and ReportReg stores it with its prefix already added. It is read from the
        /// copied object on the worker thread, not from this instance.
        /// </summary>
        private string glbErrorStr;
        /// <summary>
        /// Cookie container handed to the report threads. MemberwiseClone copies only the
        /// reference, so the thread works with the caller's own container.
        /// </summary>
        private CookieContainer glbCC;

        /// <summary>
        /// Returns true only when the server's reply, trimmed, is exactly "yes". Any other reply
        /// gives false, and so does the "no" that QueryGeneral returns on failure. A null email
        /// throws on Trim, which the catch turns into false.
        /// </summary>
        public static bool Query4Payment(string _email)
        {
            try
            {
                // The email is trimmed and added to the end of the payment query URL as the email
                // parameter.
                string urlstr = Glb.URL_QUERY4PAYMENT + "&email=" + _email.Trim();
                string res = QueryGeneral(urlstr);
                // Trimming lets a reply such as "yes" followed by a newline still count as a
                // match.
                if (res.Trim() == "yes")
                    return true;
                else
                    return false;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends a plain GET and returns the whole response body as one string. Any failure (a
        /// timeout, a DNS error, an HTTP error status) returns the preset "no", so a caller cannot
        /// tell a failed request from a server that replied "no".
        /// </summary>
        public static string QueryGeneral(string _url)
        {
            string result = "no";
            try
            {
                // WebRequest.Create picks the request type from the URL scheme. The cast assumes
                // an http or https URL; any other scheme throws, and the catch returns "no".
                HttpWebRequest httpWebRq = (HttpWebRequest)WebRequest.Create(_url);
                // after 10 seconds, abort this request
                httpWebRq.Timeout = 10000;
                HttpWebResponse httpWebRs = (HttpWebResponse)httpWebRq.GetResponse();

                Stream sStream = httpWebRs.GetResponseStream();
                StreamReader StreamRd = new StreamReader(sStream);
                // The body is read to the end before anything is closed, so the full reply is in
                // hand before the connection is released.
                result = StreamRd.ReadToEnd();
                // Closing the reader, the stream and then the response returns the connection to
                // the pool. Abort afterwards cancels nothing, because the exchange is already
                // finished.
                StreamRd.Close();
                sStream.Close();
                httpWebRs.Close();
                httpWebRq.Abort();
                return result;
            }
            catch (Exception ep)
            {
                return result;
            }
        }

        // Before trim the port name, such as "COM2\Serial Port0", but I need "COM2". Then use this method
        public string TrimPortName(string aName)
        {
            string result = aName;
            // Scans from the last character back to the last digit and keeps everything up to and
            // including it, so "COM12x" becomes "COM12". Index 0 is never checked, and a string
            // with no digit after its first character is returned whole, only trimmed.
            for (int i = aName.Length - 1; i > 0; i--)
            {
                if (aName[i] == '0' || aName[i] == '1' || aName[i] == '2' || aName[i] == '3' || aName[i] == '4' ||
                    aName[i] == '5' || aName[i] == '6' || aName[i] == '7' || aName[i] == '8' || aName[i] == '9')
                {
                    result = aName.Substring(0, i + 1);
                    break;
                }
            }

            return result.Trim();
        }

        // List Ports on PC...
        public ArrayList ListPorts()
        {
            // The list stays empty when the registry key is missing.
            ArrayList al = new ArrayList();

            // The key is opened read-only. Each value's data is a port name, while the value names
            // are device paths.
            RegistryKey tmpKey = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM", false);
            // The key is there only while the machine has a serial port.
            if (tmpKey == null)
                return al;
            // This fills the shared field that GetLastPort also overwrites.
            valueNames = tmpKey.GetValueNames();

            // ValueCount and the name array come from the same key handle, so index i is always
            // valid inside this loop. Each port name goes through TrimPortName before it is added.
            for (int i = 0; i < tmpKey.ValueCount; i++)
            {
                al.Add(TrimPortName(tmpKey.GetValue(valueNames[i]).ToString()));
            }
            tmpKey.Close();

            return al;
        }

        // List Modems on PC...
        public ArrayList ListModems()
        {
            ArrayList list;
            list = new ArrayList();
            // DotRas returns the RAS devices of the "modem" type. Their Name values are what the
            // list shows.
            ReadOnlyCollection<RasDevice> devices = RasDevice.GetDevicesByType("modem");
            // The placeholder stays at index 0, so a combo box filled from this list has its first
            // real modem at index 1 and its modem count is devices.Count plus one.
            list.Add("Select Modem");
            for (int i = 0; i < devices.Count; i++)
                list.Add(devices[i].Name);
            return list;
        }

        // Get the serial port name...
        public string GetLastPort()
        {
            // "COM3" is what the method returns when the key is missing (OpenSubKey gives null and
            // the next line throws) or has no values (ValueCount - 1 is -1). Both cases end in the
            // catch.
            string lastport = "COM3";
            try
            {
                RegistryKey tmpKey = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM", false);
                valueNames = tmpKey.GetValueNames();
                // Takes the value that comes last in the registry's enumeration order, which is
                // not necessarily the highest port number.
                lastport = Convert.ToString(tmpKey.GetValue(valueNames[tmpKey.ValueCount - 1]));
                tmpKey.Close();
                // Unlike TrimPortName, this drops at most one trailing non-digit, so "COM4x"
                // becomes "COM4" but "COM4xy" becomes "COM4x". An empty value makes Substring
                // throw, and the catch then returns that empty string.
                string s = lastport.Substring(lastport.Length - 1);
                if ((s != "0") && (s != "1") && (s != "2") && (s != "3") && (s != "4") && (s != "5") &&
                    (s != "6") && (s != "7") && (s != "8") && (s != "9"))
                {
                    lastport = lastport.Substring(0, lastport.Length - 1);
                }
                return lastport;
            }
            catch
            {
                return lastport;
            }
        }

        public Misc()
        {
        }

        //dBm Value Condition
        //0 -113dBm or less
        //1 -111dBm
        //2 30 -109dBm ~ -53dBm
        //31 -51dBm or greater
        //99 not detectable
        public string GetCSQDbm(int level)
        {
            // Levels outside 0 to 31 that are not 99 return this empty string.
            string dbm = "";
            if (level == 0) dbm = "-113dBm";
            if (level == 1) dbm = "-111dBm";
            if (level == 31) dbm = "-51dBm";
            // Each step above 2 adds 2 dBm. For example, level 10 gives -109 + 8 * 2 = -93dBm,
            // level 2 gives -109dBm and level 30 gives -53dBm, which joins the fixed value for 31.
            if ((level >= 2) && (level <= 30)) dbm = Convert.ToString(-109 + (level - 2) * 2) + "dBm";
            if (level == 99) dbm = "Not Detectable";
            return dbm;
        }

        public string FormatDays(int d)
        {
            // Zero and one both take the singular, so 0 gives "0 day", 1 gives "1 day" and 2 gives
            // "2 days". Negative values get "days".
            if ((d == 0) || (d == 1))
            {
                return d.ToString() + " day";
            }
            else
            {
                return d.ToString() + " days";
            }
        }

        /// <summary>
        /// Writes the modem and connection settings as one XML document and returns true on
        /// success. On any failure it shows the error, sends a report and returns false instead of
        /// throwing.
        /// </summary>
        public bool WriteConfig2File(string filename, string appname, string modemname, string port, string baud,
            string pc, string db, string sb, string timeout, string delay, string apn, string proxy, string mmsc, string dialingnumber, string uname,string upwd)
        {
            bool r;
            r = false;
            XmlTextWriter tw = null;
            try
            {
                // Creating the writer replaces any existing file at that path and writes it in
                // UTF-8.
                tw = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
                // Passing true marks the document as standalone in the XML declaration.
                tw.WriteStartDocument(true);
                // The root is placed in the "con" namespace. Every setting element below uses
                // appname as its namespace, so code that reads the file must query the elements
                // with that same namespace URI.
                tw.WriteStartElement("Configuration", "con");
                tw.WriteElementString("Modem", appname, modemname);
                tw.WriteElementString("Port", appname, port);
                tw.WriteElementString("Baud", appname, baud);
                tw.WriteElementString("ParityCheck", appname, pc);
                tw.WriteElementString("DataBit", appname, db);
                tw.WriteElementString("StopBit", appname, sb);
                tw.WriteElementString("ReceivingTimeout", appname, timeout);
                tw.WriteElementString("Delay", appname, delay);
                tw.WriteElementString("Apn", appname, apn);
                // The element order differs from the parameter order: UserName and Password come
                // between Apn and Proxy. The element names, not their positions, are what tie the
                // file to the parameters.
                tw.WriteElementString("UserName", appname, uname);
                tw.WriteElementString("Password", appname, upwd);
                tw.WriteElementString("Proxy", appname, proxy);
                tw.WriteElementString("Mmsc", appname, mmsc);
                tw.WriteElementString("DialingNumber", appname, dialingnumber);
                tw.WriteEndElement();
                tw.WriteEndDocument();
                // Close is called here on success and again in finally. A second Close on an
                // already closed XmlTextWriter does nothing further.
                tw.Close();
                r = true;
            }
            catch (Exception ep)
            {
                // The user sees the message at once, and the same text, with a suffix added, goes
                // to the background report.
                MessageBox.Show(ep.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ReportError(ep.Message +"--Error in writing config to file!");
                r = false;
            }
            finally
            {
                // A write that throws still leaves the file closed.
                if (tw != null)
                    tw.Close();
            }
            return r;
        }

        //create an empty address book file
        public void CreateEmptyAddressbookFile(string path)
        {
            // An existing file is left untouched, so calling this at every start-up keeps stored
            // contacts.
            if (File.Exists(path) == false)
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root;
                // The declaration node is added before the root, so the saved file begins with an
                // XML declaration followed by an empty Contacts element.
                XmlNode dec = doc.CreateNode(XmlNodeType.XmlDeclaration,"haha","isis");
                doc.AppendChild(dec);
                // ShowAddress looks for Contact elements under this root element.
                root = doc.CreateElement("Contacts");
                doc.AppendChild(root);
                try
                {
                    // Only saving is guarded. A failure is shown to the user and reported, and the
                    // caller gets no signal of it.
                    doc.Save(path);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Failed to create address book file! \n" + ex.ToString(), "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ReportError("Failed to create address book file! \n" + ex.ToString());
                }
            }
        }

        //show address names in listview
        public void ShowAddress(ListView lv)
        {
            try
            {
                // The view is cleared before loading, so a load failure leaves it empty. A failure
                // part-way through leaves the rows added so far.
                lv.Items.Clear();
                string str = "/Contacts/Contact";
                XmlDocument myDoc = new XmlDocument();
                // The path comes from the global settings, not from a parameter, so this always
                // reads the address book file that Glb names.
                myDoc.Load(Glb.NAME_ADDRESSBOOKFILE);
                XmlElement root = myDoc.DocumentElement;
                // The absolute path /Contacts/Contact returns every Contact element under the
                // Contacts root, in document order.
                XmlNodeList myNodes = root.SelectNodes(str);
                ListViewItem li;
                foreach (XmlNode n in myNodes)
                {

                    // Each Contact needs the Index, FirstName, LastName, Number and Email
                    // attributes. A missing one gives a null reference, which stops the loop and
                    // is reported but not shown.
                    li = new ListViewItem(n.Attributes["Index"].Value);
                    // First and last name are joined with one space, so a contact with no last
                    // name still ends with a trailing space.
                    li.SubItems.Add(n.Attributes["FirstName"].Value + " " + n.Attributes["LastName"].Value);
                    li.SubItems.Add(n.Attributes["Number"].Value);
                    li.SubItems.Add(n.Attributes["Email"].Value);

                    lv.Items.Add(li);
                }
            }
            catch (Exception ex)
            {
                ReportError(ex.Message);
            }
        }

        //Verify numbers or emails entered by user
        public bool VerifyText(string str, string aswhat)
        {
            // Returns false with no message when aswhat starts with neither "number" nor "email".
            // In the other cases the user sees a message box for each rejection.
            bool checkresult = false;

            // The prefix test lets values such as "number1" or " number" choose the number checks.
            if (aswhat.Trim().StartsWith("number"))
            {
                //Verify empty number
                if (str == "")
                {
                    checkresult = false;
                    MessageBox.Show("Please specify mobile number!", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return checkresult;
                }
                //Verify length of the number
                if (str.Length < 5)
                {
                    checkresult = false;
                    MessageBox.Show("The number must contain at least 5 digits!", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return checkresult;
                }
                try
                {
                    // Int64 parsing accepts a sign and surrounding white space. "12345" passes,
                    // "00000" parses to 0 and fails the positive test, "-12345" fails the same
                    // way, and "12a45" throws and lands in the catch.
                    Int64 phonenumber = Convert.ToInt64(str);
                    if (phonenumber > 0) checkresult = true;
                    else checkresult = false;
                    // "+12345" parses as a positive number, so this extra test is what rejects
                    // numbers written with a leading plus.
                    if (str.Trim().StartsWith("+"))
                    {
                        checkresult = false;
                    }
                }
                catch (Exception)
                {
                    checkresult = false;
                }
                if (checkresult == false) MessageBox.Show("Please enter valid number!", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (aswhat.Trim().StartsWith("email"))
            {
                // An empty email is accepted. A non-empty one only needs an '@' somewhere, so "a@"
                // passes and "a.b" fails.
                if (((str.Length != 0) && (str.IndexOf("@") == -1)))
                {
                    checkresult = false;
                    MessageBox.Show("Please enter valid email!", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    checkresult = true;
                }
            }

            return checkresult;
        }

        /// <summary>
        /// Returns the positions in lv.Items of the selected items, as boxed ints, in the order
        /// SelectedItems lists them. Nothing is selected gives an empty list.
        /// </summary>
        public ArrayList GetSelectedIndex(ListView lv)
        {
            ArrayList al = new ArrayList();
            foreach (ListViewItem lvi in lv.SelectedItems)
            {
                al.Add(lv.Items.IndexOf(lvi));
            }
            return al;
        }

        public string GetCountryCodeFromCombo(ComboBox cbx)
        {
            //countrycode
            string str = Convert.ToString(cbx.Items[cbx.SelectedIndex]);
            // Items have the form "Name (code-mcc)". For "Afghanistan (93-412)" the split gives
            // "Afghanistan ", "93-412" and "", and the part before the hyphen is "93". The result
            // is the code as text, leading zeros kept.
            char[] delimiterChars = { '(', ')' };
            string[] words = str.Split(delimiterChars, 4);
            return words[1].Split('-')[0]; // the second part, before the MCC
        }

        /// <summary>
        /// Selects the first item whose country code equals code as a number and returns true,
        /// including when no item matches, in which case the selection stays as it was. A parse
        /// error or a malformed item is shown and reported, and the method returns false.
        /// </summary>
        public bool ChooseCountryCodeOnCombo(string code, ComboBox cbx)
        {
            try
            {
                char[] delimiterChars = { '(', ')' };
                for (int i = 0; i < cbx.Items.Count; i++)
                {
                    string str = cbx.GetItemText(cbx.Items[i]);
                    string[] words = str.Split(delimiterChars, 4);
                    // The comparison is numeric, so "086" selects the item with code 86. The first
                    // matching item wins, which matters for codes shared by several countries.
                    if (Convert.ToInt32(words[1].Split('-')[0]) == Convert.ToInt32(code)) // find country code
                    {
                        cbx.SelectedIndex = i;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ReportError(ex.Message);
                return false;
            }
            return true;
        }

        //set message as read in Message.XML
        public void SetRead(string timestr, string foldername, string fpath)
        {
            //get message file...
            string str1 = "/Folders/" + foldername;
            //read
            string str2 = "/Folders/" + foldername + "/Message[@Time='" + timestr + "']";
            // The method has no guard of its own. A missing file, a missing folder or no message
            // with that Time throws to the caller.
            XmlDocument myDoc1 = new XmlDocument();
            myDoc1.Load(fpath);
            XmlElement root = myDoc1.DocumentElement;
            // With several messages sharing the same Time, SelectSingleNode picks the first in
            // document order.
            XmlNode node = root.SelectSingleNode(str2);
            XmlNode item = root.SelectSingleNode(str1);

            // A new Message element is built rather than the old one changed. Only Number, Time,
            // the Indicator and the Content text are carried over, so any other attribute or child
            // of the old message is dropped.
            XmlElement li = myDoc1.CreateElement("Message");
            li.SetAttribute("Number", node.Attributes["Number"].Value);
            li.SetAttribute("Time", node.Attributes["Time"].Value);

            //change property "Indicator"
            li.SetAttribute("Indicator", "Read");
            XmlElement li1 = myDoc1.CreateElement("Content");
            li1.InnerText = node.SelectSingleNode("Content").InnerText;
            li.AppendChild(li1);
            //replace
            item.ReplaceChild(li, node);
            // The whole document is written back to the same path.
            myDoc1.Save(fpath);
        }

        //change the control size according to its text
        public void AutoSizeControl(Control control, int textPadding)
        {

            // The text is measured with the control's own font through GDI+, and the Graphics
            // object is disposed once the size is set.
            Graphics graphics = control.CreateGraphics();
            Size preferredSize = graphics.MeasureString(control.Text,
                                                        control.Font).ToSize();
            // Padding is added on both sides. Text measuring 80 by 15 with padding 4 gives a
            // client size of 88 by 23, with fractions of the measured size dropped by ToSize.
            control.ClientSize = new Size(
                preferredSize.Width + (textPadding * 2),
                preferredSize.Height + (textPadding * 2));
            graphics.Dispose();
        }

        //Get Country code and country name or "unknown"
        public string WhichCountry(string mcc, ArrayList al, string indi)
        {
            // Each entry is a string[3] of MCC, country code and name, as ListCountry builds them.
            // The MCC comparison is exact and ordinal, so "460 " does not match "460".
            foreach (string[] li in al)
            {
                // The first row with a matching MCC is used. For "460", indi "code" gives "86" and
                // indi "name" gives the country name. Any other indi skips the row and the search
                // goes on, usually ending in "Unknown".
                if (li[0] == mcc)
                {
                    if (indi == "code")
                        return li[1];
                    if (indi == "name")
                        return li[2];
                }
            }
            return "Unknown";
        }

        //List Country Code
        public ArrayList ListCountryCode()
        {
            // Each entry must keep the form "Name (code-mcc)" with one pair of parentheses and one
            // hyphen, because GetCountryCodeFromCombo and ChooseCountryCodeOnCombo split on
            // exactly those characters.
            ArrayList whichcountry = new ArrayList();
            whichcountry.Add("Afghanistan (93-412)");
            whichcountry.Add("Albania (355-276)");
            whichcountry.Add("Algeria (213-603)");
            whichcountry.Add("American Samoa (684-544)");
            whichcountry.Add("Andorra (376-213)");
            whichcountry.Add("Angola (244-631)");
            whichcountry.Add("Argentina Republic (54-722)");
            whichcountry.Add("Armenia (374-283)");
            whichcountry.Add("Aruba (297-363)");
            whichcountry.Add("Australia (61-505)");
            whichcountry.Add("Austria (43-232)");
            whichcountry.Add("Azerbaijani Republic (994-400)");
            whichcountry.Add("Bahamas (1242-364)");
            whichcountry.Add("Bahrain (973-426)");
            whichcountry.Add("Bangladesh (880-470)");
            whichcountry.Add("Barbados (1246-342)");
            whichcountry.Add("Belarus (375-257)");
            whichcountry.Add("Belgium (32-206)");
            whichcountry.Add("Belize (501-702)");
            whichcountry.Add("Benin (229-616)");
            whichcountry.Add("Bermuda (1441-350)");
            whichcountry.Add("Bhutan (975-402)");
            whichcountry.Add("Bolivia (591-736)");
            whichcountry.Add("Bosnia and Herzegovina (387-218)");
            whichcountry.Add("Botswana (267-652)");
            whichcountry.Add("Brunei Darussalam (673-528)");
            whichcountry.Add("Bulgaria (359-284)");
            whichcountry.Add("Burkina Faso (226-613)");
            whichcountry.Add("Burundi (257-642)");
            whichcountry.Add("Cambodia (855-456)");
            whichcountry.Add("Cameroon (237-624)");
            whichcountry.Add("Canada (000-302)");
            whichcountry.Add("Cape Verde (238-625)");
            whichcountry.Add("Cayman Islands (1345-346)");
            whichcountry.Add("Central African Republic (236-623)");
            whichcountry.Add("Chad (235-622)");
            whichcountry.Add("Chile (56-730)");
            whichcountry.Add("China (86-460)");
            return whichcountry;
        }

        //List Country to which mcc
        public ArrayList ListCountry()
        {
            // Rows are MCC, country code, name. Row order matters, because WhichCountry stops at
            // the first MCC match. "350" appears twice, so it resolves to the earlier Bermuda row,
            // and several MCCs (for example 310 to 316) share one code.
            ArrayList whichcountry = new ArrayList();
            whichcountry.Add(new string[3] { "412", "93", "Afghanistan" });
            whichcountry.Add(new string[3] { "276", "355", " Albania" });
            whichcountry.Add(new string[3] { "603", "213", "Algeria" });
            whichcountry.Add(new string[3] { "544", "684", "American Samoa (US)" });
            whichcountry.Add(new string[3] { "213", "376", "Andorra" });
            whichcountry.Add(new string[3] { "631", "244", "Angola" });
            whichcountry.Add(new string[3] { "722", "54", "Argentine Republic" });
            whichcountry.Add(new string[3] { "283", "374", "Armenia" });
            whichcountry.Add(new string[3] { "363", "297", "Aruba (Netherlands)" });
            whichcountry.Add(new string[3] { "505", "61", "Australia" });
            whichcountry.Add(new string[3] { "232", "43", "Austria" });
            whichcountry.Add(new string[3] { "400", "994", "Azerbaijani Republic" });
            whichcountry.Add(new string[3] { "364", "1242", "Bahamas" });
            whichcountry.Add(new string[3] { "426", "973", "Bahrain" });
            whichcountry.Add(new string[3] { "470", "880", "Bangladesh" });
            whichcountry.Add(new string[3] { "342", "1246", "Barbados" });
            whichcountry.Add(new string[3] { "257", "375", "Belarus" });
            whichcountry.Add(new string[3] { "206", "32", "Belgium" });
            whichcountry.Add(new string[3] { "702", "501", "Belize" });
            whichcountry.Add(new string[3] { "616", "229", "Benin" });
            whichcountry.Add(new string[3] { "350", "1441", "Bermuda (UK)" });
            whichcountry.Add(new string[3] { "402", "975", "Bhutan" });
            whichcountry.Add(new string[3] { "736", "591", "Bolivia" });
            whichcountry.Add(new string[3] { "218", "387", "Bosnia and Herzegovina" });
            whichcountry.Add(new string[3] { "652", "267", "Botswana" });
            whichcountry.Add(new string[3] { "528", "673", "Brunei Darussalam" });
            whichcountry.Add(new string[3] { "284", "359", "Bulgaria" });
            whichcountry.Add(new string[3] { "613", "226", "Burkina Faso" });
            whichcountry.Add(new string[3] { "642", "257", "Burundi" });
            whichcountry.Add(new string[3] { "456", "855", "Cambodia" });
            whichcountry.Add(new string[3] { "624", "237", "Cameroon" });
            whichcountry.Add(new string[3] { "625", "238", "Cape Verde" });
            whichcountry.Add(new string[3] { "346", "1345", "Cayman Islands (UK)" });
            whichcountry.Add(new string[3] { "623", "236", "Central African Republic" });
            whichcountry.Add(new string[3] { "622", "235", "Chad" });
            whichcountry.Add(new string[3] { "730", "56", "Chile" });
            whichcountry.Add(new string[3] { "460", "86", "China, People's Republic of" });
            whichcountry.Add(new string[3] { "461", "86", "China, People's Republic of" });
            whichcountry.Add(new string[3] { "345", "86", "Moto Lab" });
            whichcountry.Add(new string[3] { "732", "57", "Colombia" });
            whichcountry.Add(new string[3] { "654", "269", "Comoros" });
            whichcountry.Add(new string[3] { "630", "243", "Congo, Democratic Republic of" });
            whichcountry.Add(new string[3] { "629", "242", "Congo, Republic of" });
            whichcountry.Add(new string[3] { "712", "506", "Costa Rica" });
            whichcountry.Add(new string[3] { "219", "385", "Croatia" });
            whichcountry.Add(new string[3] { "368", "53", "Cuba" });
            whichcountry.Add(new string[3] { "280", "357", "Cyprus" });
            whichcountry.Add(new string[3] { "230", "420", "Czech Republic" });
            whichcountry.Add(new string[3] { "238", "45", "Denmark" });
            whichcountry.Add(new string[3] { "638", "253", "Djibouti" });
            whichcountry.Add(new string[3] { "366", "1767", "Dominica" });
            whichcountry.Add(new string[3] { "370", "1809", "Dominican Republic" });
            whichcountry.Add(new string[3] { "740", "593", "Ecuador" });
            whichcountry.Add(new string[3] { "602", "20", "Egypt" });
            whichcountry.Add(new string[3] { "706", "503", "El Salvador" });
            whichcountry.Add(new string[3] { "627", "240", "Equatorial Guinea" });
            whichcountry.Add(new string[3] { "248", "372", "Estonia" });
            whichcountry.Add(new string[3] { "636", "251", "Ethiopia" });
            whichcountry.Add(new string[3] { "288", "298", "Faroe Islands (Denmark)" });
            whichcountry.Add(new string[3] { "542", "679", "Fiji" });
            whichcountry.Add(new string[3] { "244", "358", "Finland" });
            whichcountry.Add(new string[3] { "208", "33", "France" });
            whichcountry.Add(new string[3] { "547", "689", "French Polynesia (France)" });
            whichcountry.Add(new string[3] { "607", "220", "Gambia" });
            whichcountry.Add(new string[3] { "282", "995", "Georgia" });
            whichcountry.Add(new string[3] { "262", "49", "Germany" });
            whichcountry.Add(new string[3] { "620", "233", "Ghana" });
            whichcountry.Add(new string[3] { "350", "350", "Gibraltar (UK)" });
            whichcountry.Add(new string[3] { "202", "30", "Greece" });
            whichcountry.Add(new string[3] { "290", "299", "Greenland (Denmark)" });
            whichcountry.Add(new string[3] { "352", "1473", "Grenada" });
            whichcountry.Add(new string[3] { "535", "1671", "Guam (US)" });
            whichcountry.Add(new string[3] { "704", "502", "Guatemala" });
            whichcountry.Add(new string[3] { "611", "224", "Guinea" });
            whichcountry.Add(new string[3] { "738", "592", "Guyana" });
            whichcountry.Add(new string[3] { "708", "504", "Honduras" });
            whichcountry.Add(new string[3] { "454", "852", "Hong Kong (PRC)" });
            whichcountry.Add(new string[3] { "216", "36", "Hungary" });
            whichcountry.Add(new string[3] { "274", "354", "Iceland" });
            whichcountry.Add(new string[3] { "404", "91", "India" });
            whichcountry.Add(new string[3] { "510", "62", "Indonesia" });
            whichcountry.Add(new string[3] { "432", "98", "Iran" });
            whichcountry.Add(new string[3] { "418", "964", "Iraq" });
            whichcountry.Add(new string[3] { "272", "353", "Ireland" });
            whichcountry.Add(new string[3] { "425", "972", "Israel" });
            whichcountry.Add(new string[3] { "222", "39", "Italy" });
            whichcountry.Add(new string[3] { "338", "1876", "Jamaica" });
            whichcountry.Add(new string[3] { "441", "81", "Japan" });
            whichcountry.Add(new string[3] { "440", "81", "Japan" });
            whichcountry.Add(new string[3] { "416", "962", "Jordan" });
            whichcountry.Add(new string[3] { "401", "7", "Kazakhstan" });
            whichcountry.Add(new string[3] { "639", "254", "Kenya" });
            whichcountry.Add(new string[3] { "545", "686", "Kiribati" });
            whichcountry.Add(new string[3] { "467", "850", "Korea, , Democratic People's Republic of" });
            whichcountry.Add(new string[3] { "450", "82", "Korea, Republic of" });
            whichcountry.Add(new string[3] { "419", "965", "Kuwait" });
            whichcountry.Add(new string[3] { "437", "996", "Kyrgyzstan Republic" });
            whichcountry.Add(new string[3] { "457", "856", "Laos" });
            whichcountry.Add(new string[3] { "247", "371", "Latvia" });
            whichcountry.Add(new string[3] { "415", "961", "Lebanon" });
            whichcountry.Add(new string[3] { "651", "266", "Lesotho" });
            whichcountry.Add(new string[3] { "618", "231", "Liberia" });
            whichcountry.Add(new string[3] { "295", "423", "Liechtenstein" });
            whichcountry.Add(new string[3] { "246", "370", "Lithuania" });
            whichcountry.Add(new string[3] { "270", "352", "Luxembourg" });
            whichcountry.Add(new string[3] { "455", "853", "Macao (PRC)" });
            whichcountry.Add(new string[3] { "294", "389", "Macedonia" });
            whichcountry.Add(new string[3] { "646", "261", "Madagascar" });
            whichcountry.Add(new string[3] { "502", "60", "Malaysia" });
            whichcountry.Add(new string[3] { "472", "960", "Maldives" });
            whichcountry.Add(new string[3] { "610", "223", "Mali" });
            whichcountry.Add(new string[3] { "278", "356", "Malta" });
            whichcountry.Add(new string[3] { "609", "222", "Mauritania" });
            whichcountry.Add(new string[3] { "617", "230", "Mauritius" });
            whichcountry.Add(new string[3] { "334", "52", "Mexico" });
            whichcountry.Add(new string[3] { "550", "691", "Micronesia, Federated States of" });
            whichcountry.Add(new string[3] { "259", "373", "Moldova, Republic of" });
            whichcountry.Add(new string[3] { "428", "976", "Mongolia" });
            whichcountry.Add(new string[3] { "354", "1664", "Montserrat (UK)" });
            whichcountry.Add(new string[3] { "604", "212", "Morocco" });
            whichcountry.Add(new string[3] { "643", "258", "Mozambique" });
            whichcountry.Add(new string[3] { "649", "264", "Namibia" });
            whichcountry.Add(new string[3] { "429", "977", "Nepal" });
            whichcountry.Add(new string[3] { "204", "31", "Netherlands" });
            whichcountry.Add(new string[3] { "362", "599", "Netherlands Antilles (Netherlands)" });
            whichcountry.Add(new string[3] { "546", "687", "New Caledonia (France)" });
            whichcountry.Add(new string[3] { "530", "64", "New Zealand" });
            whichcountry.Add(new string[3] { "614", "227", "Niger" });
            whichcountry.Add(new string[3] { "621", "234", "Nigeria" });
            whichcountry.Add(new string[3] { "242", "47", "Norway" });
            whichcountry.Add(new string[3] { "422", "968", "Oman" });
            whichcountry.Add(new string[3] { "410", "92", "Pakistan" });
            whichcountry.Add(new string[3] { "714", "507", "Panama" });
            whichcountry.Add(new string[3] { "537", "675", "Papua New Guinea" });
            whichcountry.Add(new string[3] { "744", "595", "Paraguay" });
            whichcountry.Add(new string[3] { "716", "51", "Peru" });
            whichcountry.Add(new string[3] { "515", "63", "Philippines" });
            whichcountry.Add(new string[3] { "260", "48", "Poland" });
            whichcountry.Add(new string[3] { "268", "351", "Portugal" });
            whichcountry.Add(new string[3] { "330", "1787", "Puerto Rico (US)" });
            whichcountry.Add(new string[3] { "427", "974", "Qatar" });
            whichcountry.Add(new string[3] { "647", "262", "Réunion (France)" });
            whichcountry.Add(new string[3] { "226", "40", "Romania" });
            whichcountry.Add(new string[3] { "250", "7", "Russian Federation" });
            whichcountry.Add(new string[3] { "356", "1869", "Saint Kitts and Nevis" });
            whichcountry.Add(new string[3] { "358", "1758", "Saint Lucia" });
            whichcountry.Add(new string[3] { "360", "784", "Saint Vincent and the Grenadines" });
            whichcountry.Add(new string[3] { "608", "221", "Senegal" });
            whichcountry.Add(new string[3] { "220", "381", "Serbia and Montenegro" });
            whichcountry.Add(new string[3] { "633", "248", "Seychelles" });
            whichcountry.Add(new string[3] { "619", "232", "Sierra Leone" });
            whichcountry.Add(new string[3] { "525", "65", "Singapore" });
            whichcountry.Add(new string[3] { "231", "421", "Slovakia" });
            whichcountry.Add(new string[3] { "293", "386", "Slovenia" });
            whichcountry.Add(new string[3] { "637", "252", "Somalia" });
            whichcountry.Add(new string[3] { "655", "27", "South Africa" });
            whichcountry.Add(new string[3] { "214", "34", "Spain" });
            whichcountry.Add(new string[3] { "413", "94", "Sri Lanka" });
            whichcountry.Add(new string[3] { "634", "249", "Sudan" });
            whichcountry.Add(new string[3] { "746", "597", "Suriname" });
            whichcountry.Add(new string[3] { "653", "268", "Swaziland" });
            whichcountry.Add(new string[3] { "240", "46", "Sweden" });
            whichcountry.Add(new string[3] { "228", "41", "Switzerland" });
            whichcountry.Add(new string[3] { "417", "963", "Syria" });
            whichcountry.Add(new string[3] { "466", "", "Taiwan,(PRC)" });
            whichcountry.Add(new string[3] { "436", "792", "Tajikistan" });
            whichcountry.Add(new string[3] { "640", "255", "Tanzania, United Republic of" });
            whichcountry.Add(new string[3] { "520", "66", "Thailand" });
            whichcountry.Add(new string[3] { "539", "676", "Tonga" });
            whichcountry.Add(new string[3] { "374", "1868", "Trinidad and Tobago" });
            whichcountry.Add(new string[3] { "286", "90", "Turkey" });
            whichcountry.Add(new string[3] { "438", "993", "Turkmenistan" });
            whichcountry.Add(new string[3] { "376", "1649", "Turks and Caicos Islands (UK)" });
            whichcountry.Add(new string[3] { "641", "256", "Uganda" });
            whichcountry.Add(new string[3] { "255", "380", "Ukraine" });
            whichcountry.Add(new string[3] { "424", "971", "United Arab Emirates" });
            whichcountry.Add(new string[3] { "235", "44", "United Kingdom" });
            whichcountry.Add(new string[3] { "234", "44", "United Kingdom" });
            whichcountry.Add(new string[3] { "310", "1", "United States of America" });
            whichcountry.Add(new string[3] { "316", "1", "United States of America" });
            whichcountry.Add(new string[3] { "311", "1", "United States of America" });
            whichcountry.Add(new string[3] { "312", "1", "United States of America" });
            whichcountry.Add(new string[3] { "313", "1", "United States of America" });
            whichcountry.Add(new string[3] { "314", "1", "United States of America" });
            whichcountry.Add(new string[3] { "315", "1", "United States of America" });
            whichcountry.Add(new string[3] { "748", "598", "Uruguay" });
            whichcountry.Add(new string[3] { "434", "998", "Uzbekistan" });
            whichcountry.Add(new string[3] { "541", "678", "Vanuatu" });
            whichcountry.Add(new string[3] { "734", "58", "Venezuela" });
            whichcountry.Add(new string[3] { "452", "84", "Vietnam" });
            whichcountry.Add(new string[3] { "332", "1340", "Virgin Islands, U.S." });
            whichcountry.Add(new string[3] { "421", "967", "Yemen" });
            whichcountry.Add(new string[3] { "645", "260", "Zambia" });
            whichcountry.Add(new string[3] { "648", "263", "Zimbabwe" });
            return whichcountry;
        }

        // for error report
        public void ReportError(string str)
        {
            // The field must be set before MemberwiseClone, since the copy takes the value present
            // at that moment.
            glbErrorStr = str;
            // The thread runs on a copy, so a report made right after cannot overwrite this one's text.
            Thread t = new Thread(new ThreadStart(((Misc)MemberwiseClone()).ReportErrorMain));
            // A background thread does not keep the process alive, so a report still in flight
            // when the application exits is dropped.
            t.IsBackground = true;
            // A thread that has not been started reports IsAlive as false, so this test passes and
            // Start runs once per call.
            if (t.IsAlive == false)
            {
               t.Start();
            }
        }

        public void ReportErrorMain()
        {
            // Name and version are joined with no space between them, unlike the prefix ReportReg
            // builds.
            string forreg = "[" + Glb.NAME_APP + Glb.VERSION + "]" + glbErrorStr;
            try
            {
                // Only the message text goes through EscapeDataString. Host, user, make and model
                // are added to the URL as they are, and infotype marks the report as an error.
                string strUrl = Glb.URL_COLLECTINFO + "?infocode=" + Uri.EscapeDataString(forreg) + "&cmd=collect" + "&hostname=" + Glb.HOSTNAME +"&fromuser="+Glb.USERNAME +"&make="+ Glb.Make + "&model=" + Glb.Model + "&infotype=error";
                HttpWebRequest aRequest = (HttpWebRequest)WebRequest.Create(strUrl);
                // The response is closed without reading its body. Any failure is swallowed, so a
                // report can never show an error or call ReportError again.
                HttpWebResponse aResponse = (HttpWebResponse)aRequest.GetResponse();
                aResponse.Close();
                aRequest.Abort();
            }
            catch
            {
            }
        }
        // for error report
        public void ReportError(string str, CookieContainer cc)
        {
            // Text and cookies are both stored before the copy is made, so the thread sees this
            // pair even if another report starts right away.
            glbErrorStr = str;
            glbCC = cc;
            // The thread runs on a copy, so a report made right after cannot overwrite this one's text.
            Thread t = new Thread(new ThreadStart(((Misc)MemberwiseClone()).ReportErrorMainCC));
            t.IsBackground = true;
            if (t.IsAlive == false)
            {
                t.Start();
            }
        }

        public void ReportErrorMainCC()
        {
            string forreg = "[" + Glb.NAME_APP +Glb.VERSION + "]" + glbErrorStr;
            // The cookie container comes from the copied object. It is still the caller's
            // instance, so cookies the server sets end up in the caller's container.
            CookieContainer cc = glbCC;
            try
            {
                string strUrl = Glb.URL_COLLECTINFO + "?infocode=" + Uri.EscapeDataString(forreg) + "&cmd=collect" + "&hostname=" + Glb.HOSTNAME + "&fromuser=" + Glb.USERNAME + "&make=" + Glb.Make + "&model=" + Glb.Model + "&infotype=error";
                HttpWebRequest aRequest = (HttpWebRequest)WebRequest.Create(strUrl);
                // Attaching the container sends the caller's cookies for that URL with the
                // request.
                aRequest.CookieContainer = cc;
                HttpWebResponse aResponse = (HttpWebResponse)aRequest.GetResponse();
                aResponse.Close();
                aRequest.Abort();
            }
            catch
            { }
        }


        // for succ report
        public void ReportSucc(string str, CookieContainer cc)
        {
            // The error-text field is reused for success messages. Only the infotype the thread
            // sends differs from ReportError.
            glbErrorStr = str;
            glbCC = cc;
            // The thread runs on a copy, so a report made right after cannot overwrite this one's text.
            Thread t = new Thread(new ThreadStart(((Misc)MemberwiseClone()).ReportSuccMain));
            t.IsBackground = true;
            if (t.IsAlive == false)
            {
                t.Start();
            }
        }

        public void ReportSuccMain()
        {
            string forreg = "[" + Glb.NAME_APP + Glb.VERSION + "]" + glbErrorStr;
            CookieContainer cc = glbCC;
            try
            {
                // Same URL as the error report except infotype=succ.
                string strUrl = Glb.URL_COLLECTINFO + "?infocode=" + Uri.EscapeDataString(forreg) + "&cmd=collect" + "&hostname=" + Glb.HOSTNAME + "&fromuser=" + Glb.USERNAME + "&make=" + Glb.Make + "&model=" + Glb.Model + "&infotype=succ";
                HttpWebRequest aRequest = (HttpWebRequest)WebRequest.Create(strUrl);
                aRequest.CookieContainer = cc;
                HttpWebResponse aResponse = (HttpWebResponse)aRequest.GetResponse();
                aResponse.Close();
                aRequest.Abort();
            }
            catch
            { }
        }

        // for reg, use report channel
        public void ReportReg(string str, CookieContainer cc)
        {
            // The prefix is added here with a space between name and version, so ReportRegMainCC
            // sends glbErrorStr as it stands, without adding a prefix of its own.
            glbErrorStr = "[" + Glb.NAME_APP + " " + Glb.VERSION + "]" + str;
            glbCC = cc;
            // The thread runs on a copy, so a report made right after cannot overwrite this one's text.
            Thread t = new Thread(new ThreadStart(((Misc)MemberwiseClone()).ReportRegMainCC));
            t.IsBackground = true;
            if (t.IsAlive == false)
            {
                t.Start();
            }
        }

        public void ReportRegMainCC()
        {
            CookieContainer cc = glbCC;
            try
            {
                // The stored text already carries its prefix. infotype=reg marks the request as a
                // registration report on the same collection URL.
                string strUrl = Glb.URL_COLLECTINFO + "?infocode=" + Uri.EscapeDataString(glbErrorStr) + "&cmd=collect" + "&hostname=" + Glb.HOSTNAME + "&fromuser=" + Glb.USERNAME + "&make=" + Glb.Make + "&model=" + Glb.Model + "&infotype=reg";
                HttpWebRequest aRequest = (HttpWebRequest)WebRequest.Create(strUrl);
                aRequest.CookieContainer = cc;
                HttpWebResponse aResponse = (HttpWebResponse)aRequest.GetResponse();
                aResponse.Close();
                aRequest.Abort();
            }
            catch
            { }
        }

        public void CreateSMS()
        {
        }

        /// <summary>
        /// Pads one-character strings with a leading zero, so "7" becomes "07". Longer and empty
        /// strings come back unchanged, and null throws on Length.
        /// </summary>
        public static string TrimTime(string _str)
        {
            string ret = _str;
            if (_str.Length == 1)
            {
                ret = "0" + ret;
            }
            return ret;
        }

        // Load the MMS from file in Inbox folder
        public static MMessage LoadFromFile(string _filename)
        {
            try
            {
                // The file is opened read-only, and FileShare.Read lets other readers open it
                // while this read runs but keeps writers out.
                using (FileStream s = new FileStream(_filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    System.Runtime.Serialization.Formatters.Soap.SoapFormatter formatter = new System.Runtime.Serialization.Formatters.Soap.SoapFormatter();
                    // SoapFormatter rebuilds the object graph saved in the file. A file holding
                    // another type fails the cast, and that, like a missing or corrupt file, ends
                    // in the catch.
                    MMessage newmmessage = (MMessage)formatter.Deserialize(s);
                    return newmmessage;
                }
            }
            catch(Exception ep)
            {
                // The error text goes to Debug.Disp, and the caller gets null rather than an
                // exception.
                Debug.Disp(ep.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the first message whose Subject starts with _content, or null when none does. An
        /// empty _content matches the first message, and an item that is not an MMessage fails the
        /// cast in the foreach.
        /// </summary>
        public static MMessage FindMMSInArrayByContent(string _content, ArrayList _al)
        {
            MMessage retmsg = null;
            foreach (MMessage msg in _al)
            {
                // The string overload of StartsWith compares using the current culture's rules.
                if (msg.Subject.StartsWith(_content))
                {
                    retmsg = msg;
                    break;
                }
            }

            return retmsg;
        }

        public void CreateEmptyFolderFile(string folderfilepath)
        {
            // The paths are relative, so the folders are made under the process's current working
            // directory.
            if (!Directory.Exists("Folder")) Directory.CreateDirectory("Folder");
            if (!Directory.Exists("Folder//Drafts")) Directory.CreateDirectory("Folder//Drafts");
            if (!Directory.Exists("Folder//Sent")) Directory.CreateDirectory("Folder//Sent");
            if (!Directory.Exists("Folder//Deleted")) Directory.CreateDirectory("Folder//Deleted");
            // The folder file is written only when it is missing, so existing messages are kept.
            // It starts with empty Inbox, Sent and Drafts elements, the folder names SetRead
            // reaches through "/Folders/" plus the folder name.
            if (!File.Exists(folderfilepath)) File.WriteAllText(folderfilepath, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Folders><Inbox /><Sent /><Drafts /></Folders>");
        }

        public void CreateDialupConnection()
        {
        }
    }
}
