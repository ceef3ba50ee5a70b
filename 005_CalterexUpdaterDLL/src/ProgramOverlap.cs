using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Calterex.UpdaterDLL
{
	/// <summary>
	/// Does search for the programs that need to be closed in order
	/// to launch the updating operation. If any thing is not sutable 
	/// it will stop the method launcher. Otherwise it will let the
	/// updating operation
	/// </summary>
	public partial class ProgramOverlap : Form
	{
		//The program has to be closed in order to update the application
		public ProgramOverlap(CultureInfo _cultureInfo)
		{
			// SetLanguage reads this during Load, so it must not be null.
			cultureInfo = _cultureInfo;
			InitializeComponent();

		}
		/// <summary>
		/// Shows the list of the program which have to be closed to be able to do an update
		/// </summary>
		private void ProgramOverlap_Load(object sender, EventArgs e)
		{
			SetLanguage();
			// Clearing first keeps a Retry from listing the same copies twice.
			lstBoxOverlapingPrograms.Items.Clear();
			Process[] frmmProcesses = Process.GetProcesses();
			Process currentProcess = Process.GetCurrentProcess();//to prevent current process
			for (int i = 0; i < frmmProcesses.Length; ++i)
			{
				try
				{
					// A process counts as another copy when its executable path is the same as
					// this one's and its Id is different. Reading MainModule of another process
					// can throw, for example on access denied, and the catch below then skips that
					// process.
					if ((currentProcess.Id != frmmProcesses[i].Id) &&
						(frmmProcesses[i].MainModule != null) &&
						(frmmProcesses[i].MainModule.FileName != null) &&
						(ProgramFile(currentProcess) == ProgramFile(frmmProcesses[i])))
					{
						// Entries show the window title, or the process name if there is no title.
						// A copy that has neither still counts as a conflict but is not listed.
						if (frmmProcesses[i].MainWindowTitle != null && frmmProcesses[i].MainWindowTitle != "")
						{
							lstBoxOverlapingPrograms.Items.Add(frmmProcesses[i].MainWindowTitle.ToString());
						}
						else if (frmmProcesses[i].ProcessName != null && frmmProcesses[i].ProcessName != "")
						{
							lstBoxOverlapingPrograms.Items.Add(frmmProcesses[i].ProcessName.ToString());
						}
					}
				}
				/*To prevent error message by getting acces denaid error*/
				catch { }
			}
		}
		[DllImport("libc")]
		static extern int readlink(string path, byte[] buffer, int size);

		/// <summary>
		/// The program file a process runs. Under Mono the main module of every managed program is
		/// the runtime itself, so there the program is the first argument of the process's command
		/// line that is not a runtime option, taken from the process's own working directory.
		/// </summary>
		static string ProgramFile(Process process)
		{
			string fileName = process.MainModule.FileName;
			string processFolder = "/proc/" + process.Id + "/";
			if (!Path.GetFileName(fileName).StartsWith("mono") || !File.Exists(processFolder + "cmdline"))
				return fileName;
			byte[] buffer = new byte[4096];
			int length = readlink(processFolder + "cwd", buffer, buffer.Length);
			string workingDirectory = Encoding.UTF8.GetString(buffer, 0, Math.Max(length, 0));
			string[] arguments = File.ReadAllText(processFolder + "cmdline").Split('\0');
			for (int i = 1; i < arguments.Length; ++i)
			{
				if (arguments[i] != "" && !arguments[i].StartsWith("-"))
					return Path.GetFullPath(Path.Combine(workingDirectory, arguments[i]));
			}
			return fileName;
		}
		/// <summary>
		/// Controls for over lapping program and give the cancelation signal to the method launcher
		/// </summary>
		/// <returns>True if there are over lapping process</returns>
		public static bool CheckForConflicts()
		{
			Process[] frmmProcesses = Process.GetProcesses();
			Process currentProcess = Process.GetCurrentProcess();
			for (int i = 0; i < frmmProcesses.Length; ++i)
			{
				try
				{
					if (frmmProcesses[i].MainModule != null &&
						frmmProcesses[i].MainModule.FileName != null &&
						frmmProcesses[i].MainModule.FileName != "" &&
						ProgramFile(currentProcess) == ProgramFile(frmmProcesses[i]) &&
						currentProcess.Id != frmmProcesses[i].Id)
					{
						// Stops at the first match. The test is the same as in Load and in the
						// kill loop, so the check, the list and the kill step all cover the same
						// processes.
						return true;
					}
				}
				catch { }
			}
			return false;
		}
		/// <summary>
		/// Controls for the overlap process after a wait if there are over lap than user chooses the procceed. 
		/// </summary>
		private void btnRetry_Click(object sender, EventArgs e)
		{
			if (ProgramOverlap.CheckForConflicts())
			{
				// Retry refreshes the list and leaves the dialog open. OK is returned only when no
				// other copy is found.
				ProgramOverlap_Load(null, null);
			}
			else
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}
		/// <summary>
		/// Kills the processes in the ListBox
		/// </summary>
		private void btnKillAndContinue_Click(object sender, EventArgs e)
		{
			// The text is set by SetLanguage during Load. Answering No leaves the dialog open.
			if (MessageBox.Show(Language.msgDatalostMessage, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				Process[] frmmProcesses = Process.GetProcesses();
				Process currentProcess = Process.GetCurrentProcess();
				for (int i = 0; i < frmmProcesses.Length; ++i)
				{
					//To protect the updater by kill itself
					try
					{
						if (frmmProcesses[i].MainModule != null &&
							frmmProcesses[i].MainModule.FileName != null &&
							frmmProcesses[i].MainModule.FileName != "" &&
							ProgramFile(currentProcess) == ProgramFile(frmmProcesses[i]) &&
							currentProcess.Id != frmmProcesses[i].Id)
						{
							frmmProcesses[i].Kill();
							frmmProcesses[i].WaitForExit();
						}
					}
					/*To prevent error message by getting acces denaid error*/
					catch { }
				}
				// The result is OK whether or not each Kill succeeded.
				DialogResult = DialogResult.OK;
				Close();
			}
		}
		/// <summary>
		/// Cancellation event sends the cancel to method launcher and closes this form
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Language tags 
		/// </summary>
		static class Language
		{
			/// <summary>
			/// These fields are static, so every instance shares them, and each Load overwrites
			/// them.
			/// </summary>
			public static string frmText = null;
			public static string lblMessage = null;
			public static string btnRetry = null;
			public static string btnKillAndContinue = null;
			public static string btnCancel = null;
			public static string msgDatalostMessage = null;
		}

		/// <summary>
		/// Settings the locale adjustments according to locale parameter
		/// </summary>
		private void SetLanguage()
		{
			// Only the exact tags "tr-TR" and "nl-NL" match. Any other tag, such as "nl-BE", gets
			// English.
			if (cultureInfo.IetfLanguageTag == "tr-TR")
			{
				Language.frmText = "Program Çakışması";
				Language.lblMessage = "Güncelleme operasyonuna devam edebilmeniz için aşağıdaki programları kapatmalısınız";
				Language.btnKillAndContinue = "Programları kapat ve devam et";
				Language.btnRetry = "Tekrar dene";
				Language.btnCancel = "İptal";
				Language.msgDatalostMessage = "Programlara ait kaydedilmemiş verileriniz kaybolabilir. Devam etmek istiyor musunuz?";
			}
			else if (cultureInfo.IetfLanguageTag == "nl-NL")
			{
				Language.frmText = "Sluit programmas";
				Language.lblMessage = "Om de update te installeren dient u de volgende programmas te sluiten";
				Language.btnKillAndContinue = "Sluit alle programmas en ga door";
				Language.btnRetry = "Opnieuw en ga door";
				Language.btnCancel = "Annuleren";
				Language.msgDatalostMessage = "Indien u doorgaat kunt u informatie verliezen die u niet heeft opgeslagen. Weet u zeker dat u door wilt gaan?";
			}
			else
			{
				Language.frmText = "Running Programs Conflict";
				Language.lblMessage = "To perform the update the following applications should be closed";
				Language.btnKillAndContinue = "Close above programs and continue";
				Language.btnRetry = "Retry and continue";
				Language.btnCancel = "Cancel";
				Language.msgDatalostMessage = "You may lost the unsaved data in these programs. Do you want to continue?";
			}

			//Seting all gui elements
			this.Text = Language.frmText;
			lblMessage.Text = Language.lblMessage;
			btnKillAndContinue.Text = Language.btnKillAndContinue;
			btnRetry.Text = Language.btnRetry;
			btnCancel.Text = Language.btnCancel;
		}
	}
}
