/*
 * Builds a submit PDU and parses it back, applies the country-code rule to numbers, and parses
 * deliver PDUs in UCS2 and 7-bit. It also stores messages in the XML folder file, finds them,
 * rewrites them and removes them. An SMS is built from a hex stream, a text, an indicator and a
 * country code. parseStream fills the readable fields from the stream, and EncodeStream builds the
 * stream from the fields. Each test writes to a new folder file, because InTempFolder points
 * Glb.PathFolderFile at a new empty folder.
 */
using System.Xml;
using Xunit;

namespace SMS_Smart.Tests
{
    public class SmsTests : InTempFolder
    {
        /// <summary>
        /// Fixed PDUs shared with AtCommandTests. The assertions below give the values they decode
        /// to.
        /// </summary>
        public const string InboxUcs2 = "0891683108100005F0040D91683119325476F8000862214141020500044F60597D";
        public const string Inbox7bit = "0891683108100005F0040D91683119325476F80000622141513300000AE8329BFD4697D9EC37";
        public const string SentUcs2 = "0891683108100005F011000D91683119325476F80008001000480069002000740068006500720065";
        public const string Draft7bit = "0011000D91683119325476F80000AA056479D84C07";
        public const string Sent7bit = "0011000D91683119325476F80000AA0BE8329BFD06D1D1657919";

        [Fact]
        public void SubmitPduCarriesTheCountryCodeAndParsesBackToTheSameNumberAndText()
        {
            // The country code is 86 and the number lacks it, so the encoded number gains the
            // code, as the parse back shows.
            SMS sms = new SMS("", "Hello 你好", "Sent", "86");
            sms.cscaNumber = "8613800100500";
            sms.toNumber = "13912345678";
            string pdu = sms.EncodeStream();
            // Only the prefix, which is the same for any text, is compared.
            Assert.StartsWith("0891683108100005F011000D91683119325476F8000800", pdu);
            // len4Send has to equal the PDU's byte count after its first 18 hex characters, at two
            // hex characters per byte. For example, a 60-character PDU gives (60 - 18) / 2 = 21.
            Assert.Equal("AT+CMGS=" + (pdu.Length - 18) / 2 + "\r", new AtCommon().AT_CMGS_N(sms.len4Send.ToString()));

            SMS back = new SMS(pdu, null, "Sent", "86");
            Assert.True(back.parseStream());
            Assert.Equal("8613912345678", back.toNumber);
            Assert.Equal("Hello 你好", back.msgReadable);
        }

        [Fact]
        public void CountryCodeIsPrefixedOnlyWhereTheNumberLacksIt()
        {
            // A number without the code, a 13-digit one that starts with it, and an 11-digit one
            // that starts with 86 by chance.
            string[] numbers = { "13912345678", "8613912345678", "86139123456" };
            string[] unknown = new string[3], china = new string[3];
            for (int i = 0; i < 3; i++)
            {
                SMS a = new SMS("", "x", "Sent", "Unknown") { toNumber = numbers[i], cscaNumber = "8613800100500" };
                a.FormatToNumberWithCountryCode();
                unknown[i] = a.toNumber;
                SMS b = new SMS("", "x", "Sent", "86") { toNumber = numbers[i], cscaNumber = "8613800100500" };
                b.FormatToNumberWithCountryCode();
                china[i] = b.toNumber;
            }
            Assert.Equal(numbers, unknown);
            // With Unknown every number stays as given. With 86, the 13-digit number that already
            // starts with 86 is left alone, but the 11-digit one is still prefixed, which gives
            // 8686139123456.
            Assert.Equal(new[] { "8613912345678", "8613912345678", "8686139123456" }, china);
        }

