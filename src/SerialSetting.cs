using System;
using System.Windows.Forms;

namespace SBSettingApp
{
    /// <summary>
    /// 通信設定: chooses the port that Serial opens, and keeps the choice in SBSettingApp.xml
    /// through Setting.
    /// </summary>
    class SerialSetting
    {
        public static string selectedCOM;       //選択されたCOMポート(null の場合は COM1)
        public static int SB_Machine = 24;      //製品のポート数(No.3 の上限値)

        public string[] COMlist;                //選択肢のCOMポート一覧

        //*****************************************************************
        //Name    : ShowSerialSetting
        //Outline : 通信設定ダイアログの表示
        //Note    : OK で選択したポートを保存、Cancel では何も変えない
        //*****************************************************************
        /// <summary>
        /// 通信設定ダイアログの表示
        /// </summary>
        public void ShowSerialSetting()
        {
            Form form = new Form();
            ComboBox cmb = new ComboBox();
            Button okButton = new Button();
            Button cancelButton = new Button();

            form.Text = "通信設定";
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.ClientSize = new System.Drawing.Size(250, 80);
            form.MaximizeBox = false;
            form.MinimizeBox = false;

            cmb.DropDownStyle = ComboBoxStyle.DropDownList;
            cmb.SetBounds(10, 10, 230, 25);
            cmb.Items.AddRange(COMlist);

            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(80, 45, 75, 25);
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(165, 45, 75, 25);

            form.Controls.AddRange(new Control[] { cmb, okButton, cancelButton });
            form.AcceptButton = okButton;
            form.CancelButton = cancelButton;

            //保存されたポートを選択、なければ現在のポート
            Setting.load();
            cmb.SelectedItem = Setting.Serial.selectedCOM;
            if (cmb.SelectedIndex < 0)
            {
                cmb.SelectedItem = selectedCOM;
            }

            if (form.ShowDialog() == DialogResult.OK && cmb.SelectedItem != null)
            {
                selectedCOM = (string)cmb.SelectedItem;

                // Serial uses fixed 9600 baud, no parity, 8 data bits and one stop bit.
                Serial_Setting serial = new Serial_Setting();
                serial.selectedCOM = selectedCOM;
                serial.baudrate = 9600;
                serial.parity = System.IO.Ports.Parity.None;
                serial.databits = 8;
                serial.stopbits = System.IO.Ports.StopBits.One;
                Setting.Serial = serial;
                Setting.save();
            }

            form.Dispose();
        }
    }
}
