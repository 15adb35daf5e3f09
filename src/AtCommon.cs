/*
 * Builds AT command strings for a GSM handset or modem and turns the raw text replies into values:
 * maker, model, IMSI, IMEI, revision, operator, service centre number, battery and signal figures.
 * Most parse methods take the whole reply as one string, strip line breaks, the echoed command
 * name and the trailing OK, then split on colons or commas. ParseSMSs takes a message-list reply,
 * cuts it into one piece per message, and hands each message line and read state to SMS, which
 * parses it and stores it under the Glb folder file path. The subclass sets its own echo-off
 * command and overrides operator and message-list parsing. Its virtual overrides replace the base
 * ones wherever an AtCommon reference holds one.
 */
using System;

namespace SMS_Smart
{
    public class AtCommon
    {
        /// <summary>
        /// Split set for the CBC and CSQ replies, whose lines end in CR LF.
        /// </summary>
        public char[] rnDelimiter = new char[] { '\r', '\n' };
        public char[] clsDelimiter = new char[] { ':' };
        public string AT_E0 = "ATE0\r\r";
        public string AT_CGMM = "AT+CGMM\r\r";
        public string AT_CGMI = "AT+CGMI\r";
        public string AT_CIMI = "AT+CIMI\r";
        public string AT_CGSN = "AT+CGSN\r";
        public string AT_CGMR = "AT+CGMR\r";
        public string AT_CSCA = "AT+CSCA?\r";
        public string AT_COPS = "AT+COPS?\r";
        /// <summary>
        /// Selects PDU mode, in which the AT+CMGL status below must be given as a number.
        /// </summary>
        public string AT_CMGF_0 = "AT+CMGF=0\r";
        /// <summary>
        /// Message-list commands by numeric status, as in 3GPP TS 27.005: 0 received unread, 1
        /// received read, 2 stored unsent, 3 stored sent, 4 all. ParseSMSs maps _numindi 2 and 3 to
        /// Drafts and Sent.
        /// </summary>
        public string AT_CMGL_0   = "AT+CMGL=0\r";
        public string AT_CMGL_1   = "AT+CMGL=1\r";
        public string AT_CMGL_2   = "AT+CMGL=2\r";
        public string AT_CMGL_3   = "AT+CMGL=3\r";
        public string AT_CMGL_4   = "AT+CMGL=4\r";
        public string AT_CBC = "AT+CBC\r";
        public string AT_CSQ = "AT+CSQ\r";
        public string AT_CPMS_MT = "AT+CPMS=\"MT\"\r";

        /// <summary>
        /// The caller supplies everything after the equals sign and nothing is quoted or checked,
        /// e.g. para "23" gives "AT+CMGS=23\r".
        /// </summary>
        public virtual string AT_CMGS_N(string para)
        {
            return "AT+CMGS=" + para + "\r";
        } 

        
        
        public bool ParseAte0(string para)
        {
            // Case-sensitive search for OK anywhere in the reply. Unlike ParseOk, a null reply
            // throws here.
            if (-1 == para.IndexOf("OK"))
                return false;
            else
                return true;
        } 
        /// <summary>
        /// Returns the query command text itself, not a value; ParseAtcsca reads the reply.
        /// </summary>
        public string Atcsca()
        {            
            return AT_CSCA;
        }
        public string ParseAtcgmiGeneral(string para)
        {
            // Case-insensitive match against three fixed maker names in order, and the first hit
            // wins. Any other reply, ERROR included, gives "Undetectable".
            if (-1 != para.ToLower().IndexOf("motorola"))
                return "Motorola";
            else if (-1 != para.ToLower().IndexOf("siemens"))
                return "Siemens";
            else if (-1 != para.ToLower().IndexOf("nokia"))
                return "Nokia";
            else
                return "Undetectable";     

        }

        public virtual string ParseAtcgmiDetailed(string para)
        {
            string ls = para;
            // Strips CR, LF, every OK, colons and the echoed +CGMI, and keeps whatever text
            // remains, spaces included. For example, "+CGMI: ABC\r\nOK" gives " ABC".
            ls = ls.Replace("\r", "");
            ls = ls.Replace("\n", "");
            ls = ls.Replace("OK", "");
            ls = ls.Replace(":", "");
            ls = ls.Replace("+CGMI", "");
            return ls;
        }
         

