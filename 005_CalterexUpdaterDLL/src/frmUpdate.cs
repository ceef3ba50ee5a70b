/*
 * Shows a localized prompt offering a new program version, stores the user's reminder choice and
 * the answer time in the registry, and on acceptance starts SellenoUpdater.exe and exits the host.
 * The constructor keeps the owning Update object, the culture and the silent flag. Load then fills
 * the texts and combo items through SetLanguage and restores the stored reminder choice. Two
 * switch tables translate between combo indexes and Update.UpdateInterval values, and they must
 * keep the same order as the item lists. Both buttons write defaultRemindMeID and LastUpdateDate
 * before they act.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using System.IO;

namespace Calterex.UpdaterDLL
{
    public partial class frmUpdate : Form
    {
        /// <summary>
        /// Holds the strings of the current culture in static fields, so every frmUpdate instance
        /// shares them and each form load overwrites them; the Yes handler reads its error messages
        /// from here.
        /// </summary>
        static class Language
        {
            public static string frmText;
            public static string lblMessage;
            public static string btnYes;
            public static string btnNo;
            public static string lblAsk;

            public static string msgUAC;
            public static string msgErrorNotFoundSellenoUpdaterexe;

            /// <summary>
            /// Item texts in combo index order, from the next-run entry at 0 to the one-month entry
            /// at 5, which is the order GetComboBoxInterval expects.
            /// </summary>
            public static List<string> cbAskTime;
            public static System.Globalization.CultureInfo cultureInfo;
        }
        CultureInfo cultureInfo;
        /// <summary>
        /// When true, the reminder label and combo are shown; otherwise they stay hidden, but both
        /// buttons still write the combo's selection.
        /// </summary>
        bool SilentMode;
        /// <summary>
        /// Owner whose RaiseApplicationCloseEvent lets the host veto closing before the updater is
        /// started.
        /// </summary>
        Update myParent;

        public frmUpdate(Update parentClass, CultureInfo _cultureInfo, bool _silentMode)
        {
           
            myParent = parentClass;
            // Must run before the visibility lines below, because it creates the controls they
            // set.
            InitializeComponent();
            this.cultureInfo = _cultureInfo;
            this.SilentMode = _silentMode;
            cbAskTime.Visible = _silentMode;
            lblAsk.Visible = _silentMode;
        }
        private void Form2_Load(object sender, EventArgs e)
        {
            // SetLanguage clears and refills the combo items, so it runs before any index is
            // selected.
            SetLanguage();
            cbAskTime.SelectedIndex = 0;
            // The stored integer is cast straight to the enum and defaults to NextRun's value when
            // nothing is stored, so it must be a value the buttons below wrote.
            Update.UpdateInterval defaultInterval = (Update.UpdateInterval)Convert.ToInt32( Calterex.UpdaterDLL.Update.ReadRegistry("defaultRemindMeID",Convert.ToInt32( Calterex.UpdaterDLL.Update.UpdateInterval.NextRun)));
            // A stored value with no matching case gives -1, which leaves nothing selected; a
            // later click then stores Unknow.
            cbAskTime.SelectedIndex = GetComboBoxIndex(defaultInterval);
        }
        private void SetLanguage()
        {


            // Compares the full tag exactly: tr-TR and nl-NL get their own texts, and any other
            // tag, such as nl-BE, falls through to English.
            if (cultureInfo.IetfLanguageTag == "tr-TR")
            {
                Language.frmText = "Yeni versiyon";
                Language.lblMessage = "Yeni versiyonu mevcuttur, indirmek ve yüklemek istiyor musunuz?";
                Language.btnYes = "Evet";
                Language.btnNo = "Hayır";
                Language.lblAsk = "Hatırlatma";

                Language.msgUAC = "Güncelleme isteği için doğu kullanıcı hakları olmalıdır.";
                Language.msgErrorNotFoundSellenoUpdaterexe = "SellenoUpdater.exe dosyası bulunamadı.";


                Language.cbAskTime = new List<string>();
                Language.cbAskTime.Add("Sonraki zaman");
                Language.cbAskTime.Add("1 gün");
                Language.cbAskTime.Add("1 hafta");
                Language.cbAskTime.Add("2 hafta");
                Language.cbAskTime.Add("3 hafta");
                Language.cbAskTime.Add("1 ay");
            }
            else         if (cultureInfo.IetfLanguageTag == "nl-NL")
            {
                Language.frmText = "Nieuwe versie";
                Language.lblMessage = "Een nieuwe versie is beschikbaar! Wilt u deze nu downloaden en installeren?";
                Language.btnYes = "Ja";
                Language.btnNo = "Nee";
                Language.lblAsk = "Herinner mij:";

                Language.msgUAC = "De juiste gebruikersrechten konden niet worden verkregen voor het uitvoeren van de update. Wilt u opnieuw proberen?";
                Language.msgErrorNotFoundSellenoUpdaterexe = "Het bestand SellenoUpdater.exe is niet gevonden";

                Language.cbAskTime = new List<string>();
                Language.cbAskTime.Add("Volgende keer");
                Language.cbAskTime.Add("1 dag");
                Language.cbAskTime.Add("1 week");
                Language.cbAskTime.Add("2 weken");
                Language.cbAskTime.Add("3 weken");
                Language.cbAskTime.Add("1 maand");
            }
            else
            {
                Language.frmText = "New version";
                Language.lblMessage = "A new version is available would you like to download and install it?";
                Language.btnYes = "Yes";
                Language.btnNo = "No";
                Language.lblAsk = "Remind me:";

                Language.msgUAC = "The correct user rights for updating could not be required. Would you like to try again?";
                Language.msgErrorNotFoundSellenoUpdaterexe = "Could not find the file SellenoUpdater.exe";


                Language.cbAskTime = new List<string>();
                Language.cbAskTime.Add("Next time");
                Language.cbAskTime.Add("1 day");
                Language.cbAskTime.Add("1 week");
                Language.cbAskTime.Add("2 weeks");
                Language.cbAskTime.Add("3 weeks");
                Language.cbAskTime.Add("1 month");
            }

            this.Text = Language.frmText;
            lblMessage.Text = Language.lblMessage;
            lblAsk.Text = Language.lblAsk;
            btnYes.Text = Language.btnYes;
            btnNo.Text = Language.btnNo;


            // Clears first so the designer's English items are replaced rather than extended,
            // which keeps the six entries that the index switches rely on.
            cbAskTime.Items.Clear();
            for (int i = 0; i < Language.cbAskTime.Count; i++)
            {
                cbAskTime.Items.Add(Language.cbAskTime[i]);
            }

        }

        /// <summary>
        /// Maps an interval to a length in days, counting one month as 30; any value without a case
        /// yields -1.
        /// </summary>
        double GetDays(Update.UpdateInterval Interval)
        {
            switch (Interval)
            {
                case Calterex.UpdaterDLL.Update.UpdateInterval.NextRun:
                    return 0;
                case Calterex.UpdaterDLL.Update.UpdateInterval.day1:
                    return 1;
                case Calterex.UpdaterDLL.Update.UpdateInterval.week1:
                    return 7;
                case Calterex.UpdaterDLL.Update.UpdateInterval.week2:
                    return 14;
                case Calterex.UpdaterDLL.Update.UpdateInterval.week3:
                    return 21;
                case Calterex.UpdaterDLL.Update.UpdateInterval.month1:
                    return 30;
                default:
                    return -1;
            }
        }
        /// <summary>
        /// Inverse of GetComboBoxInterval; for example, week2 gives 3, the position of the two-week
        /// item.
        /// </summary>
        int GetComboBoxIndex(Update.UpdateInterval Interval)
        {
            switch (Interval)
            {
                case Calterex.UpdaterDLL.Update.UpdateInterval.NextRun:
                    return 0;
                case Calterex.UpdaterDLL.Update.UpdateInterval.day1:
                    return 1;
                case Calterex.UpdaterDLL.Update.UpdateInterval.week1:
                    return 2;
                case Calterex.UpdaterDLL.Update.UpdateInterval.week2:
                    return 3;
                case Calterex.UpdaterDLL.Update.UpdateInterval.week3:
                    return 4;
                case Calterex.UpdaterDLL.Update.UpdateInterval.month1:
                    return 5;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// An index of -1 (no selection) or any index above 5 yields Unknow.
        /// </summary>
        Update.UpdateInterval GetComboBoxInterval(int Index)
        {
            switch (Index)
            {
                case 0:
                    return Calterex.UpdaterDLL.Update.UpdateInterval.NextRun;
                case 1:
                    return Calterex.UpdaterDLL.Update.UpdateInterval.day1;
                case 2:
                    return Calterex.UpdaterDLL.Update.UpdateInterval.week1;
                case 3:
                    return Calterex.UpdaterDLL.Update.UpdateInterval.week2;
                case 4:
                    return Calterex.UpdaterDLL.Update.UpdateInterval.week3;
                case 5:
                    return Calterex.UpdaterDLL.Update.UpdateInterval.month1;
                default:
                    return Calterex.UpdaterDLL.Update.UpdateInterval.Unknow;
            }
        }


        private void btnYes_Click(object sender, EventArgs e)
        {


            // The choice and the current date are stored first, so they persist even if starting
            // the updater fails or is cancelled.
            Calterex.UpdaterDLL.Update.WriteRegistry("defaultRemindMeID", Convert.ToInt32(GetComboBoxInterval(cbAskTime.SelectedIndex)));
            Calterex.UpdaterDLL.Update.WriteRegistry("LastUpdateDate", Calterex.UpdaterDLL.Update.ConvertDate(DateTime.Now));


            if (SilentMode)
            {
                Calterex.UpdaterDLL.Update.WriteRegistry("defaultRemindMeID", Convert.ToInt32(GetComboBoxInterval(cbAskTime.SelectedIndex)));
            }

            // Loops only for retries: each Retry answer continues from the top, and every other
            // path reaches the break below.
            while (true)
            {

                try
                {
                    // The updater ships beside the host program, as Update.xml does, so the path is
                    // resolved against the program's folder and not the current working directory.
                    string updaterPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "SellenoUpdater.exe");
                    // A missing updater offers Retry, which checks the path again, or Cancel,
                    // which closes this form.
                    if (!File.Exists(updaterPath))
                    {
                        if (MessageBox.Show(Language.msgErrorNotFoundSellenoUpdaterexe, "", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry)
                        {
                            continue;

                        }
                        else
                        {
                            Close();

                        }
                    }
                    else
                    {
                        // CancelClose starts as false, and the host's handlers may set it to true
                        // during the event to keep the program running.
                        Calterex.UpdaterDLL.Update.ApplicationCloseInfo ApplicationCloseSpecial = new Calterex.UpdaterDLL.Update.ApplicationCloseInfo();
                        ApplicationCloseSpecial.CancelClose = false;
                        myParent.RaiseApplicationCloseEvent(ApplicationCloseSpecial);

                        DialogResult result = System.Windows.Forms.DialogResult.None;

                        // The conflict dialog appears only when ProgramOverlap reports a conflict;
                        // otherwise result stays None and does not block the update.
                        if (ProgramOverlap.CheckForConflicts())
                        {
                            ProgramOverlap frm = new ProgramOverlap(cultureInfo);
                            result = frm.ShowDialog();
                        }

                        // Goes on unless the host vetoed closing or the conflict dialog was
                        // cancelled; either refusal only closes this form.
                        if (!(ApplicationCloseSpecial.CancelClose) && !(result == System.Windows.Forms.DialogResult.Cancel))
                        {
                            // Starts the updater, then Application.Exit closes all forms and
                            // message loops and ExitThread ends the current thread's loop, so the
                            // host shuts down while the updater runs.
                            Process.Start(updaterPath);
                            //So do a Windows Forms application close call:
                            Application.Exit();
                            //And a WindowsFormsApp class call:
                            Application.ExitThread();
                        }
                        else
                        {
                            Close();

                        }
                    }

                }
                catch
                {
                    // Any exception thrown in the attempt, for example by Process.Start, shows the
                    // rights message with Retry or Cancel.
                    if (MessageBox.Show(Language.msgUAC, "", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry)
                    {
                        continue;
                    }
                    else
                    {
                        Close();

                    }

                }
                // Reached after every outcome except Retry, including the Close calls, so the loop
                // repeats only when the user asks for it.
                break;
            }


        }

        private void btnNo_Click(object sender, EventArgs e)
        {


            // Stores the reminder choice and the current date in the same way as Yes, then closes
            // without updating.
            Calterex.UpdaterDLL.Update.WriteRegistry("defaultRemindMeID", Convert.ToInt32(GetComboBoxInterval(cbAskTime.SelectedIndex)));
            Calterex.UpdaterDLL.Update.WriteRegistry("LastUpdateDate", Calterex.UpdaterDLL.Update.ConvertDate(DateTime.Now));

            Close();
        }
        /// <summary>
        /// Writes the current time as LastUpdateDate only when SilentMode is set.
        /// </summary>
        private void WriteRegistryLastUpdateDate(DateTime _dateTime, int defaultRemindMeID)
        {
            if (SilentMode)
                Calterex.UpdaterDLL.Update.WriteRegistry("LastUpdateDate", Calterex.UpdaterDLL.Update.ConvertDate(DateTime.Now));
        }
    }
}
