/*
 * Chooses the display language at startup, from the TEMP_LANG environment variable or the first
 * command-line argument, then creates and shows the main window.
 */
using System;
using System.Windows;
using System.Threading; // globalization
using System.Globalization; // globalization


namespace SBSettingApp
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        //メイン画面
        public MainWindow Main_Window;

        public void SetCurrentCulture(string culname)
        {
            // UI culture decides which localized resources load and culture decides number and
            // date formatting; both are set only on the calling thread, here the startup thread.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culname);
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culname);
        }

        //アプリケーション開始時の処理
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string lang = System.Environment.GetEnvironmentVariable("TEMP_LANG");
            if (lang != null) SetCurrentCulture(lang);
            if (e.Args.Length > 0)
            {
                // This runs after the TEMP_LANG step, so a culture name given on the command line
                // wins when both are present.
                SetCurrentCulture(e.Args[0]);
            }

            Main_Window = new MainWindow();
            Main_Window.Show();
        }
    }
}
