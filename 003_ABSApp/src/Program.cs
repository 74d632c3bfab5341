/*
 * Program entry: installs handlers for unhandled exceptions, refuses to start a second instance of
 * the same executable, starts a UTF-8 log and reads the XML configuration. FormMain is then run;
 * an exception escaping Application.Run is logged and shown, and ends the process.
 */
using System;
using System.Windows.Forms;
using ClientUtil.Comm;
using AppComm.Config;
using ClientUtil.LogUtil;
using System.Threading;

namespace ABSApp
{
    static class Program
    {
        /// <summary>
        /// Stays null until Main starts the log; the exception handlers create it themselves if it
        /// is still null.
        /// </summary>
        private static PlatingLog logger;

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Routes UI-thread exceptions to Application_ThreadException instead of ending the
            // program; this must happen before any window is created.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            // Exceptions on other threads reach this handler, which logs and shows them but does
            // not stop the runtime from ending the process.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string apppath = Application.ExecutablePath;
            // The check runs before logging starts, so a rejected second start opens no log.
            if (CommUtils.ProgramIsStartedEx(apppath))
            {
                MessageBox.Show("程序已经启动!", "错误提示");
                System.Environment.Exit(0);
                return;
            }
            LogFactory.LogEncoding = System.Text.Encoding.UTF8;
            LogFactory.StartLog(LogFactory.DEFAULT_LOG, "Client.log");
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "Program");
            // Configuration is read before FormMain is created because its constructor reads
            // SysConfig.
            SysConfig.ReadXMLConfig();
            logger.Debug("**********************Sample App Startup*********************************");
            try
            {
                Application.Run(new FormMain());
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
                MessageBox.Show(ex.Message);
                System.Environment.Exit(0);
                return;
            }
        }
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (logger == null) logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "Program");
            Exception ex = e.ExceptionObject as Exception;
            if (logger != null)
            {
                logger.Debug(ex.ToString());
            }                        
            MessageBox.Show(ex.Message);
        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            if (logger == null) logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "Program");
            if (logger != null)
            {
                logger.Debug(e.Exception.ToString());
            }
            MessageBox.Show(e.Exception.Message);
        }
    }
}
