/*
 * Reads the setup values at startup and chooses whether more than one copy of the server may run.
 * When UseMulti is "Y" the main window opens with no check. For any other non-empty value, a named
 * mutex limits the server to one running instance: this process opens the window only if it wins
 * the mutex, and otherwise shows a notice and shuts down. When UseMulti is missing or empty,
 * startup opens no window.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.ServiceModel;
using System.Windows;

namespace TelServer
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Kept in a field so the named mutex stays referenced for as long as the application runs.
        /// </summary>
        private System.Threading.Mutex mutex;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            SetupXml setupXML = new SetupXml();
            Hashtable setupInfo = setupXML.ReadXml();

            if (setupInfo["UseMulti"] != null && setupInfo["UseMulti"].ToString().Length > 0)
            {
                if (setupInfo["UseMulti"].ToString().Trim().Equals("Y"))
                {
                    MainWindow mainWindow = new MainWindow();
                    this.MainWindow = mainWindow;
                    mainWindow.Show();
                }
                else
                {
                    string appName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
                    try
                    {
                        // initiallyOwned is false, so ownership is taken only by WaitOne below.
                        // The name is the process name, so any process with the same executable
                        // name shares this mutex.
                        mutex = new System.Threading.Mutex(false, appName);
                    }
                    catch (Exception exception2)
                    {
                        string message = string.Format("{0}\n\n{1}\n\n프로그램 종료", exception2.Message, exception2.StackTrace);
                        MessageBox.Show(message, "예외 발생", MessageBoxButton.OK, MessageBoxImage.Hand);
                        this.Shutdown();
                        return;
                    }

                    try
                    {
                        // A timeout of 0 tests the mutex without blocking. It returns true only
                        // when this process has acquired it.
                        if (mutex.WaitOne(0, false))
                        {
                            MainWindow mainWindow = new MainWindow();
                            this.MainWindow = mainWindow;
                            mainWindow.Show();
                        }
                        else
                        {
                            MessageBox.Show("- 텔서버가 이미 실행중입니다.", "알림", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            // Another process with the same name holds the mutex, so this copy
                            // exits.
                            this.Shutdown();
                        }
                    }
                    catch (Exception exception)
                    {
                        // Errors raised by the wait are only reported. This path opens no window
                        // and does not call Shutdown.
                        MessageBox.Show(exception.Message, "예외 발생", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
        }
    }
}
