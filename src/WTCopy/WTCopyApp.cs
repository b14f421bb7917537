/*
 * Entry point of the copy tool. Every command-line argument that names an existing file relative
 * to the program folder is run as a copyHandler configuration, in argument order. "/q" sets Quiet,
 * which suppresses the result message. Returns 0, or -1 after an exception has been logged and
 * reported.
 */
using System;
using System.Windows.Forms;
using GalviDex.Base;
using System.IO;
using System.Reflection;

namespace WTCopy
{
    static class WTCopyApp
    {
		public static string AppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		public static bool Quiet = false;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] cmdLine)
        {
            var exceptionHandlerSingleton = new WTAppExceptionHandler("An error has occured.");

            // Routes exceptions raised inside Windows Forms message loops, such as inside a
            // message box, to the same handler.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(exceptionHandlerSingleton.OnUIThreadException);

            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                Quiet = cmdLine.Contains("/q", StringComparison.InvariantCultureIgnoreCase);

                foreach (var s in cmdLine)
                {
                    // Path.Combine returns s unchanged when s is an absolute path, so absolute
                    // configuration paths work as well.
                    var configFileName = Path.Combine(AppPath, s);
                    if (File.Exists(configFileName))
                    {
                        var copy = new copyHandler(configFileName);
                        copy.Run();
                    }
                }

                return 0; // successful execution
            }
            catch (Exception ex)
            {
                WTDebug.Exception2Console(ex);
                exceptionHandlerSingleton.ProcessException(ex);
                return -1; // error
            }
        }
    }
}
