using System;
using System.Globalization;
using System.Windows.Forms;
using Calterex.UpdaterDLL;

namespace UpdaterHost
{
    /// <summary>
    /// A host program of Calterex.UpdaterDLL. It checks for an update when its window is shown
    /// (in the background with /silent) and on its button, and before the updater takes over it
    /// asks whether it may close. Update.xml beside the program names its version and where its
    /// updates are.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm(args.Length > 0 && args[0] == "/silent"));
        }
    }

    class MainForm : Form
    {
        readonly Update update = new Update();

        public MainForm(bool silentMode)
        {
            Text = Application.ProductName + " " + Application.ProductVersion;
            Button checkButton = new Button { Text = "Check for updates", Dock = DockStyle.Fill };
            checkButton.Click += (sender, e) => update.UpdateCheck(CultureInfo.CurrentUICulture, false, false);
            Controls.Add(checkButton);
            update.ApplicationClose += Update_ApplicationClose;
            Shown += (sender, e) => update.UpdateCheck(CultureInfo.CurrentUICulture, silentMode, false);
        }

        void Update_ApplicationClose(Update.ApplicationCloseInfo closeInfo)
        {
            closeInfo.CancelClose = MessageBox.Show("Close " + Application.ProductName + " to install the update?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No;
        }
    }
}
