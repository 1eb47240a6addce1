/*
 * Hosts the ribbon window that edits a device's parameter set, taking values from the on-screen
 * panel, from the device over a serial port, or from a settings file. All paths share one
 * structure, panel.sb_param. Before a device write or a file save, Panel_SB_set copies the panel's
 * values into that structure. After a device read or a file load, ParameterSet pushes the
 * structure back into the panel. Every device handler asks for confirmation, opens the port, runs
 * one Command call, closes the port on both outcomes and then reports the result in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.IO.Ports;

using System.Windows.Forms;
using System.IO;

namespace SBSettingApp
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        /// <summary>
        /// Holds the parameter structure sb_param that every handler reads or fills. It is passed
        /// with ref, so it must stay a field and cannot become a property.
        /// </summary>
        private MainPanel panel = new MainPanel();  // MainPanel クラスのインスタンス作成
        /// <summary>
        /// One Command instance is reused by all device handlers, and each handler opens and closes
        /// the port around a single call instead of keeping it open.
        /// </summary>
        private Command cmd = new Command();        // Command クラスのインスタンス作成
        /// <summary>
        /// Resolves to the File type in the SBSettingApp namespace, not System.IO.File: names in
        /// the enclosing namespace win over using directives, and the static System.IO.File could
        /// not be created with new.
        /// </summary>
        private File file = new File();             // File クラスのインスタンス作成

        /// <summary>
        /// 起動処理
        /// DockPanelに パラメータ ペネルを生成
        /// COM側の初期設定
        /// パラメータのペネルの初期値を設定
        /// </summary>
        public MainWindow()
        {
            // Must run before PanelDock is touched on the last line, because the XAML-named
            // elements are only assigned here.
            InitializeComponent();  // コンポーネントの初期化

            // PanelInit sets up the panel and ParameterSet then fills it from sb_param.
            // clicked_reset repeats the same pair in the same order.
            panel.PanelInit();      // WPF用のパラメータパネルを設定
            panel.ParameterSet();   // 取得値で各設定値を更新(パソコン側の設定値)

            // 通信設定クラスのインスタンス作成
            SerialSetting cmb_set = new SerialSetting();
            // The port list is read again each time the dialog opens, so adapters plugged in later
            // also appear. If no ports exist, an empty array is passed.
            cmb_set.COMlist = SerialPort.GetPortNames();
            // The communication dialog is shown during construction, before the panel is docked
            // and before the window itself is displayed.
            cmb_set.ShowSerialSetting(); // 通信デバイスポートの初期設定

            // Docking comes last, so the panel is added already filled with values.
            this.PanelDock.Children.Add(panel);   // Dockパネルに生成したパラメータ設定パネルを挿入
        }

        /// <summary>
        /// 「設定」メニューボタンをクリックした時に実行される処理。
        /// パソコン側の設定値を製品に設定する処理を行う。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clicked_setparam(object sender, RoutedEventArgs e)
        {
            // The types are written out in full because both System.Windows and
            // System.Windows.Forms are imported, and a bare MessageBox or DialogResult would be
            // ambiguous.
            System.Windows.Forms.DialogResult dialog;
            dialog = System.Windows.Forms.MessageBox.Show("設定書き込みを開始しますか？", "確認",
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Asterisk);
            // Only Yes goes on to the device. The YesNo buttons leave No as the single other
            // outcome, which is just logged.
            if (dialog == System.Windows.Forms.DialogResult.Yes)
            {
                //「はい」が押されたときの処理
                Console.WriteLine("Set Parameter Start.");

                // Without this step the device would receive the structure's last stored values
                // instead of what is currently shown in the panel.
                panel.Panel_SB_set();   // パラメータパネルの値から設定値構造体を更新
                cmd.PortOpen();
                // Any result other than ERR.NOERROR (0) counts as failure. Every ERR error code is
                // negative, for example NOOPEN -2 or TIMEOUT -6.
                if (cmd.ParaAllSet(panel.sb_param) == ERR.NOERROR)   // パラメータ書き込み
                {
                    // The port is released before the modal message box, so it is not held while
                    // the user reads the message.
                    cmd.PortClose();
                    System.Windows.Forms.MessageBox.Show("書き込みが完了しました。", "書込終了",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.None);
                }
                else
                {
                    // The port is closed on the failure path as well, so the next handler's
                    // PortOpen starts from a closed port.
                    cmd.PortClose();
                    System.Windows.Forms.MessageBox.Show("書き込みに失敗しました。", "エラー",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
            else if (dialog == System.Windows.Forms.DialogResult.No)
            {
                //「いいえ」が押されたときの処理
                Console.WriteLine("Set Parameter Cancel.");
            }
        }

        /// <summary>
        /// 「設定読込」メニューボタンをクリックした時に実行される処理。
        /// 製品から設定を読み込み、パソコン側の設定値を更新する。
        /// 読み込みが失敗した場合には設定値は更新せず、エラーを表示する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clicked_readparm(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.DialogResult dialog;
            dialog = System.Windows.Forms.MessageBox.Show("設定読み込みを開始しますか？", "確認",
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Asterisk);
            if (dialog == System.Windows.Forms.DialogResult.Yes)
            {
                //「はい」が押されたときの処理
                Console.WriteLine("Read Parameter Start.");

                cmd.PortOpen();
                // ParaDump writes into sb_param through ref.
                if (cmd.ParaDump(ref panel.sb_param) == ERR.NOERROR)
                {
                    cmd.PortClose();
                    // The panel is refreshed only on success, so a failed read leaves the
                    // displayed values as they were.
                    panel.ParameterSet();   // 取得値で各設定値を更新
                    System.Windows.Forms.MessageBox.Show("読み込みが完了しました。", "読込終了",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.None);
                }
                else
                {
                    cmd.PortClose();
                    System.Windows.Forms.MessageBox.Show("読み込みに失敗しました。", "エラー",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
            else if (dialog == System.Windows.Forms.DialogResult.No)
            {
                //「いいえ」が押されたときの処理
                Console.WriteLine("Read Parameter Cancel.");
            }
        }

        /// <summary>
        /// 「通信設定」メニューボタンをクリックした時に実行される処理。
        /// 通信設定フォームのインスタンスを生成してシリアル通信設定を行う。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clicked_setting(object sender, RoutedEventArgs e)
        {
            // 通信設定クラスのインスタンス作成
            SerialSetting cmb_set = new SerialSetting();
            // A new SerialSetting is created on every click, with a fresh port list, exactly as
            // during startup.
            cmb_set.COMlist = SerialPort.GetPortNames();
            cmb_set.ShowSerialSetting(); // 通信デバイスポートの初期設定
        }

        /// <summary>
        /// 「初期化」メニューボタンをクリックした時に実行される処理。
        /// 製品の設定値を工場出荷状態へと書き込み初期化を行う。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clicked_initparm(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.DialogResult dialog;
            dialog = System.Windows.Forms.MessageBox.Show("設定の初期化を開始しますか？", "確認",
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Asterisk);
            if (dialog == System.Windows.Forms.DialogResult.Yes)
            {
                //「はい」が押されたときの処理
                Console.WriteLine("Parameter Initialize Start.");

                cmd.PortOpen();
                // ParaInit receives no parameters and does not touch sb_param, so after a
                // successful reset the panel still shows the old values until a read is done.
                if (cmd.ParaInit() == ERR.NOERROR)
                {
                    cmd.PortClose();
                    System.Windows.Forms.MessageBox.Show("初期化が完了しました。", "初期化終了",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.None);
                }
                else
                {
                    cmd.PortClose();
                    System.Windows.Forms.MessageBox.Show("初期化が失敗しました。", "エラー",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
            else if (dialog == System.Windows.Forms.DialogResult.No)
            {
                //「いいえ」が押されたときの処理
                Console.WriteLine("Parameter Initialize Cancel.");
            }
        }

        /// <summary>
        /// 「リセット」メニューボタンをクリックした時に実行される処理。
        /// パソコン側の設定値を初期化する。製品の設定値は書き換わらない。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clicked_reset(object sender, RoutedEventArgs e)
        {
            // Only the panel is reset here. No port is opened, so the device keeps its stored
            // settings.
            panel.PanelInit();      // WPF用のパラメータパネルを設定
            panel.ParameterSet();   // 取得値で各設定値を更新(パソコン側の設定値)
        }

        /// <summary>
        /// 「設定ファイル書込」メニューボタンをクリックした時に実行される処理。
        /// パソコン側の設定値を設定ファイルへと保存する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clicked_filewrite(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.DialogResult dialog;
            dialog = System.Windows.Forms.MessageBox.Show("設定を保存しますか？", "確認",
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Asterisk);
            if (dialog == System.Windows.Forms.DialogResult.Yes)
            {
                //「はい」が押されたときの処理
                Console.WriteLine("Parameter Save Start.");

                // The structure is synced from the panel first, so the file holds what is on
                // screen.
                panel.Panel_SB_set();   // パラメータパネルの値から設定値構造体を更新
                // FileWriter reports success as a bool instead of an ERR code, so it is compared
                // with true.
                if (file.FileWriter(ref panel.sb_param) == true)
                {
                    System.Windows.Forms.MessageBox.Show("ファイル保存が完了しました。", "保存終了",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.None);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("ファイル保存に失敗しました。", "エラー",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
            else if (dialog == System.Windows.Forms.DialogResult.No)
            {
                //「いいえ」が押されたときの処理
                Console.WriteLine("Parameter Save Cancel.");
            }
        }

        /// <summary>
        /// 「設定ファイル読込」メニューボタンをクリックした時に実行される処理。
        /// 設定ファイルから読み込み、パソコン側の設定値を更新する。
        /// 読み込みが失敗した場合には設定値は更新せず、エラーを表示する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clicked_fileread(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.DialogResult dialog;
            dialog = System.Windows.Forms.MessageBox.Show("設定を読み込みますか？", "確認",
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Asterisk);
            if (dialog == System.Windows.Forms.DialogResult.Yes)
            {
                //「はい」が押されたときの処理
                Console.WriteLine("Parameter File Read Start.");

                // The structure is synced from the panel before FileReader overwrites it through
                // ref. The panel is then rebuilt from whatever the structure holds.
                panel.Panel_SB_set();   // パラメータパネルの値から設定値構造体を更新
                if (file.FileReader(ref panel.sb_param) == true)
                {
                    // As with the device read, the panel is updated only when FileReader returns
                    // true.
                    panel.ParameterSet();   // 取得値で各設定値を更新
                    System.Windows.Forms.MessageBox.Show("ファイル読み込みが完了しました。", "読み込み終了",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.None);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("ファイル読込ができませんでした。", "エラー",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
            else if (dialog == System.Windows.Forms.DialogResult.No)
            {
                //「いいえ」が押されたときの処理
                Console.WriteLine("Parameter File Read Cancel.");
            }
        }

        /// <summary>
        /// 「システム時間」メニューボタンをクリックした時に実行される処理。
        /// パソコンのシステム時間を製品へ送信する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clicked_setsystime(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.DialogResult dialog;
            dialog = System.Windows.Forms.MessageBox.Show("パソコンのシステム時間を書き込みます。\nよろしいですか?", "確認",
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Asterisk);
            if (dialog == System.Windows.Forms.DialogResult.Yes)
            {
                //「はい」が押されたときの処理
                cmd.PortOpen();
                // SystimeSet takes no arguments and the time value is produced inside Command.
                // Unlike the other handlers, no start message is logged.
                if (cmd.SystimeSet() == ERR.NOERROR)
                {
                    cmd.PortClose();
                    // The success text asks the user to restart the device, so the new time is not
                    // described as taking effect straight away.
                    System.Windows.Forms.MessageBox.Show("時間設定が完了しました。\n製品を再起動してください。", "設定終了",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.None);
                }
                else
                {
                    cmd.PortClose();
                    System.Windows.Forms.MessageBox.Show("時間設定に失敗しました。", "エラー",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
            else if (dialog == System.Windows.Forms.DialogResult.No)
            {
                //「いいえ」が押されたときの処理
                Console.WriteLine("Setting SystemTime was canceled.");
            }
        }
    }
}
