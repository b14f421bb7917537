/*
 * Entry point that treats each command-line argument as a configuration file name relative to the
 * executable's directory and runs one license copy handler per argument, in order. An exception
 * from any handler stops the remaining ones, is written to the console and passed to the exception
 * handler, and makes the process exit with -1. Otherwise it exits with 0, which is also the result
 * when no arguments are given.
 */
using WTEdgecamLicenseCopy.Properties;
using GalviDex.Base;
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace WTEdgecamLicenseCopy
{
    internal static class WTEdgecamLicenseCopyApp
    {
        public static string AppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                
        [STAThread]
        private static int Main(string[] cmdLine)
        {
            WTAppExceptionHandler eh = new WTAppExceptionHandler("An error has occured.");
            // Routes unhandled exceptions from Windows Forms message processing to the same
            // handler that the catch below uses.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(eh.OnUIThreadException);
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                foreach (string config in cmdLine)
                {
                    WTEdgecamLicenseCopyHandler handler = new WTEdgecamLicenseCopyHandler(config);
                    handler.Run();
                }
            }
            catch (Exception ex)
            {
                WTDebug.Exception2Console(ex, false);
                eh.ProcessException(ex);
                return -1;
            }
            return 0;
        }                
    }
}
