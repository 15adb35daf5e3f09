using System;
using System.Xml;

namespace SMS_Smart
{
	public class Contact
	{
		public string firstName;
		public string lastName;
		public string fullName;
		public string mobileNumber;
		public string emailAddress;
		public string index;
        private Misc misc;

        /// <summary>
        /// Leaves misc unset, so only the five-argument constructor prepares an instance for
        /// StoreContact2File.
        /// </summary>
        public Contact()
        {
        }

        public Contact(string fn, string ln, string mn, string ea, string idx)
        {
            this.firstName = fn.Trim();
            this.lastName = ln.Trim();
            this.fullName = this.firstName + " " + this.lastName;
            this.mobileNumber = mn.Trim();
            this.emailAddress = ea.Trim();
            this.index = idx;
            this.misc = new Misc();
        }

        /**
		 * This method inserts a new or modifies an existing entry into the addressbook
		 * @param (string) fpath The file path of the addressbook to access
		 */
        public bool StoreContact2File(string fpath)
        {
            // if the addressbook file doesn't exist yet, create an empty one
            if (!System.IO.File.Exists(fpath))
            {
                this.misc.CreateEmptyAddressbookFile(fpath);
            }

            int maxidx = 0;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(fpath);

            XmlElement root = xmlDoc.DocumentElement;
            // The document's root element must be named Contacts.
            XmlNode oContacts = xmlDoc.SelectSingleNode("Contacts");

            // if we're inserting a new contact
            if (this.index.Trim() == "")
            {
                // first determine the highest current index
                XmlNodeList xmlNodeList = root.SelectNodes("/Contacts/Contact");
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    // Every Contact must carry a numeric Index attribute within Int16 range; a
                    // missing, non-numeric or larger value throws before anything is saved.
                    if (Convert.ToInt16(xmlNode.Attributes["Index"].Value) > maxidx)
                    {
                        maxidx = Convert.ToInt16(xmlNode.Attributes["Index"].Value);
                    }
                }

                // then check if we're adding a duplicate mobile number
                Boolean bDup = false;
                // Numbers are compared as exact trimmed strings, so differently formatted numbers
                // count as distinct.
                XmlNode xmlDupNode = FindContactByAttribute(root, "Number", this.mobileNumber);
                if (xmlDupNode != null)
                {
                    bDup = true;
                }

                // if the mobile number does not exist yet, add it to the addressbook
                if (!bDup)
                {
                    // create the new contact node
                    XmlElement ContactNode = xmlDoc.CreateElement("Contact");
                    // New index is the highest existing one plus one, so gaps are never reused:
                    // indexes 1, 4 and 2 give 5, and an empty book gives 1.
                    ContactNode.SetAttribute("Index", Convert.ToString(maxidx + 1).Trim());
                    ContactNode.SetAttribute("FirstName", this.firstName);
                    ContactNode.SetAttribute("LastName", this.lastName);
                    ContactNode.SetAttribute("Number", this.mobileNumber);
                    ContactNode.SetAttribute("Email", this.emailAddress);

                    // and append it to the contacts node
                    oContacts.AppendChild(ContactNode);
                }
            }
            // we need to update an existing one
            else
            {
                // Index is matched exactly as given, untrimmed, and must already exist in the file
                // for the replacement to succeed.
                XmlNode xmlOldNode = FindContactByAttribute(root, "Index", this.index);
                // create the new contact node
                XmlElement ContactNode = xmlDoc.CreateElement("Contact");
                ContactNode.SetAttribute("Index", this.index);
                ContactNode.SetAttribute("FirstName", this.firstName);
                ContactNode.SetAttribute("LastName", this.lastName);
                ContactNode.SetAttribute("Number", this.mobileNumber);
                ContactNode.SetAttribute("Email", this.emailAddress);

                // and replace the old node with the new one
                oContacts.ReplaceChild(ContactNode, xmlOldNode);
            }
            // save the file to disk
            xmlDoc.Save(fpath);
            // True is also returned when a duplicate was skipped and nothing changed.
            return true;
        }

        // looks up a contact node whose attribute has the given value
        private static XmlNode FindContactByAttribute(XmlElement root, string attributeName, string value)
        {
            // The first matching contact wins.
            foreach (XmlNode xmlNode in root.SelectNodes("/Contacts/Contact"))
            {
                XmlAttribute attribute = xmlNode.Attributes[attributeName];
                if (attribute != null && attribute.Value == value)
                {
                    return xmlNode;
                }
            }
            return null;
        }
	}
}
