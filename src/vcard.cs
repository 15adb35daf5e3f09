/*
 * Builds one vCard 2.1 text file from a mobile number and a single name string. InitPhones and
 * InitNote fill the private fields, and WriteVcf should follow both, since a field left null is
 * written as an empty value.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace SMS_Smart
{
	public class Vcard
	{
		private string fname;
		private string lname;
		private string fn;	//full fname+lname
		private string tel_cell_voice;
		private string note;
		public Vcard ( )
		{
		}

		public void InitPhones ( string cell )
		{
			tel_cell_voice = cell;
		}
		public void InitNote ( string n )
		{
            // n must not be empty; its last character is dropped, and the rest becomes note, both
            // name parts and fn, so abcd gives abc.
            int len = n.Length;
            string simpstr = n.Substring(0, len - 1);
            note = simpstr;
            lname = simpstr;
            fname = simpstr;
            fn = fname;
		}
		public void WriteVcf ( string filename )
		{
			StreamWriter sw = File.CreateText(filename);
			//header	:can't change indentations!
			string vcfstr = "BEGIN:VCARD"+ Environment.NewLine;
			vcfstr = vcfstr + "VERSION:2.1" + Environment.NewLine;
			vcfstr = vcfstr + "N:" + lname + ";" + Environment.NewLine;//lname;fname;mname;prefix;postfix,,,
			vcfstr = vcfstr + "FN:" + fn + Environment.NewLine;
			vcfstr = vcfstr + "TEL;CELL;VOICE:" + tel_cell_voice + Environment.NewLine;
			vcfstr = vcfstr + "REV:20051204T131548Z" + Environment.NewLine;
			vcfstr = vcfstr + "END:VCARD";
			//no new line
			sw.WriteLine(vcfstr);
			sw.Close();
		}
	}
}
