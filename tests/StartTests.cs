/*
 * Builds frmMain in a fresh folder with the trial registry cleared. The tests check what a first
 * start creates, that config settings are read back into Glb fields, and how the trial reminder
 * behaves while the trial runs and after it ends. Registration writes the trial state as registry
 * values, and StartedDaysAgo moves the stored first day back to age the trial. The last test
 * checks that a wrong key and an unpaid licence are both refused.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SMS_Smart.Tests
{
    public class StartTests : TrialRegistry
    {
        [Fact]
        public void StartOpensTheMainWindowWithItsListsOnANewMachine()
        {
            // Stored before the window is built, and the contacts list shows it straight after
            // construction.
            new Contact("Ann", "Lee", "13912345678", "", "").StoreContact2File(Glb.NAME_ADDRESSBOOKFILE);
            frmMain main = new frmMain();

            // Building the window alone creates the message folder file and the Drafts directory
            // under Folder.
            Assert.True(File.Exists("Message.xml"));
            Assert.True(Directory.Exists(Path.Combine("Folder", "Drafts")));
            Assert.Equal(new[] { "Phone", "Contacts", "Exit" }, Array.ConvertAll(new MenuItem[] { main.Menu.MenuItems[0], main.Menu.MenuItems[1], main.Menu.MenuItems[2] }, m => m.Text));
            // The first item of the Contacts menu is owner-drawn.
            Assert.True(main.Menu.MenuItems[1].MenuItems[0].OwnerDraw);
            Assert.Equal("Ann Lee", Find<ListView>(main, "lvContacts").Items[0].SubItems[1].Text);
            Assert.Equal(3, Find<ListView>(main, "lvMessages").Columns.Count);
            main.Dispose();
        }

        [Fact]
        public void SettingsWrittenToConfigAreReadBackAtStart()
        {
            // Arguments follow the config order: modem, port, baud rate, parity, data bits, stop
            // bits, receive timeout, delay, APN, proxy, MMSC, dial number, user name and password.
            Assert.True(new Misc().WriteConfig2File(Glb.NAME_CONFIGFILE, Glb.NAME_APP, "USB Modem", "/dev/ttyUSB1", "9600", "E", "7", "2",
                "2500", "60", "cmwap", "proxy.invalid:80", "http://mmsc.invalid/", "*99#", "user", "secret"));
            // Building the window is enough for it to load the config into Glb fields.
            new frmMain().Dispose();
            Assert.Equal(new[] { "USB Modem", "/dev/ttyUSB1", "9600", "E", "7", "2", "cmwap", "proxy.invalid:80", "http://mmsc.invalid/", "*99#", "user", "secret" },
                new[] { Glb.currentModem, Glb.currentPort, Glb.currentBaud, Glb.currentParitycheck, Glb.currentDatabit, Glb.currentStopbit,
                    Glb.currentApn, Glb.currentProxy, Glb.currentMmsc, Glb.DialingNumber, Glb.currentUsername, Glb.currentPassword });
            Assert.Equal(2500, Glb.ReceivingTimeout);
            Assert.Equal(60, Glb.DelayTime);
        }

        [Fact]
        public void NewTrialWaitsBehindTheReminderUntilContinued()
        {
            frmMain main = new frmMain();
            // The title marks the copy as unregistered.
            Assert.Equal("MMS Courier - Unregistered", main.Text);
            string info = null;
            // The modal reminder appears when the window is shown, and its Later button goes on
            // with the trial.
            WhenShown<frmReminder>(r => { info = r.lblInfo.Text; r.btnLater.PerformClick(); }, () => { main.Show(); Application.DoEvents(); });
            // A cleared registry starts the full trial, which is 15 days here.
            Assert.Equal("There are 15 days remaining.", info);
            // Going on leaves the window fully opaque, with the advert panel shown.
            Assert.Equal(1.0, main.Opacity);
            Assert.True(Find<Panel>(main, "pnlAd").Visible);
            main.Close();
        }

        [Fact]
        public void EndedTrialCannotBeContinued()
        {
            new Registration().RegisterWhenFirstRun();
            // Moving the first day back by TRIAL_DAYS + 5 days puts the trial past its end.
            StartedDaysAgo(Glb.TRIAL_DAYS + 5);
            frmMain main = new frmMain();
            bool canContinue = true;
            string info = null;
            // Later is disabled, so the reminder is closed instead.
            WhenShown<frmReminder>(r => { canContinue = r.btnLater.Enabled; info = r.lblInfo.Text; r.Close(); }, () => { main.Show(); Application.DoEvents(); });
            Assert.False(canContinue);
            Assert.Contains("ended", info);
            // After an ended trial the window stays fully transparent.
            Assert.Equal(0.0, main.Opacity);
            main.Close();
        }

        [Fact]
        public void TrialDaysCountDownAndTheEndStays()
        {
            Registration reg = new Registration();
            reg.RegisterWhenFirstRun();
            Assert.Equal(Glb.TRIAL_DAYS, reg.ComputeRemainingDays());
            StartedDaysAgo(10);
            // Remaining days drop by the days since the first day, so moving it back 10 days
            // leaves TRIAL_DAYS - 10.
            Assert.Equal(Glb.TRIAL_DAYS - 10, reg.ComputeRemainingDays());
            Assert.True(reg.IsWithinTrial());
            StartedDaysAgo(Glb.TRIAL_DAYS + 1);
            // Going one day past the trial length ends the trial.
            Assert.False(reg.IsWithinTrial());
            // Once ended, moving the first day forward again does not reopen the trial.
            StartedDaysAgo(0);
            Assert.False(reg.IsWithinTrial());
            // One day is written in the singular.
            Assert.Equal("1 day", new Misc().FormatDays(1));
        }

        [Fact]
        public void RegistrationRefusesAWrongKeyAndAnUnpaidLicence()
        {
            Registration reg = new Registration();
            // A key that was never issued fails the check for this user.
            Assert.False(reg.IsValidKey("buyer@example.com", "ABCDE-FGHIJ-KLMNO"));
            // The payment query asks the server, which refuses.
            Assert.False(Misc.Query4Payment("buyer@example.com"));
            // Even with the registry saying registered, the licence check asks the server, which refuses.
            reg.RegisterRegistration(Glb.VERSION, Glb.PathApp, "ABCDE-FGHIJ-KLMNO", "buyer@example.com");
            Assert.False(reg.IsRegistered());
            // LT under the trial key holds the user passed as the last argument to
            // RegisterRegistration.
            Assert.Equal("buyer@example.com", reg.GetRegIE("LT"));
        }
    }
}
