/*
 * Drives the new-contact form from the main window's menu and by a double-click on the contacts
 * list, and calls Contact.StoreContact2File directly on an address-book file. The tests check the
 * list rows, the indices the book assigns, how a duplicate number is handled, and the number and
 * email checks. The class derives from TrialRegistry so that the trial reminder can be passed with
 * ContinueTrial before the window is used.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace SMS_Smart.Tests
{
    public class ContactTests : TrialRegistry
    {
        /// <summary>
        /// Fills all four boxes and clicks Save. The last name is fixed, so the list shows the
        /// given first name followed by that last name.
        /// </summary>
        private static void Fill(frmNewcontact f, string first, string number, string email)
        {
            Find<TextBox>(f, "txtFirstname").Text = first;
            Find<TextBox>(f, "txtLastname").Text = "Lee";
            Find<TextBox>(f, "txtNumber").Text = number;
            Find<TextBox>(f, "txtEmail").Text = email;
            Find<Button>(f, "btnSave").PerformClick();
        }

        [Fact]
        public void NewContactFromTheMainWindowIsListedAndADoubleClickEditsIt()
        {
            frmMain main = new frmMain();
            // Showing the window raises the modal trial reminder, which must be dismissed before
            // any menu is used.
            ContinueTrial(main);
            ListView contacts = Find<ListView>(main, "lvContacts");
            // The first item of the second top-level menu opens the form modally, and WhenShown
            // fills it in from inside that modal loop.
            WhenShown<frmNewcontact>(f => Fill(f, "Ann", "13912345678", "ann@example.com"), () => main.Menu.MenuItems[1].MenuItems[0].PerformClick());
            // The row text is the index, 1 for the first contact in an empty book, followed by the
            // full name, the number and the email.
            Assert.Equal(new[] { "1", "Ann Lee", "13912345678", "ann@example.com" },
                new[] { contacts.Items[0].Text, contacts.Items[0].SubItems[1].Text, contacts.Items[0].SubItems[2].Text, contacts.Items[0].SubItems[3].Text });

            contacts.Items[0].Selected = true;
            string shown = null;
            WhenShown<frmNewcontact>(f => { shown = Find<TextBox>(f, "txtNumber").Text; Fill(f, "Anna", "13912345678", ""); },
                () => typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(contacts, new object[] { EventArgs.Empty }));
            // The edit form opens with the stored number, and saving under that number replaces
            // the row rather than adding a second one.
            Assert.Equal("13912345678", shown);
            Assert.Single(contacts.Items);
            Assert.Equal("Anna Lee", contacts.Items[0].SubItems[1].Text);
            main.Close();
        }

        [Fact]
        public void AddressBookTakesTheNextIndexSkipsADuplicateNumberAndReplacesByIndex()
        {
            string book = "book.xml";
            // The fifth argument is an index: empty asks for a new one, while a value such as "2"
            // replaces the contact that has that index.
            new Contact("A", "One", "10001", "", "").StoreContact2File(book);
            XmlDocument doc = new XmlDocument();
            doc.Load(book);
            // Indices 4 and 2 are inserted out of order, so the next index has to come from the
            // largest one plus one (4 + 1 = 5), not from the count.
            doc.DocumentElement.InnerXml += "<Contact Index=\"4\" FirstName=\"B\" LastName=\"Two\" Number=\"10004\" Email=\"\" />"
                + "<Contact Index=\"2\" FirstName=\"C\" LastName=\"Three\" Number=\"10002\" Email=\"\" />";
            doc.Save(book);

            new Contact("D", "Four", "10005", "", "").StoreContact2File(book);
            // The number " 10004 " matches 10004 once trimmed, so this contact is skipped and the
            // book keeps four entries: 1, 4, 2 and 5.
            new Contact("E", "Same", " 10004 ", "", "").StoreContact2File(book);
            new Contact("C", "Changed", "10002", "c@example.com", "2").StoreContact2File(book);

            doc.Load(book);
            XmlNodeList all = doc.SelectNodes("/Contacts/Contact");
            Assert.Equal(4, all.Count);
            Assert.Equal("5", doc.SelectSingleNode("/Contacts/Contact[@Number='10005']/@Index").Value);
            // all[2] is the contact with index 2 in file order, and the replacement keeps that
            // position.
            Assert.Equal("Changed", all[2].Attributes["LastName"].Value);
        }

        [Fact]
        public void NumberAndEmailChecksPassGoodText()
        {
            Misc misc = new Misc();
            Assert.True(misc.VerifyText("13912345678", "number"));
            Assert.True(misc.VerifyText("ann@example.com", "email"));
            // An empty email passes the email check.
            Assert.True(misc.VerifyText("", "email"));
        }
    }
}