        [Fact]
        public void DeliverPdusGiveTheSenderTheTimeAndTheTextInUcs2And7Bit()
        {
            SMS ucs2 = new SMS(InboxUcs2, null, "Unread", "Unknown");
            Assert.True(ucs2.parseStream());
            Assert.Equal(new[] { "8613912345678", "8613800100500", "2026-12-14 14:20:50", "你好" },
                new[] { ucs2.fromNumber, ucs2.parseNumber(ucs2.cscaNumberEncoded, 14), ucs2.tpSCTS, ucs2.msgReadable });
            SMS gsm = new SMS(Inbox7bit, null, "Read", "Unknown");
            Assert.True(gsm.parseStream());
            Assert.Equal("hellohello", gsm.msgReadable);
            Assert.Equal("2026-12-14 15:33:00", gsm.tpSCTS);
            SMS packed = new SMS("", null, "Draft", "Unknown");
            // 10 characters at 7 bits each make 70 bits, which round up to 9 bytes. That count is
            // returned, and the packed bytes must match what parsing stored.
            Assert.Equal(9, packed.ContentEncode7bit(gsm.msgReadable, 10));
            Assert.Equal(gsm.msgEncoded, packed.msgEncoded);
            // A stream cut to 30 hex characters makes parseStream return false instead of
            // throwing.
            Assert.False(new SMS(InboxUcs2.Substring(0, 30), null, "Read", "Unknown").parseStream());
        }

        [Fact]
        public void InboxMessageIsStoredOnceInANewFolderFileAndMarkedRead()
        {
            // Storing the same message twice leaves one copy, and both calls still return true.
            for (int i = 0; i < 2; i++)
            {
                SMS sms = new SMS(InboxUcs2, null, "Unread", "Unknown");
                sms.parseStream();
                Assert.True(sms.StoreSMS2Folder("Inbox", Glb.PathFolderFile));
            }
            // The message is found by its time stamp, and its indicator changes from Unread to
            // Read.
            new Misc().SetRead("2026-12-14 14:20:50", "Inbox", Glb.PathFolderFile);
            XmlDocument doc = new XmlDocument();
            doc.Load(Glb.PathFolderFile);
            XmlNodeList inbox = doc.SelectNodes("/Folders/Inbox/Message");
            Assert.Single(inbox);
            Assert.Equal("Read", inbox[0].Attributes["Indicator"].Value);
            // The folder keeps the raw PDU as the message content.
            Assert.Equal(InboxUcs2, inbox[0].SelectSingleNode("Content").InnerText);
        }

        [Fact]
        public void SentMessageIsFoundByItsTextAndADraftIsReopenedResavedAndDeleted()
        {
            foreach (string pdu in new[] { SentUcs2, Sent7bit })
            {
                SMS sent = new SMS(pdu, null, "Sent", "Unknown");
                sent.parseStream();
                sent.StoreSMS2Folder("Sent", Glb.PathFolderFile);
            }
            SMS found = new SMS("", null, null, "Unknown");
            // With no time given, the message is found by its readable text. Here the text matches
            // the second stored message, not the first.
            found.RetrieveSMSFromFolder(null, "hello there", "Sent", Glb.PathFolderFile);
            Assert.Equal(Sent7bit, found.codedStream);

            SMS draft = new SMS(Draft7bit, null, "Draft", "Unknown");
            draft.parseStream();
            draft.StoreSMS2Folder("Drafts", Glb.PathFolderFile);
            SMS reopened = new SMS("", null, null, "Unknown");
            // A draft is found again by its savingTime4Draft.
            reopened.RetrieveSMSFromFolder(draft.savingTime4Draft, null, "Drafts", Glb.PathFolderFile);
            Assert.Equal("draft", reopened.msgReadable);
            reopened.msgReadable = "changed";
            reopened.toNumber = "13800000000";
            reopened.cscaNumber = "8613800100500";
            reopened.EncodeStream();
            // Replaces the stored draft, so the folder still holds just one draft, now with the
            // new number and text.
            reopened.ReStoreSMS2Folder("Drafts", Glb.PathFolderFile, 0);

            XmlDocument doc = new XmlDocument();
            doc.Load(Glb.PathFolderFile);
            XmlNodeList drafts = doc.SelectNodes("/Folders/Drafts/Message");
            Assert.Single(drafts);
            Assert.Equal("13800000000", drafts[0].Attributes["Number"].Value);
            SMS saved = new SMS(drafts[0].SelectSingleNode("Content").InnerText, null, "Draft", "Unknown");
            saved.parseStream();
            Assert.Equal("changed", saved.msgReadable);

            // Only the draft is deleted, and both Sent messages stay.
            reopened.RemoveSMSFromFolder("Drafts", Glb.PathFolderFile);
            doc.Load(Glb.PathFolderFile);
            Assert.Empty(doc.SelectNodes("/Folders/Drafts/Message"));
            Assert.Equal(2, doc.SelectNodes("/Folders/Sent/Message").Count);
        }
    }
}
