/*
 * Sends MMessage objects with MMSender to a local message centre run as a child process, once
 * directly and then with that same centre acting as proxy. It then reads the files the centre
 * keeps to check the recipient, subject and text of each message. It also checks that sending to a
 * closed port throws, and that a message saved with SoapFormatter loads back and is found by the
 * start of its subject.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;
using Xunit;

namespace SMS_Smart.Tests
{
    public class MmsTests : InTempFolder
    {
        /// <summary>
        /// Binding port 0 lets the system pick an unused port, which is then freed for the caller.
        /// Another process may take it in the meantime.
        /// </summary>
        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static Process StartCentre(int port)
        {
            // The centre takes a port and a folder for received messages. ReadLine blocks until
            // the centre prints its first line, so no send happens before it has written that
            // line.
            Process centre = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mmsc.exe") + " " + port + " received")
                { UseShellExecute = false, RedirectStandardOutput = true });
            centre.StandardOutput.ReadLine();
            return centre;
        }

        [Fact]
        public void EachMessageReachesTheCentreDirectlyOrThroughTheProxy()
        {
            int port = FreePort();
            Process centre = StartCentre(port);
            try
            {
                MMSender sender = new MMSender();
                MMessage first = new MMessage("13912345678", "Hello", "First text");
                sender.SetMMSC("http://127.0.0.1:" + port + "/");
                // With an empty proxy the request goes straight to the MMSC URL.
                sender.SetProxy("");
                // The centre's answer must contain the message's transaction id.
                Assert.Contains(first.TransactionId, sender.Send(first));

                MMessage second = new MMessage("13800000000", "Second", "Another text");
                // The MMSC host here cannot be resolved, so an answer from the centre shows the
                // request really went through the proxy.
                sender.SetMMSC("http://mmsc.invalid/");
                sender.SetProxy("127.0.0.1:" + port);
                Assert.Contains(second.TransactionId, sender.Send(second));
                // Sending again finds a connection only when the answers before it were closed.
                for (int i = 0; i < 2; i++)
                    Assert.Contains(first.TransactionId, sender.Send(first));

                foreach (MMessage mm in new[] { first, second })
                {
                    // The centre saves each message as a file named after its transaction id,
                    // inside the temporary current folder.
                    string kept = Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine("received", mm.TransactionId + ".mms")));
                    Assert.Contains(mm.To + "/TYPE=PLMN", kept);
                    Assert.Contains(mm.Subject, kept);
                    // The text must be the last part of the stored body.
                    Assert.EndsWith(mm.Text, kept);
                }
            }
            finally
            {
                centre.Kill();
            }
        }

        [Fact]
        public void SendingWithTheCentreStoppedThrows()
        {
            MMSender sender = new MMSender();
            sender.SetMMSC("http://127.0.0.1:" + FreePort() + "/");
            sender.SetProxy("");
            // Nothing listens on the freed port. Assert.Throws needs the exact type, so the
            // failure has to surface as a plain Exception.
            Assert.Throws<Exception>(() => sender.Send(new MMessage("13912345678", "Hello", "Text")));
        }

        [Fact]
        public void SavedMessageLoadsBackAndIsFoundByTheStartOfItsSubject()
        {
            // Written with SoapFormatter, which LoadFromFile has to read back.
            using (FileStream s = File.Create("saved.mms"))
                new SoapFormatter().Serialize(s, new MMessage("13912345678", "Holiday photos", "See you"));
            MMessage loaded = Misc.LoadFromFile("saved.mms");
            Assert.Equal("See you", loaded.Text);
            ArrayList all = new ArrayList { new MMessage("1", "Meeting", ""), loaded };
            // Only the start of the subject is matched: "Holi" finds the message, while "photos",
            // which comes later in the subject, does not.
            Assert.Same(loaded, Misc.FindMMSInArrayByContent("Holi", all));
            Assert.Null(Misc.FindMMSInArrayByContent("photos", all));
            // A missing file gives null rather than an exception.
            Assert.Null(Misc.LoadFromFile("missing.mms"));
        }
    }
}