        public virtual string ParseAtcgmm(string para)
        {
            // Same stripping as ParseAtcgmiDetailed, with +CGMM as the echo to drop.
            string ls = para;
            ls = ls.Replace("\r", "");
            ls = ls.Replace("\n", "");
            ls = ls.Replace("OK", "");
            ls = ls.Replace(":", "");
            ls = ls.Replace("+CGMM", "");
            return ls;
        }
        public virtual string ParseAtcimi(string para)
        {
            string ls = para;
            ls = ls.Replace("\r", "");
            ls = ls.Replace("\n", "");
            ls = ls.Replace("OK", "");
            ls = ls.Replace(":", "");
            // Spaces also go here, so the length check sees only the value.
            ls = ls.Replace(" ", ""); 
            ls = ls.Replace("+CIMI", "");
            // A reply that reduces to exactly 15 characters is taken as the IMSI, e.g.
            // "\r\n001010123456789\r\n\r\nOK\r\n". An ERROR reply reduces to 5 characters and
            // gives "Unknown".
            if (this.IsImsi(ls))
            {
                return ls;
            }
            return "Unknown";
        }        
        public virtual string ParseAtcgmr(string para)
        {
            string ls = para;
            ls = ls.Replace("\r", "");
            ls = ls.Replace("\n", "");
            ls = ls.Replace("OK", "");
            ls = ls.Replace(":", "");
            ls = ls.Replace("+CGMR", "");
            return ls;
        }
        public virtual string ParseAtcops(string para)
        {
            // Case-insensitive error check, made before any splitting.
            if (para.ToLower().IndexOf("error") >= 0)
            {
                return "Unknown";
            }
            string ls = para;
            char[] Delimiter = new char[] { ':' };
            ls = ls.Replace("\r", "");
            ls = ls.Replace("\n", "");
            ls = ls.Replace("OK", "");

            // Splits on colons only, so index 1 is everything after the first colon. For example,
            // "+COPS: 0,0,\"NET\"" yields " 0,0,\"NET\"", with mode, format and name still
            // together.
            string[] ls1 = ls.Split(Delimiter, 5);
            return ls1[1];
        }
        public virtual string ParseAtcgsn(string para)
        {
            string ls = para;
            // IMEI is removed first, before spaces and colons. So "+CGSN: IMEI 123" becomes
            // "+CGSN:  123", then "+CGSN123", then "123".
            ls = ls.Replace("IMEI", "");
            ls = ls.Replace("\r", "");
            ls = ls.Replace("\n", "");
            ls = ls.Replace("OK", "");
            ls = ls.Replace(":", "");
            ls = ls.Replace(" ", ""); 
            ls = ls.Replace("+CGSN", "");
            if (this.IsImei(ls))
            {
                return ls;
            }
            return "Unknown";
        }                
        public  string ParseAtcsca(string para)
        {
            // Case-sensitive ERROR check, unlike the lowercased test in ParseAtcops.
            if (-1 != para.IndexOf("ERROR"))
                return "Unknown";
            try
            {
                char[] delimiters = new char[] { ':', ',' };
                // For a reply like "+CSCA: \"+123456\",145", the pieces are "+CSCA", "
                // \"+123456\"" and the rest. The three Replace calls then give "123456", without
                // spaces, quotes or the plus sign. A reply with no colon or comma has no index 1,
                // so it reaches the catch.
                string[] msgCs = para.Split(delimiters, 5);
                msgCs[1] = msgCs[1].Replace(" ", "");
                msgCs[1] = msgCs[1].Replace("\"", "");
                msgCs[1] = msgCs[1].Replace("+", "");
                return msgCs[1];
            }
            catch
            {
                return "Unknown";
            }
        } 
        public virtual int ParseAtcbc(string para)
        {
            // Splits into at most five pieces, so a +CBC line must begin within the first four
            // breaks. For "\r\n+CBC: 0,85\r\n\r\nOK", it is piece 2.
            string[] BulkStr = para.Split(rnDelimiter, 5);
            char[] delim = { ',' };
            string[] tempBulk;
            try
            {
                foreach (string sTemp in BulkStr)
                {
                    if (sTemp != "")
                    {
                        if (sTemp.StartsWith("+CBC:"))
                        {
                            // Returns the second comma field, e.g. "+CBC: 0,85" gives 85. Text
                            // that is not a number, or lies outside Int16 range, throws and gives
                            // -1 through the catch.
                            tempBulk = sTemp.Split(delim);
                            int no = Convert.ToInt16(tempBulk[1]);
                            return no;
                        }
                    }
                }
            }
            catch
            {
                return -1;
            }
            // -1 also means no line began with +CBC:, as with an ERROR reply.
            return -1;
        }
        public virtual int ParseAtcsq(string para)
        {
            string[] BulkStr = para.Split(rnDelimiter, 5);
            // The colon is a delimiter here too, so index 1 is the first value after it. For
            // example, "+CSQ: 21,99" splits into "+CSQ", " 21" and "99". Convert.ToInt16 accepts
            // the leading space and returns 21.
            char[] delim = { ',',':' };
            string[] tempBulk;
            try
            {
                foreach (string sTemp in BulkStr)
                {
                    if (sTemp != "")
                    {
                        if (sTemp.StartsWith("+CSQ:"))
                        {
                            tempBulk = sTemp.Split(delim);
                            int no = Convert.ToInt16(tempBulk[1]);
                            return no;
                        }
                    }
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }
        public virtual bool ParseOk(string para)
        {
            // Null-safe, case-sensitive check for OK anywhere in the reply.
            if (para != null && para.IndexOf("OK") != -1)
            {
                return true;
            }
            return false;
        }

        public bool IsImsi(string para)
        {
           // Only the trimmed length is tested, not whether the characters are digits.
           if( para.Trim().Length == 15)
           {
             return true;
           }
           return false;      
        }
        public bool IsImei(string para)
        {
            return true;
        }

        /// <summary>
        /// bulkstr must not be null, because the length check runs outside the try. ifread is
        /// tested before _numindi, so "Read" or "Unread" wins. If none of the four cases match, SMS
        /// receives a null state and folder.
        /// </summary>
        public virtual bool ParseSMSs(string bulkstr, string ifread,string _numindi)
        {
            bool ok = false;
            if (bulkstr.Length <= 0)
                    return ok;
            try
            {
                char[] delout = { '+' };
                char[] delout1 = { '\n' };
                
                // Each entry in a list reply starts with "+CMGL:", so cutting on '+' gives one
                // piece per message. Piece 0 is the text before the first '+' and is skipped by
                // starting i at 1. With at most 200 pieces, anything after the 199th '+' stays in
                // the last piece.
                string[] messstream = bulkstr.Split(delout, 200);

                for (int i = 1; i < messstream.Length; i++)
                {
                    if (messstream[i].Length >= 10)// remove the blank stream
                    {
                        if (messstream[i] != null)
                        {
                            // The header comes first, and sout[1] is the line after it. For
                            // example, "CMGL: 1,1,,23\r\nABCD\r\n" gives "ABCD\r", with its
                            // carriage return kept. A piece with no line break has no sout[1] and
                            // throws into the catch.
                            string[] sout = messstream[i].Split(delout1, 5);

                            string confirmState = null;
                            string folderStr = null;

                            if (ifread == "Read")
                            {
                                confirmState = "Read";
                                folderStr = "Inbox";
                            }
                            else if (ifread == "Unread")
                            {
                                confirmState = "Unread";
                                folderStr = "Inbox";
                            }
                            else if (_numindi == "2")
                            {
                                confirmState = "Draft";
                                folderStr = "Drafts";
                            }
                            else if (_numindi == "3")
                            {
                                confirmState = "Sent";
                                folderStr = "Sent";
                            }

                            SMS sms1 = new SMS(sout[1], null, confirmState,Glb.CountryCode);
                            sms1.parseStream();
                            sms1.StoreSMS2Folder(folderStr, Glb.PathFolderFile);
                        }
                    }
                }
                // Reached only when every piece was handled. Any exception leaves ok false, but
                // messages stored before it stay stored.
                ok = true;
            }
            catch
            { }         
            return ok;
        }

    }

    /// <summary>
    /// Keeps the base command strings except echo-off; its CBC and CSQ overrides parse the same way
    /// as the base.
    /// </summary>
    public class AtMotorola : AtCommon
    {
        public AtMotorola()
        { 
            // Assigns a different echo-off text to the inherited field, so callers reading AT_E0
            // through the base type get this form.
            AT_E0 = "AT E0\r"; 
        }
        /// <summary>
        /// Here the colon and comma split makes index 3 the operator field. A reply with fewer
        /// fields, as from a handset that is not registered, gives "Unknown".
        /// </summary>
        public override string ParseAtcops(string para)
        {
            if (para.ToLower().IndexOf("error") >= 0)
            {
                return "Unknown";
            }
            string ls = para;
            char[] Delimiter = new char[] { ':', ',' };
            ls = ls.Replace("\r", "");
            ls = ls.Replace("\n", "");
            ls = ls.Replace("OK", "");

            string[] ls1 = ls.Split(Delimiter, 5);
            // The operator field keeps its quotes, e.g. "+COPS: 0,0,\"NET\"" gives "\"NET\"".
            return ls1.Length > 3 ? ls1[3] : "Unknown";
        }

       
        public override int  ParseAtcbc(string para)// BC: 25,1,4037" or "OK/n"
        {
            string[] BulkStr = para.Split(rnDelimiter, 5);
            char[] delim = { ',' };
            string[] tempBulk;
            try
            {
                foreach (string sTemp in BulkStr)
                {
                    if (sTemp != "")
                    {
                        if (sTemp.StartsWith("+CBC:"))
                        {
                            tempBulk = sTemp.Split(delim);
                            int no = Convert.ToInt16(tempBulk[1]);
                            return no;
                        }
                    }
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }
        public override int ParseAtcsq(string para)
        {
            string[] BulkStr = para.Split(rnDelimiter, 5);
            char[] delim = { ',', ':' };
            string[] tempBulk;
            try
            {
                foreach (string sTemp in BulkStr)
                {
                    if (sTemp != "")
                    {
                        if (sTemp.StartsWith("+CSQ:"))
                        {
                            tempBulk = sTemp.Split(delim);
                            int no = Convert.ToInt16(tempBulk[1]);
                            return no;
                        }
                    }
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }
        public override bool ParseSMSs(string bulkstr, string ifread, string _numindi)
        {
            bool ok = false;
            if (bulkstr.Length <= 0)
                return ok;
            try
            {
                char[] delout = {'+' };
                char[] delout1 = { '\n' };

                string[] messstream = bulkstr.Split(delout, 200);

                for (int i = 1; i < messstream.Length; i++)
                {
                    if (messstream[i].Length >= 10)
                    {
                        if (messstream[i] != null)
                        {
                            string[] sout = messstream[i].Split(delout1, 5);

                            string pduLine = "";
                            string stripped = "";

                            char[] delout3 = { ':', ',' };
                            // Lines containing a colon or comma count as headers. Among the rest,
                            // the last line that is non-empty after removing CR, LF, spaces and OK
                            // becomes pduLine. From "CMGL: 1,0,,23\r", "ABCD\r", "\r" and "OK\r",
                            // only "ABCD\r" qualifies. If no line qualifies, pduLine stays empty.
                            for (int j = 0; j < sout.Length; j++)
                            {

                                if ((sout[j].IndexOf(":") >= 0) || (sout[j].IndexOf(",") >= 0))
                                {
                                    sout[j].Split(delout3, 6);
                                }
                                else
                                {
                                    // The stripped text is used only for the test; pduLine keeps
                                    // the raw line, carriage return included.
                                    stripped = sout[j].Replace("\r", "").Replace("\n", "").Replace(" ", "").Replace("OK", "").Trim();
                                    if (stripped != "")
                                        pduLine = sout[j];
                                }
                            }

                            string confirmState = null;
                            string folderStr = null; 

                            if (ifread == "Read")
                            {
                                confirmState = "Read";
                                folderStr = "Inbox";
                            }
                            else if (ifread == "Unread")
                            {
                                confirmState = "Unread";
                                folderStr = "Inbox";
                            }
                            else if (_numindi == "2")
                            {
                                confirmState = "Draft";
                                folderStr = "Drafts";
                            }
                            else if (_numindi == "3")
                            {
                                confirmState = "Sent";
                                folderStr = "Sent";
                            }

                            SMS sms1 = new SMS(pduLine, null, confirmState, Glb.CountryCode);
                            sms1.parseStream();
                            sms1.StoreSMS2Folder(folderStr, Glb.PathFolderFile);
                        }
                    }
                }
                ok = true;
            }
            catch
            { }
            return ok;
        }
    }
 
 
 
  
}
