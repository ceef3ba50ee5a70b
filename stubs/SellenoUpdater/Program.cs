// Stand-in for SellenoUpdater.exe, the external updater program that Calterex.UpdaterDLL's
// frmUpdate starts when the user accepts an update. It downloads and installs nothing: it only
// records that it was started, when, in which folder and with which arguments, as one line of
// SellenoUpdater.log in its working folder.
using System;
using System.IO;

namespace SellenoUpdater
{
    static class Program
    {
        static void Main(string[] args)
        {
            string line = DateTime.Now.ToString("s") + " started in " + Environment.CurrentDirectory + " with [" + string.Join(" ", args) + "]";
            File.AppendAllText("SellenoUpdater.log", line + Environment.NewLine);
        }
    }
}
