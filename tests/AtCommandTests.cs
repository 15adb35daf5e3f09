/*
 * Feeds canned modem replies, some with the command echoed in front, to the AT reply parsers and
 * checks the values they pull out and the fallbacks they give for ERROR or short replies. The
 * message-list test also reads the XML folder file that the parsed messages are written to.
 * InTempFolder points Glb.PathFolderFile into a new empty folder, so that file holds only the
 * messages stored here.
 */
using System;
using System.Xml;
using Xunit;

namespace SMS_Smart.Tests
{
    public class AtCommandTests : InTempFolder
    {
        /// <summary>
        /// Shared tail for the replies that succeed, so each parser has to cope with the blank
        /// lines before OK.
        /// </summary>
        private const string Ok = "\r\n\r\nOK\r\n";

        [Fact]
        public void EachHandsetReadsTheOperatorItsOwnWay()
        {
            // The echoed command stays at the front, so the parsers must find the +COPS line after
            // it rather than at the start of the string.
            string cops = "AT+COPS?\r\r\n+COPS: 0,0,\"China Mobile\"" + Ok;
            // The handset classes differ here: the first returns everything after the colon,
            // leading space included, while the other two keep only the quoted operator name.
            Assert.Equal(" 0,0,\"China Mobile\"", new AtNokia().ParseAtcops(cops));
            Assert.Equal("\"China Mobile\"", new AtMotorola().ParseAtcops(cops));
            Assert.Equal("\"China Mobile\"", new AtSiemens().ParseAtcops(cops));
            // Unknown is the fallback for a reply with no +COPS line, and for one that has no name
            // field.
            Assert.Equal("Unknown", new AtMotorola().ParseAtcops("\r\nERROR\r\n"));
            Assert.Equal("Unknown", new AtMotorola().ParseAtcops("\r\n+COPS: 0" + Ok));
            Assert.Equal("Unknown", new AtSiemens().ParseAtcops("\r\n+COPS: 0" + Ok));
            // The base class has no such fallback: a bare OK makes it throw
            // IndexOutOfRangeException, which the test expects.
            Assert.Throws<IndexOutOfRangeException>(() => new AtCommon().ParseAtcops("\r\nOK\r\n"));
        }

        [Fact]
        public void IdentityRepliesLoseTheEchoTheLabelAndOk()
        {
            AtCommon at = new AtCommon();
            Assert.True(at.ParseAte0("ATE0\r\r\nOK\r\n"));
            Assert.False(at.ParseAte0("\r\nERROR\r\n"));
            // The maker reply comes back as a short known maker name, and a maker that is not
            // recognised gives Undetectable.
            Assert.Equal("Nokia", at.ParseAtcgmiGeneral("AT+CGMI\r\r\nNokia Mobile Phones" + Ok));
            Assert.Equal("Undetectable", at.ParseAtcgmiGeneral("\r\nACME" + Ok));
            // The model keeps the space after the colon, while the IMEI and IMSI below lose their
            // label entirely.
            Assert.Equal(" 6230", at.ParseAtcgmm("\r\n+CGMM: 6230" + Ok));
            Assert.Equal("351234567890123", at.ParseAtcgsn("\r\nIMEI: 351234567890123" + Ok));
            Assert.Equal("460001234567890", at.ParseAtcimi("\r\n+CIMI: 460001234567890" + Ok));
            // An IMSI of 8 digits instead of 15 gives Unknown.
            Assert.Equal("Unknown", at.ParseAtcimi("\r\n46000123" + Ok));
            // The service-centre number loses its quotes, its plus sign and the number-type field
            // after the comma.
            Assert.Equal("8613800100500", at.ParseAtcsca("\r\n+CSCA: \"+8613800100500\",145" + Ok));
            Assert.Equal("Unknown", at.ParseAtcsca("\r\n+CMS ERROR: 500\r\n"));
            Assert.Equal("Unknown", at.ParseAtcsca("\r\nOK\r\n"));
        }

        [Fact]
        public void BatteryAndSignalGiveTheirNumbersAndTheSignalInDbm()
        {
            // Battery is the second number of +CBC, and a field that is not a number, or an error,
            // gives -1.
            Assert.Equal(85, new AtCommon().ParseAtcbc("AT+CBC\r\r\n+CBC: 0,85" + Ok));
            Assert.Equal(-1, new AtMotorola().ParseAtcbc("\r\n+CBC: 0,full" + Ok));
            Assert.Equal(-1, new AtCommon().ParseAtcbc("\r\nERROR\r\n"));
            // Signal is the first number of +CSQ, and the bit-error field after the comma is
            // dropped.
            Assert.Equal(21, new AtMotorola().ParseAtcsq("\r\n+CSQ: 21,99" + Ok));
            Assert.Equal(-1, new AtCommon().ParseAtcsq("\r\nERROR\r\n"));
            Misc misc = new Misc();
            // Values 0 to 31 map to -113 + 2n dBm, so 21 gives -113 + 42 = -71. The value 99 gives
            // Not Detectable, and 50, which is in neither range, gives an empty string.
            Assert.Equal(new[] { "-113dBm", "-111dBm", "-109dBm", "-71dBm", "-53dBm", "-51dBm", "Not Detectable", "" },
                Array.ConvertAll(new[] { 0, 1, 2, 21, 30, 31, 99, 50 }, misc.GetCSQDbm));
        }

        [Fact]
        public void MessageListsAreStoredInTheFolderOfTheirStatus()
        {
            // The stat argument picks the folder: 1 with the Read indicator lands in Inbox. With a
            // null indicator, 3 is stored in Sent marked Sent and 2 in Drafts marked Draft.
            Assert.True(new AtCommon().ParseSMSs("\r\n+CMGL: 1,1,,23\r\n" + SmsTests.InboxUcs2 + Ok, "Read", "1"));
            Assert.True(new AtMotorola().ParseSMSs("AT+CMGL=3\r\r\n+CMGL: 3,3,,40\r\n" + SmsTests.SentUcs2 + Ok, null, "3"));
            Assert.True(new AtCommon().ParseSMSs("\r\n+CMGL: 4,2,,20\r\n" + SmsTests.Draft7bit + Ok, null, "2"));
            // An empty reply, and a +CMGL header with no line break after it, both return false
            // and store nothing, which the count of three below confirms.
            Assert.False(new AtCommon().ParseSMSs("", "Unread", "0"));
            Assert.False(new AtCommon().ParseSMSs("+CMGL: 5,0,,23 and no line break", "Unread", "0"));

            XmlDocument doc = new XmlDocument();
            doc.Load(Glb.PathFolderFile);
            Assert.Equal("Read", doc.SelectSingleNode("/Folders/Inbox/Message/@Indicator").Value);
            Assert.Equal("Sent", doc.SelectSingleNode("/Folders/Sent/Message/@Indicator").Value);
            Assert.Equal("Draft", doc.SelectSingleNode("/Folders/Drafts/Message/@Indicator").Value);
            Assert.Equal(3, doc.SelectNodes("//Message").Count);
        }
    }
}
