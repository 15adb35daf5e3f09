/*
 * Checks Misc helpers and the Vcard writer: the exact vCard text, country lookups in the code
 * list, serial ports and modems read from the registry, and an error report sent over HTTP to a
 * local listener. The port test creates registry keys and removes them in finally, so later tests
 * find the same state.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace SMS_Smart.Tests
{
    public class MiscTests : InTempFolder
    {
        [Fact]
        public void ContactIsWrittenAsAVcard()
        {
            Vcard card = new Vcard();
            card.InitNote("Ann Lee;");
            card.InitPhones("13912345678");
            card.WriteVcf("ann.vcf");
            string nl = Environment.NewLine;
            // The REV line is fixed text rather than the current time, so the whole file can be
            // compared exactly. FN is the N value without its trailing semicolon.
            Assert.Equal("BEGIN:VCARD" + nl + "VERSION:2.1" + nl + "N:Ann Lee;" + nl + "FN:Ann Lee" + nl + "TEL;CELL;VOICE:13912345678" + nl
                + "REV:20051204T131548Z" + nl + "END:VCARD" + nl, File.ReadAllText("ann.vcf"));
        }

        [Fact]
        public void CountryCodeComboSelectsAndGivesTheCodeWithoutTheMcc()
        {
            Misc misc = new Misc();
            ComboBox cbx = new ComboBox();
            // Combo entries read "Country (code-mcc)". Choosing by code selects the entry, and
            // reading it back drops everything from the hyphen on.
            cbx.Items.AddRange(misc.ListCountryCode().ToArray());
            Assert.True(misc.ChooseCountryCodeOnCombo("86", cbx));
            Assert.Equal("China (86-460)", cbx.SelectedItem);
            Assert.Equal("86", misc.GetCountryCodeFromCombo(cbx));
        }

        [Fact]
        public void CountryComesFromTheMcc()
        {
            Misc misc = new Misc();
            // The MCC is looked up in the country list, and the third argument picks whether the
            // calling code or the name is returned. An MCC that is not listed gives Unknown.
            Assert.Equal("44", misc.WhichCountry("234", misc.ListCountry(), "code"));
            Assert.Equal("United Kingdom", misc.WhichCountry("234", misc.ListCountry(), "name"));
            Assert.Equal("Unknown", misc.WhichCountry("999", misc.ListCountry(), "code"));
        }

        [Fact]
        public void PortsComeFromTheSerialDeviceMapAndModemsFromTheDialUpDevices()
        {
            Misc misc = new Misc();
            // Keeps only the text before the backslash.
            Assert.Equal("COM2", misc.TrimPortName("COM2\\Serial Port"));
            bool hadHardware = Registry.LocalMachine.OpenSubKey("HARDWARE") != null;
            // The test needs the serial device map to be absent, so the port list is empty and
            // GetLastPort falls back to Glb.currentPort, which is COM3 here.
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM"));
            Assert.Empty(misc.ListPorts());
            Assert.Equal("COM3", misc.GetLastPort());
            try
            {
                RegistryKey map = Registry.LocalMachine.CreateSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM");
                // The map value carries a trailing space, and the listed port comes back trimmed.
                map.SetValue(@"\Device\Serial1", "COM4 ");
                map.Close();
                Assert.Equal(new object[] { "COM4" }, misc.ListPorts().ToArray());
                // Once a port is listed, GetLastPort returns that port instead of the stored COM3.
                Assert.Equal("COM4", misc.GetLastPort());
            }
            finally
            {
                // Removes only what the test made: the whole HARDWARE key if it did not exist
                // before, otherwise just DEVICEMAP.
                Registry.LocalMachine.DeleteSubKeyTree(hadHardware ? @"HARDWARE\DEVICEMAP" : "HARDWARE", false);
            }
            // The modem list starts with the prompt entry even when there are no dial-up devices.
            Assert.Equal("Select Modem", misc.ListModems()[0]);
        }

        [Fact]
        public void ErrorReportReachesTheCollector()
        {
            // The report goes to a loopback listener on a free port. The global collector URL is
            // pointed at it here and put back in finally.
            TcpListener collector = new TcpListener(IPAddress.Loopback, MmsTests.FreePort());
            collector.Start();
            string saved = Glb.URL_COLLECTINFO;
            Glb.URL_COLLECTINFO = "http://" + collector.LocalEndpoint + "/mgm_collectinfo.aspx";
            try
            {
                new Misc().ReportError("port busy");
                // Polls for up to 200 × 50 ms, ten seconds, for a connection before accepting one.
                for (int i = 0; i < 200 && !collector.Pending(); i++)
                    System.Threading.Thread.Sleep(50);
                using (TcpClient client = collector.AcceptTcpClient())
                {
                    // Only the request line is read, because it carries the query with
                    // infotype=error and the message text.
                    string request = new StreamReader(client.GetStream()).ReadLine();
                    Assert.Contains("infotype=error", request);
                    Assert.Contains("port", request);
                }
            }
            finally
            {
                Glb.URL_COLLECTINFO = saved;
                collector.Stop();
            }
        }
    }
}
