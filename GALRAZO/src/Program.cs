/*
 * Starts the application. It loads the log4net configuration from log4net.config, resolved against
 * the current working directory, and logs the assembly version. It then migrates user settings
 * before any form reads them and runs the Main form on an STA thread. An exception that escapes
 * the message loop is shown with its stack trace, and the process then ends.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;

namespace GALRAZO {
    static class Program {

        private static readonly ILog log = LogManager.GetLogger(typeof(Program));

        public const string VERSION = "2026.01.13.1000";
        /// <summary>
        /// Read from the assembly metadata on every call, separately from the VERSION constant.
        /// </summary>
        public static string VersionParsed { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }


        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() {
            //load log4net config
            XmlConfigurator.Configure(LogManager.GetRepository(Assembly.GetEntryAssembly()), new FileInfo("log4net.config"));

            log.InfoFormat("Starting GALRAZO v {0}", VersionParsed);

            //we have to load settings up here so we can reference them when creating the form
            upgradeSettings();

            try {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Main());
            } catch (Exception ex) {
                MessageBox.Show(ex.Message + " " + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Upgrade copies user settings saved by a previous application version. Clearing the flag
        /// and saving keeps this step from repeating until the flag is set again.
        /// </summary>
        private static void upgradeSettings() {
            if (Properties.Settings.Default.UpgradeRequired) {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.UpgradeRequired = false;
                Properties.Settings.Default.Save();
            }
        }

    }
}
