using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The program keeps its state in static fields and in the current folder, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SMS_Smart.Tests
{
    /// <summary>
    /// Runs a test in a new empty current folder, as the program runs in its working folder, and
    /// puts back the folder and the Glb fields that the program's start and the phone read set.
    /// </summary>
    public class InTempFolder : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "smssmart-" + Guid.NewGuid().ToString("N"));
        private readonly string previous = Environment.CurrentDirectory;

        public InTempFolder()
        {
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            Glb.PathFolderFile = Path.Combine(Folder, "Message.xml");
        }

        public virtual void Dispose()
        {
            Environment.CurrentDirectory = previous;
            Glb.FolderName = "Sent";
            Glb.CountryCode = "Unknown";
            Glb.currentPort = "COM3";
            Glb.currentBaud = "115200";
            Glb.currentParitycheck = "N";
            Glb.currentDatabit = "8";
            Glb.currentStopbit = "1";
            Glb.DialingNumber = "*99***1#";
            Glb.ReceivingTimeout = 1200;
            Glb.DelayTime = 180;
            Glb.Sorter = new int[3] { 1, 1, -1 };
            Directory.Delete(Folder, true);
        }

        public static string RepoFile(string relative)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return Path.Combine(dir, relative);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Runs act on the first open form of type T once it shows, from inside the modal loop
        /// that shows it, then calls start, which opens the form and waits for it.
        /// </summary>
        public static void WhenShown<T>(Action<T> act, Action start) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f is T && f.Visible)
                    {
                        timer.Stop();
                        act((T)f);
                        return;
                    }
                }
            };
            timer.Start();
            start();
            timer.Stop();
        }
    }

    /// <summary>
    /// Keeps the trial's registry values, which RegisterWhenFirstRun writes, and puts them back.
    /// </summary>
    public class TrialRegistry : InTempFolder
    {
        private const string Key = @"SOFTWARE\Microsoft\Dbpathm";
        private readonly bool existed;
        private readonly object[] saved = new object[6];
        private static readonly string[] Names = { "R", "General", "Specific", "Detail", "LT", "LK" };

        public TrialRegistry()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(Key, false);
            existed = key != null;
            for (int i = 0; existed && i < Names.Length; i++)
                saved[i] = key.GetValue(Names[i]);
            Registry.LocalMachine.DeleteSubKeyTree(Key, false);
        }

        /// <summary>Moves the trial's first day back by the given number of days.</summary>
        public static void StartedDaysAgo(int days)
        {
            DateTime start = DateTime.Now.AddDays(-days);
            RegistryKey key = Registry.LocalMachine.OpenSubKey(Key, true);
            key.SetValue("General", start.Year - 2000);
            key.SetValue("Specific", start.Month);
            key.SetValue("Detail", start.Day);
            key.Close();
        }

        /// <summary>Shows the main window, going on with the trial at the reminder.</summary>
        public static void ContinueTrial(frmMain main)
        {
            WhenShown<frmReminder>(r => r.btnLater.PerformClick(), () => { main.Show(); Application.DoEvents(); });
        }

        public override void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Key, false);
            if (existed)
            {
                RegistryKey key = Registry.LocalMachine.CreateSubKey(Key);
                for (int i = 0; i < Names.Length; i++)
                    if (saved[i] != null)
                        key.SetValue(Names[i], saved[i]);
                key.Close();
            }
            base.Dispose();
        }
    }
}
