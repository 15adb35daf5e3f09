/*
 * Runs the main window against three setups: a scripted phone reached through a pseudo-terminal
 * that socat creates, a port path with nothing behind it, and a Sent folder stored beforehand. The
 * tests check the phone details ReadPhone puts in Glb fields, the status bar text and each
 * folder's message list. StartWithPort writes the config file before frmMain is built, so the
 * window takes its port from that file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace SMS_Smart.Tests
{
    public class PhoneTests : TrialRegistry
    {
        private frmMain StartWithPort(string port)
        {
            // The repository config names /tmp/phone as its port, and that is replaced with the
            // path under test.
            File.WriteAllText(Glb.NAME_CONFIGFILE, File.ReadAllText(RepoFile("stubs/phone/config.xml")).Replace("/tmp/phone", port));
            return new frmMain();
        }

        private static List<string> Listed(frmMain main, string folder)
        {
            // Selecting a folder in the combo refills the message list, and the second column
            // holds each message's text.
            Find<ComboBox>(main, "cbxFolder").SelectedItem = folder;
            List<string> texts = new List<string>();
            foreach (ListViewItem li in Find<ListView>(main, "lvMessages").Items)
                texts.Add(li.SubItems[1].Text);
            return texts;
        }

        [Fact]
        public void ReadMessagesFillsTheFoldersAndTellsThePhonesDetails()
        {
            string link = Path.Combine(Folder, "phone");
            // socat joins a pseudo-terminal to phone.exe, which answers from the script file. The
            // link path is what the program opens as its serial port.
            Process socat = Process.Start(new ProcessStartInfo("socat", "pty,link=" + link + ",raw,echo=0 \"EXEC:mono "
                + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "phone.exe") + " " + RepoFile("stubs/phone/phone.txt") + "\"") { UseShellExecute = false, RedirectStandardError = true });
            try
            {
                // Waits up to 100 × 50 ms, five seconds, for the link to appear.
                for (int i = 0; i < 100 && !File.Exists(link); i++)
                    Thread.Sleep(50);
                // If socat has already quit, its error output becomes the failure message.
                Assert.False(socat.HasExited, socat.HasExited ? socat.StandardError.ReadToEnd() : "");
                frmMain main = StartWithPort(link);
                main.ReadPhone();
                // Whether ReadPhone runs once or twice, each folder below must list each message
                // only once.
                Thread.Sleep(1000); // a second read, as the refresh timer's, comes later and adds no copy
                main.ReadPhone();

                // ReadPhone stores the phone's identity, country and service-centre number in
                // these Glb fields.
                Assert.Equal(new[] { "Motorola", "C650", "R1.2.3", "351234567890123", "86", "China, People's Republic of", "8613800100500" },
                    new[] { Glb.Make, Glb.Model, Glb.Version, Glb.Imei, Glb.CountryCode, Glb.CountryName, Glb.CSCANumber });
                string status = Find<StatusBar>(main, "statusBar1").Text;
                // -71dBm is what GetCSQDbm gives for a signal value of 21, and the status bar
                // shows it next to the battery percentage.
                foreach (string part in new[] { "Motorola C650", "China Mobile", "-71dBm", "85%", "connected" })
                    Assert.Contains(part, status);
                Assert.Equal(new[] { "你好", "hello" }, Listed(main, "Inbox"));
                Assert.Equal(new[] { "Hi there" }, Listed(main, "Sent"));
                Assert.Equal(new[] { "draft" }, Listed(main, "Drafts"));
                main.Dispose();
            }
            finally
            {
                if (!socat.HasExited)
                    socat.Kill();
                // Reset here because InTempFolder.Dispose does not reset these fields.
                Glb.Make = Glb.Model = Glb.CountryName = Glb.OP = "Unknown";
            }
        }

        [Fact]
        public void WithNoPhoneOnThePortTheStatusBarSaysSo()
        {
            frmMain main = StartWithPort(Path.Combine(Folder, "nophone"));
            main.ReadPhone();
            // With no device at the path, the status bar names the port that failed to open, and
            // the connection status becomes disconnected.
            Assert.StartsWith("Cannot open port " + Path.Combine(Folder, "nophone"), Find<StatusBar>(main, "statusBar1").Text);
            Assert.Equal("disconnected", Glb.ConnectingStatus);
            main.Dispose();
        }

        [Fact]
        public void MessageListIsSortedByTimeAndAHeaderClickTurnsItsOrder()
        {
            // Stored out of time order, so the list has to sort the messages itself.
            foreach (string time in new[] { "2026-01-02 10:00:00", "2026-01-01 10:00:00", "2026-01-03 10:00:00" })
            {
                SMS sms = new SMS("", time, "Sent", "Unknown");
                sms.cscaNumber = "8613800100500";
                sms.toNumber = "13912345678";
                // For a Sent message, the time the list shows comes from sendingTime4Sent.
                sms.sendingTime4Sent = time;
                sms.EncodeStream();
                sms.StoreSMS2Folder("Sent", Glb.PathFolderFile);
            }
            frmMain main = new frmMain();
            ContinueTrial(main);
            ListView list = Find<ListView>(main, "lvMessages");
            // Joins the time column of the three rows so that one comparison checks their order.
            Func<string> times = () => list.Items[0].SubItems[2].Text + "|" + list.Items[1].SubItems[2].Text + "|" + list.Items[2].SubItems[2].Text;
            string first = times();
            // OnColumnClick is protected, so reflection raises a click on column 2, the time
            // column.
            typeof(ListView).GetMethod("OnColumnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(list, new object[] { new ColumnClickEventArgs(2) });
            string second = times();
            // The list opens oldest first, and clicking the sorted column reverses the order.
            Assert.Equal("2026-01-01 10:00:00|2026-01-02 10:00:00|2026-01-03 10:00:00", first);
            Assert.Equal("2026-01-03 10:00:00|2026-01-02 10:00:00|2026-01-01 10:00:00", second);
            main.Close();
        }
    }
}
