/*
 * Parses and builds SMS PDUs held as hex text, and files them in an XML folder document.
 * parseStream slices codedStream into the public fields. It uses the deliver layout when indiCator
 * is Read or Unread and the submit layout for Sent or Draft, then decodes the user data as UCS-2
 * or packed 7-bit text into msgReadable. EncodeStream works the other way from cscaNumber,
 * toNumber and msgReadable, and always produces a UCS-2 submit PDU. The folder methods load the
 * XML file at the given path, find Message elements by their Time attribute or Content text, and
 * save changes back, while savingTime4Draft and sendingTime4Sent carry the Time keys between
 * calls.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO.Ports;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;

namespace SMS_Smart
{
    public class SMS
    {
        public string nLength;
        /// <summary>
        /// Hex text of the whole PDU, two characters per octet, starting with the service centre
        /// length octet; parseStream reads it, and EncodeStream and RetrieveSMSFromFolder write it.
        /// </summary>
        public string codedStream;
        public string msgReadable;
        public string msgEncoded;
        public string toNumber;
        public string toNumberEncoded;
        public string fromNumber;
        public string fromNumberEncoded;
        public string cscaNumber;
        public string cscaNumberEncoded;
        public string lenCSCANumberHexStr;
        public string lenCSCANumberWith91HexStr;
        public string typeCSCANumber;
        public string bytesHead;
        public string typeMsg;
        public string lenToNumberHexStr;
        public string lenFromNumberHexStr;
        public string typeToNumber;
        public string typeFromNumber;
        public string tpPID;
        public string tpDCS;
        public string tpVP;
        public string tpUDLHexStr;
        public string tpSCTSEncoded;
        public string tpSCTS;
        /// <summary>
        /// Octet count of the service centre part including its type octet, so the number itself
        /// takes lenCSCANumberWith91 * 2 - 2 hex characters.
        /// </summary>
        public int lenCSCANumberWith91;
        /// <summary>
        /// Digit count from the PDU, raised by parseStream to the next even value so that it equals
        /// the hex characters taken for the number.
        /// </summary>
        public int lenToNumber;
        /// <summary>
        /// User data length read from the PDU; ContentDecode7bit treats it as the number of
        /// characters to unpack.
        /// </summary>
        public int tpUDL;
        public int lenFromNumber;
        public int len4Send;
        public string indiCator;
        public string countryCode;
        /// <summary>
        /// Time keys compared with the Time attribute of stored messages; the store, restore and
        /// retrieve methods read and overwrite them, so their values depend on the order of those
        /// calls.
        /// </summary>
        public string savingTime4Draft;
        public string sendingTime4Sent;
        private Misc misc;

        /// <summary>
        /// Only stores its arguments; nothing is parsed until parseStream, and EncodeStream also
        /// needs cscaNumber and toNumber set on the fields.
        /// </summary>
        public SMS(string stream,string msg,string ind,string cc)
        {
            codedStream = stream;
            msgReadable = msg;
            indiCator = ind;
            countryCode = cc;
            misc = new Misc();
        }
        /// <summary>
        /// main parseing procedure 
        /// </summary>
        public bool parseStream ( )
        {
            //which SMS format type,Must determine which type ,READ/UNREAD/SENT/DRAFT
            if (codedStream.Length <= 0)
                return false;
            // Any slice past the end of codedStream throws inside this try, so a short PDU makes
            // parseStream return false, and fields read before the failure keep their new values.
            try
            {
                // An indiCator other than the four handled names leaves every field untouched, and
                // the method still returns true.
                if (indiCator == "Read" || indiCator == "Unread")
                {
                    int pos = 0;
                    lenCSCANumberWith91HexStr = codedStream.Substring(pos, 2); pos = pos + 2;
                    lenCSCANumberWith91 = HexStrToInt(lenCSCANumberWith91HexStr);
                    typeCSCANumber = codedStream.Substring(pos, 2); pos = pos + 2;
                    // A length octet of 08, for example, gives 2 characters of type and the next
                    // 14 characters of number.
                    cscaNumberEncoded = codedStream.Substring(pos, lenCSCANumberWith91 * 2 - 2); pos = pos + (lenCSCANumberWith91 * 2 - 2);
                    bytesHead = codedStream.Substring(pos, 2); pos = pos + 2;	//04 or 44
                    lenFromNumberHexStr = codedStream.Substring(pos, 2); pos = pos + 2;
                    // The length counts digits, not octets; an odd count has an F filler nibble,
                    // so 11 digits take 12 hex characters.
                    lenFromNumber = HexStrToInt(lenFromNumberHexStr);
                    //if len of number is odd number,+1 to it;
                    if (lenFromNumber % 2 != 0)
                        lenFromNumber++;
                    typeFromNumber = codedStream.Substring(pos, 2); pos = pos + 2;
                    fromNumberEncoded = codedStream.Substring(pos, lenFromNumber); pos = pos + lenFromNumber;
                    fromNumber = parseNumber(fromNumberEncoded, lenFromNumber);
                    tpPID = codedStream.Substring(pos, 2); pos = pos + 2;
                    tpDCS = codedStream.Substring(pos, 2); pos = pos + 2;
                    // The timestamp is seven octets, so 14 characters, and it must be stored
                    // before parseTimeStamp reads it.
                    tpSCTSEncoded = codedStream.Substring(pos, 14); pos = pos + 14;
                    parseTimeStamp();
                    tpUDLHexStr = codedStream.Substring(pos, 2); pos = pos + 2;
                    tpUDL = HexStrToInt(tpUDLHexStr);
                    // All remaining characters are taken as user data; tpUDL is not used to trim
                    // them.
                    msgEncoded = codedStream.Substring(pos, codedStream.Length - pos);
                    // Only DCS 08 and 00 are decoded here; any other value leaves msgReadable as
                    // it was.
                    if (tpDCS == "08")
                        ContentDecodeUcs2(msgEncoded);
                    else if (tpDCS == "00")
                        ContentDecode7bit(msgEncoded, tpUDL);
                }
                else if (indiCator == "Sent" || indiCator == "Draft")
                {
                    // SMS is "Sent" or "Draft "type!!!
                    int pos = 0;
                    lenCSCANumberWith91HexStr = codedStream.Substring(pos, 2); pos = pos + 2;
                    lenCSCANumberWith91 = HexStrToInt(lenCSCANumberWith91HexStr);
                    // A length of 00 means no service centre is present, and typeCSCANumber and
                    // cscaNumberEncoded keep their earlier values.
                    if (lenCSCANumberWith91HexStr != "00")	//No CSCANumber exist
                    {
                        typeCSCANumber = codedStream.Substring(pos, 2); pos = pos + 2;
                        cscaNumberEncoded = codedStream.Substring(pos, lenCSCANumberWith91 * 2 - 2); pos = pos + (lenCSCANumberWith91 * 2 - 2);
                    }
                    bytesHead = codedStream.Substring(pos, 2); pos = pos + 2;	//01
                    // Takes the octet that EncodeStream writes as the 00 after 11.
                    typeMsg = codedStream.Substring(pos, 2); pos = pos + 2;	//01
                    lenToNumberHexStr = codedStream.Substring(pos, 2); pos = pos + 2;
                    lenToNumber = HexStrToInt(lenToNumberHexStr);
                    if (lenToNumber % 2 != 0)
                        lenToNumber++;
                    typeToNumber = codedStream.Substring(pos, 2); pos = pos + 2;	//91
                    toNumberEncoded = codedStream.Substring(pos, lenToNumber); pos = pos + lenToNumber;
                    toNumber = parseNumber(toNumberEncoded, lenToNumber);
                    tpPID = codedStream.Substring(pos, 2); pos = pos + 2;	//00
                    tpDCS = codedStream.Substring(pos, 2); pos = pos + 2;	//08
                    // A single validity-period octet is read, which matches the one octet
                    // EncodeStream writes after DCS.
                    tpVP = codedStream.Substring(pos, 2); pos = pos + 2;	//AA
                    tpUDLHexStr = codedStream.Substring(pos, 2); pos = pos + 2;
                    tpUDL = HexStrToInt(tpUDLHexStr);
                    msgEncoded = codedStream.Substring(pos, codedStream.Length - pos);
                    // Unlike the deliver branch, every DCS other than 08 goes to the 7-bit decoder
                    // here.
                    if (tpDCS == "08")
                        ContentDecodeUcs2(msgEncoded);
                    else
                        ContentDecode7bit(msgEncoded, tpUDL);
                }
            }
            catch (Exception e)
            {
                Debug.Disp(e.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Encode to SubmitSMS type stream
        /// </summary>
        public string EncodeStream ( )
        {
            //01A1 exactly in GSM03.38: Encoding of SC address field; Step 2:  91 
            FormatToNumberWithCountryCode();
            // The number is formatted first because it may rewrite toNumber, which ToNumberEncode
            // then reads; both encoders also store their output in cscaNumberEncoded and
            // toNumberEncoded.
            string codedsca = CenterNumberEncode();
            string codedtonum = ToNumberEncode();
            //TPDCS==08 that for Chinese Character encoding
            string codedmsg = ContentEncodeUcs2(msgReadable);
            // After the centre part come the first octet 11 and the reference 00, then the
            // destination, PID 00, DCS 08 and one validity octet 00; 0x11 marks a submit PDU with
            // a relative validity period, so exactly one VP octet follows.
            string code = codedsca + "1100" + codedtonum + "000800" + codedmsg;
            // Halving the characters after the centre part gives octets; a 60-character code with
            // an 18-character centre part gives 21.
            len4Send = (code.Length - codedsca.Length) / 2;
            codedStream = code;
            //no store here!!!
            return code;
        }
        /// <summary>
        /// Prefixes countryCode unless toNumber already starts with it and has the same length as
        /// cscaNumber. With code 12 and a 6-character cscaNumber, 3456 becomes 123456, 123456 is
        /// kept, and 12345 becomes 1212345. countryCode and toNumber must not be null, and
        /// cscaNumber must not be null when toNumber starts with the code.
        /// </summary>
        public void FormatToNumberWithCountryCode ( )
        {
            if (countryCode == "Unknown")
                return;
            bool need_format = false;
            if (!toNumber.StartsWith(countryCode))
                need_format = true;
            else if (toNumber.StartsWith(countryCode) && toNumber.Length != cscaNumber.Length)
                need_format = true;
            if (need_format)
            {
                toNumber = countryCode + toNumber;
            }
        }
        /// <summary>
        /// encode for chinese character
        /// </summary>
        /// <param name="srvContent"></param>
        /// <returns></returns>
        public string ContentEncodeUcs2(string srvContent)
        {
            // Each character becomes its two big-endian UTF-16 octets as uppercase hex, with an
            // octet count in front: Hi gives 00 48 00 69 and so 0400480069. The stored msgEncoded
            // therefore includes the length octet, unlike the one parseStream slices.
            Encoding UnicodeMsgToServer = Encoding.BigEndianUnicode;
            string codedString = null;
            byte[] bContent = UnicodeMsgToServer.GetBytes(srvContent);
            for (int j = 0; j < bContent.Length; j++)
            {
                // BitConverter.ToString on a single byte yields two uppercase hex digits with no
                // dash.
                codedString = codedString + BitConverter.ToString(bContent, j, 1);
            }
            codedString = String.Format("{0:X2}{1}", codedString.Length / 2, codedString);
            msgEncoded = codedString;
            return codedString;
        }
        /// <summary>
        /// decoding chinese character
        /// </summary>
        /// <param name="codedstr"></param>
        /// <returns></returns>
        public string ContentDecodeUcs2(string codedstr)
        {
            // Works in groups of four hex characters. Slots 0 to 3 of bArray hold the nibbles, and
            // slots 4 and 5 hold the rebuilt high and low octets, which are decoded as one
            // big-endian UTF-16 unit, so 0041 yields A. A trailing group shorter than four
            // characters is ignored, and an empty input leaves msgReadable null.
            Encoding UnicodeMsgToServer = Encoding.BigEndianUnicode;
            string readable = null;
            byte[] bArray = new byte[6];
            for (int j = 0; j < codedstr.Length; j++)
            {
                if (j % 4 == 0)
                    bArray[0] = Convert.ToByte(HexCharToInt(codedstr[j]));
                if (j % 4 == 1)
                    bArray[1] = Convert.ToByte(HexCharToInt(codedstr[j]));
                if (j % 4 == 2)
                    bArray[2] = Convert.ToByte(HexCharToInt(codedstr[j]));
                if (j % 4 == 3)
                {
                    bArray[3] = Convert.ToByte(HexCharToInt(codedstr[j]));
                    bArray[4] = Convert.ToByte(bArray[0] * 16 + bArray[1]);
                    bArray[5] = Convert.ToByte(bArray[2] * 16 + bArray[3]);
                    readable = readable + UnicodeMsgToServer.GetString(bArray, 4, 2);
                }
            }
            msgReadable = readable;
            return readable;
        }
        /// <summary>
        /// hardware msg encoding procedure,inter-call only
        /// </summary>
        /// <param name="pSrc"></param>
        /// <param name="nSrcLength"></param>
        /// <returns></returns>
        public int ContentEncode7bit(string pSrc,int nSrcLength)
        {
            // The character at the start of each group of eight is held in nTmp. Each later
            // character emits a byte with its low nChar bits on top of the held bits and keeps its
            // remaining bits for the next step, so eight characters give seven octets. For hi (68,
            // 69) the second step emits E8 and the held 34 is flushed, giving E834 and a return of
            // 2. nSrcLength must not exceed pSrc.Length, and character codes must be below 128.
            int nSrc, nDst, nChar;
            // The packed output is never longer than the input, so an array the size of pSrc holds
            // every octet.
            byte[] SrcBArray = new byte[pSrc.Length];
            byte nTmp = 0;
            nSrc = 0;
            nDst = 0;
            int i = 0;
            int j = 0;
            while (nSrc < nSrcLength)
            {
                nChar = nSrc & 7;//mod 8
                if (0 == nChar)
                {
                    nTmp = Convert.ToByte(pSrc[i]);
                }
                else
                {
                    SrcBArray[j] = (byte)((pSrc[i] << (8 - nChar)) | nTmp);// as an array of byte of encoded; the bits cut off here go on in nTmp
                    nTmp = Convert.ToByte(pSrc[i] >> nChar);
                    j++;
                    nDst++;
                }
                i++;
                nSrc++;
            }
            // The bits still held from the last character make one more byte; a whole eight leave none.
            if (nSrcLength % 8 != 0)
            {
                SrcBArray[j] = nTmp;
                nDst++;
            }
            // Kept as hex without the length octet, the form ContentDecode7bit reads.
            msgEncoded = BitConverter.ToString(SrcBArray, 0, nDst).Replace("-", "");
            return nDst;
        }
        /// <summary>
        /// decode GSM 7-bit encoded msg
        /// </summary>
        /// <param name="codedstr"></param>
        /// <param name="nSrcLength"></param>
        /// <returns></returns>
        public string ContentDecode7bit(string codedstr,int nSrcLength)
        {
            // Each octet, shifted left by nByte, is ORed with the bits left over from the previous
            // octet and masked to seven bits to give one character; after seven octets the
            // leftover bits form an eighth. For E834 with length 2, E8 gives 68 with 1 left over,
            // then (34 << 1) | 1 gives 69.
            Encoding sAscii = Encoding.ASCII;
            string readable = null;
            int nSrc;
            int nDst;
            int nByte;
            byte nLeft;
            // One slot per octet plus one per full group of seven fits with room to spare; a
            // length of 8 gives 10 slots while j reaches 8.
            int count = nSrcLength / 7 + 1 + nSrcLength;
            //necessary or Exception Arised
            byte[] SrcBArray = new byte[count];
            byte bTmp;
            nSrc = 0;
            nDst = 0;
            int j = 0;
            nByte = 0;
            nLeft = 0;
            // Eight characters fill seven octets, so nSrcLength - nSrcLength / 8 is the octet
            // count: 8 characters read 7 octets, and 10 read 9.
            int nFullGroups = nSrcLength / 8;
            
            while (nSrc < nSrcLength-nFullGroups)
            {
                string octetHex=codedstr.Substring(nSrc * 2, 2);
                // codedstr must hold every octet counted above, or Substring throws, which
                // parseStream catches.
                bTmp = Convert.ToByte(HexStrToInt(octetHex));		// get a byte of content
                
                SrcBArray[j] = Convert.ToByte(((bTmp << nByte) | nLeft) & 0x7f);//eg:79=>14|01=>0xf9
                nLeft = Convert.ToByte(bTmp >> (7 - nByte));//0x01

                j++;
                nByte++;
                nSrc++;
                if (nByte == 7)
                {
                    SrcBArray[j] = nLeft;//!!must j++,and nByte=0
                    j++;
                    nByte = 0;
                    nLeft = 0;
                }
            }
            // Only the nSrcLength characters decoded are converted, not the slack of the buffer.
            readable = sAscii.GetString(SrcBArray, 0, nSrcLength);
            msgReadable = readable;
            return msgReadable;
        }
        /// <summary>
        /// method for encoding center number
        /// </summary>
        /// <returns></returns>
        public string CenterNumberEncode()
        {
            // Swaps each digit pair, pads an odd count with F before the last digit, adds type 91,
            // then prefixes the octet count of the type and digits: 12345 gives 2143F5, then
            // 912143F5, then 04912143F5.
            string codedCenterNumber = null;
            string number = cscaNumber;
            int i;
            int n = number.Length;
            for (i = 1; i < n; i = i + 2)
            {
                codedCenterNumber = codedCenterNumber + number[i];
                codedCenterNumber = codedCenterNumber + number[i - 1];
            }
            if (n % 2 != 0)
            {
                codedCenterNumber = codedCenterNumber + 'F';
                codedCenterNumber = codedCenterNumber + number[n - 1];
            }
            codedCenterNumber = String.Format("91{0}", codedCenterNumber);
            codedCenterNumber = String.Format("{0:X2}{1}", codedCenterNumber.Length / 2, codedCenterNumber);
            cscaNumberEncoded = codedCenterNumber;
            return codedCenterNumber;
        }
        public string ToNumberEncode()
        {
            // Uses the same swap and F padding, but the leading length counts digits, not octets,
            // so a padding F one place from the end lowers it by one. 12345 gives 2143F5, length 6
            // becomes 5, and the result is 05912143F5; 1234 gives 04912143.
            string codedNumber = null;
            string number = toNumber;
            int i;
            int n = number.Length;
            for (i = 1; i < n; i = i + 2)
            {
                codedNumber = codedNumber + number[i];
                codedNumber = codedNumber + number[i - 1];
            }
            if (n % 2 != 0)
            {
                codedNumber = codedNumber + 'F';
                codedNumber = codedNumber + number[n - 1];
            }
            int nFirst = codedNumber.Length;
            if (codedNumber[nFirst - 2] == 'F')
                nFirst--;
            codedNumber = String.Format("91{0}", codedNumber);
            codedNumber = String.Format("{0:X2}{1}", nFirst, codedNumber);
            toNumberEncoded = codedNumber;
            return codedNumber;	//first  : szDst[-2] is 'F' it -2  else -1
        }
        /// <summary>
        /// convert a character of hex 
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public int HexCharToInt(char c)
        {
            //'0'-'9' .. 'A'-'F' with 
            int n = 0;
            // Only 0 to 9 and uppercase A to F are recognised; lowercase or any other character
            // yields 0 without error.
            if (c <= '9' && c >= '0')		//between '0' to '9'
                n = c - '0';
            else if (c <= 'F' && c >= 'A')	//between 'A' to 'F'
                n = c - 'A' + 10;
            return n;
        }
        /// <summary>
        /// convert hex-format string into integer
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public int HexStrToInt(string str)
        {
            // Adds each digit times 16 raised to its distance from the end as a double, then the
            // last digit on its own, so 1A gives 16 + 10 = 26. The string must not be empty,
            // because str[i] is read after the loop.
            double result = 0;
            int i = 0;
            int n = 0;
            for (i = 0; i < str.Length - 1; i++)
            {
                n = HexCharToInt(str[i]);
                result += Convert.ToDouble(n) * Math.Pow(16, Convert.ToDouble(str.Length - i - 1));
            }
            if (str[i] <= '9' && str[i] >= '0')		//between '0' to '9'
                n = str[i] - '0';
            else if (str[i] <= 'F' && str[i] >= 'A')	//between 'A' to 'F'
                n = str[i] - 'A' + 10;
            result += Convert.ToDouble(n);
            return Convert.ToInt32(result);
        }
        public string IntToHexStrNo(int i)
        {
            // Returns 0D whatever i is.
            return ("0D");
        }
        public bool parseTimeStamp ( )
        {
            // Each of the first six octets is nibble-swapped into two digits, so an encoded 21
            // reads 12. They are laid out as 20YY-MM-DD HH:MM:SS with the century fixed to 20. The
            // seventh octet, characters 12 and 13, is not read.
            string abssrc = tpSCTSEncoded;
            tpSCTS = "20";	//2004-12-8-20:40
            tpSCTS = tpSCTS + abssrc.Substring(1, 1) + abssrc.Substring(0, 1); tpSCTS = tpSCTS + "-";//FFWhenNeed'F'
            tpSCTS = tpSCTS + abssrc.Substring(3, 1) + abssrc.Substring(2, 1); tpSCTS = tpSCTS + "-";
            tpSCTS = tpSCTS + abssrc.Substring(5, 1) + abssrc.Substring(4, 1); tpSCTS = tpSCTS + " ";

            tpSCTS = tpSCTS + abssrc.Substring(7, 1) + abssrc.Substring(6, 1); tpSCTS = tpSCTS + ":";
            tpSCTS = tpSCTS + abssrc.Substring(9, 1) + abssrc.Substring(8, 1); tpSCTS = tpSCTS + ":";
            tpSCTS = tpSCTS + abssrc.Substring(11, 1) + abssrc.Substring(10, 1);
            return true;
        }
        /// <summary>
        /// a general number parser
        /// </summary>
        /// <param name="encoded"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public string parseNumber(string encoded,int len)
        {
            // Swaps the characters of each pair for even i below len - 1, then cuts at the first F
            // to drop the filler. 2143F5 with len 6 gives 12345F and then 12345. len must not
            // exceed encoded.Length.
            string decoded = null;
            int i;
            for (i = 0; i < len - 1; i = i + 1)
            {
                if (i % 2 == 0)
                {
                    decoded = decoded + encoded[i + 1];
                    decoded = decoded + encoded[i];
                }
            }
            //check if last character is 'F'
            char[] charSeparator = { 'F' };
            string[] result = decoded.Split(charSeparator, 10);
            return result[0];
        }
        public bool IsEmpty ( )
        {
            if (msgReadable == "" || msgReadable == null)
                return true;
            else
                return false;
        }
        public bool IsStored ( )
        {
            // Always false; no state is examined.
            return false;
        }
        public bool StoreSMS2Folder(string foldername, string fpath)
        {
            string savePath = fpath;

            // A missing file is first created through misc.CreateEmptyFolderFile, so Load has a
            // document to read.
            FileInfo fi = new FileInfo(savePath);
            if (!fi.Exists)
            {
                //for the first time,or data is deleted,create a new file,no enough
                misc.CreateEmptyFolderFile(fpath);//create a new
            }

            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(savePath);

            XmlElement root = xDoc.DocumentElement;

            // An existing match is skipped rather than duplicated, and true is returned either
            // way. Inbox matches on the message timestamp, Sent and Drafts on the PDU. A new draft
            // is stored with the current time, to which savingTime4Draft is reset.
            bool messageStored = false;
            string inbox_xpath = "";
            string sent_xpath = "";
            // Every call overwrites savingTime4Draft, even for Inbox or Sent, so a later
            // ReStoreSMS2Folder looks for that new time.
            string drafts_xpath = "";
            {
                //update timestamps
                savingTime4Draft = DateTime.Now.ToString();
                //>Inbox
                inbox_xpath = "/Folders/Inbox/Message[@Time='" + tpSCTS + "']";
                //>Sent
                sent_xpath = "/Folders/Sent/Message[Content='" + this.codedStream + "']";
                //>Draft
                drafts_xpath = "/Folders/Drafts/Message[Content='" + this.codedStream + "']";
            }

            // Only Inbox, Sent and Drafts are recognised. Inbox uses the parsed tpSCTS and
            // fromNumber. Sent uses sendingTime4Sent, which the caller or RetrieveSMSFromFolder
            // must have set. Drafts uses the time just taken.
            XmlNode node = null;
            string timestr = null;
            string numberstr = null;
            if (foldername == "Inbox")
            {
                node = root.SelectSingleNode(inbox_xpath);
                timestr = tpSCTS;
                numberstr = fromNumber;
            }
            if (foldername == "Sent")
            {
                node = root.SelectSingleNode(sent_xpath);
                timestr = sendingTime4Sent;
                numberstr = toNumber;
            }
            if (foldername == "Drafts")
            {
                node = root.SelectSingleNode(drafts_xpath);
                timestr = savingTime4Draft;
                numberstr = toNumber;
            }
            if (node != null)
                messageStored = true;//exist

            if (!messageStored)
            {
                // ChildNodes.Item(1) must be the root element, so the file needs exactly one node,
                // such as an XML declaration, before it.
                XmlNode folder = xDoc.ChildNodes.Item(1).SelectSingleNode(foldername);
                XmlElement elem_message = xDoc.CreateElement("Message");
                elem_message.SetAttribute("Number", numberstr);
                elem_message.SetAttribute("Time", timestr);

                

                // Keeping the raw PDU as Content and the indicator as an attribute lets
                // RetrieveSMSFromFolder reparse the message later.
                elem_message.SetAttribute("Indicator", indiCator);
                XmlElement elem_content = xDoc.CreateElement("Content");
                elem_content.InnerText = this.codedStream;
                elem_message.AppendChild(elem_content);
                folder.AppendChild(elem_message);
                // The document is saved only when an element was added.
                xDoc.Save(fpath);
            }
            return true;
        }
        public bool ReStoreSMS2Folder(string foldername, string fpath, int itemidx)//for draft
        {
            // Replaces the message whose Time equals the current savingTime4Draft with a new
            // element built from the fields. That message must exist, because ReplaceChild is
            // given the found node.
            if (!File.Exists(fpath))
            {
                misc.CreateEmptyFolderFile(fpath);
            }
            //replace sp with new coded string
            string xpath = "/Folders/" + foldername + "/Message[@Time='" + savingTime4Draft+ "']";

            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(fpath);
            XmlElement root = xDoc.DocumentElement;
            XmlNode node = root.SelectSingleNode(xpath);
            // The lookup query above was built from the previous time, so this reset must stay
            // after it; the replacement carries the new time.
            savingTime4Draft = DateTime.Now.ToString();

            XmlNode folder = xDoc.ChildNodes.Item(1).SelectSingleNode(foldername);
            XmlElement elem_message = xDoc.CreateElement("Message");
            elem_message.SetAttribute("Number", this.toNumber);
            elem_message.SetAttribute("Time", savingTime4Draft);
            elem_message.SetAttribute("Indicator", indiCator);
            XmlElement elem_content = xDoc.CreateElement("Content");
            elem_content.InnerText = this.codedStream;
            elem_message.AppendChild(elem_content);
            // ReplaceChild keeps the new element at the old one's position in the folder.
            folder.ReplaceChild(elem_message, node);//!!!diff from insertBefore()
            xDoc.Save(fpath);
            return true;
        }
        public bool RemoveSMSFromFolder(string foldername,string fpath)
        {
            //this is a slow version of removing
			string xpath = "/Folders/" + foldername + "/Message";
            // Removes every Message in the folder whose Content equals codedStream, duplicates
            // included; the file must exist, and each Message must have a Content child.
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(fpath);
			XmlNode folder = xDoc.ChildNodes.Item(1).SelectSingleNode(foldername);

            XmlElement root = xDoc.DocumentElement;
            XmlNodeList nodes = root.SelectNodes(xpath);
            // Count reads the whole list before any removal, so no copy is skipped.
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                XmlNode node = nodes[i];
                if (node.SelectSingleNode("Content").InnerText == codedStream)
                {
                    folder.RemoveChild(node);
                }
            }
            
            xDoc.Save(fpath);
			return true;
        }
        public bool RetrieveSMSFromFolder(string timestr, string readable,string foldername, string fpath)//duty for draft box ,RESTORE!! should search by timestr and content!!
        {
            //for reSend from Sent and once Draft
            //construct new sms object 
            string sent_xpath = "/Folders/Sent/Message";
            string xpath = "/Folders/" + foldername + "/Message[@Time='" + timestr + "']";
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(fpath);
            XmlElement root = xDoc.DocumentElement;
            // For Sent, the first message whose decoded text equals readable is loaded, and
            // timestr is ignored; for other folders, the message whose Time equals timestr is
            // loaded. Both time keys take the stored Time, so later store or replace calls find
            // it. Returns true even when nothing matches.
            if (foldername == "Sent")
            {
                XmlNodeList lists = root.SelectNodes(sent_xpath);
                foreach (XmlNode list in lists)
                {
                    // Each stored PDU is parsed into a separate SMS with the Sent layout, so this
                    // object stays unchanged until a match is found.
                    SMS tempSMS = new SMS(list.SelectSingleNode("Content").InnerText, null, "Sent", null);
                    tempSMS.parseStream();
                    if (readable == tempSMS.msgReadable)
                    {
                        this.codedStream = list.SelectSingleNode("Content").InnerText;
                        this.indiCator = list.Attributes["Indicator"].Value;
                        this.parseStream();
                        this.savingTime4Draft = list.Attributes["Time"].Value;
                        this.sendingTime4Sent = list.Attributes["Time"].Value;
                        break;
                    }
                }
            }
            else
            {
                XmlNode node = root.SelectSingleNode(xpath);
                if (node != null)
                {
                    this.codedStream = node.SelectSingleNode("Content").InnerText;
                    this.indiCator = node.Attributes["Indicator"].Value;

                    this.parseStream();
                    this.savingTime4Draft = node.Attributes["Time"].Value;
                    this.sendingTime4Sent = node.Attributes["Time"].Value;
                }
            }
            
            return true;
        }
        public void Clear ( )
        {
            // Only these two fields are reset; all others keep their values.
            cscaNumberEncoded = "";
            tpSCTS = "";
        }
    }
}
