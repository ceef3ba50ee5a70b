using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Calterex.UpdaterDLL.Tests
{
    /// <summary>
    /// The host program the tests start. "wait" only stays running (another copy of the host);
    /// otherwise it checks for an update, keeps or cancels the close ("keep" or "cancel"), answers
    /// each dialog that comes up with the next button text given, and prints what it saw.
    /// </summary>
    static class HostProgram
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args[0] == "wait")
                Thread.Sleep(Timeout.Infinite);
            Registry.CurrentUser.DeleteSubKeyTree(Update.registrylocation, false);
            Update update = new Update();
            update.ApplicationClose += closeInfo =>
            {
                Console.WriteLine("ApplicationClose");
                closeInfo.CancelClose = args[0] == "cancel";
            };
            Queue<string> answers = new Queue<string>(args.Skip(1));
            Form answered = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(openForm => openForm.Visible);
                if (form == null || form == answered || answers.Count == 0)
                    return;
                answered = form;
                FieldInfo messageText = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                IEnumerable<string> texts = form.Controls.OfType<Label>().Select(label => label.Text)
                    .Concat(form.Controls.OfType<ListBox>().SelectMany(list => list.Items.Cast<object>().Select(item => "item " + item)));
                Console.WriteLine("dialog " + form.GetType().Name + ": " + (messageText == null ? "" : messageText.GetValue(form)) + string.Join(" | ", texts));
                string answer = answers.Dequeue();
                Button button = form.Controls.OfType<Button>().First(control => control.Text.Replace("&", "") == answer);
                form.BeginInvoke((Action)button.PerformClick);
            };
            timer.Start();
            update.UpdateCheck(new CultureInfo("en-US"), false, false);
            Console.WriteLine("defaultRemindMeID=" + Update.ReadRegistry("defaultRemindMeID", "none"));
        }
    }
}
