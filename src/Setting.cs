/*
 * Holds application-wide settings in the static Setting class and persists its Serial_Setting
 * value as XML in the per-user application data folder. The static constructor fixes the file path
 * and fills in defaults; save overwrites the file with the current Serial value, and load, when
 * the file exists, replaces Serial with its contents. The separate static port fields and
 * MainPanelParam are neither saved nor loaded.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;


namespace SBSettingApp
{
    public struct SettingParameter
    {
        public const int param_num = 27;
        public string[] MainPanelParam {get; set; }  //MainWindow設定値
        public Serial_Setting Serial { get; set; }   //シリアルポート設定値
    }

    /// <summary>
    /// XmlSerializer writes each public get/set property as its own element; since this is a struct
    /// returned by a property, a caller changes Setting.Serial by assigning a whole new value.
    /// </summary>
    public struct Serial_Setting
    {
        public string selectedCOM { get; set; }        //COM Port Number
        public int baudrate { get; set; }              //Baudrate
        public System.IO.Ports.Parity parity { get; set; } //Parity
        public int databits { get; set; }              //Data Bits
        public System.IO.Ports.StopBits stopbits { get; set; }    //StopBits
    }

    public static class Setting
    {
        public const int param_num = 27;

        private static string filename;
        public static string[] MainPanelParam { get; set; }  //MainWindow設定値
        public static Serial_Setting Serial { get; set; }    //シリアルポート設定値
        public static string selectedCOM { get; set; }       //COM Port
        public static int baudrate { get; set; }             //Baudrate
        public static System.IO.Ports.Parity parity { get; set; } //Parity
        public static int databits { get; set; }             //Data Bits
        public static System.IO.Ports.StopBits stopbits { get; set; }    //StopBits

        //コンストラクタ
        static Setting()
        {
            // UserAppDataPath is the per-user data folder of this application, so each Windows
            // user keeps a separate settings file.
            filename = System.Windows.Forms.Application.UserAppDataPath + "\\SBSettingApp.xml";

            // param_num gives 27 slots, indexes 0 to 26.
            MainPanelParam = new string[param_num];
            selectedCOM = "COM1";
            baudrate = 9600;
            parity = System.IO.Ports.Parity.None;
            databits = 8;
            stopbits = System.IO.Ports.StopBits.One;

        }

        //*****************************************************************
        //Name    : save()
        //Outline : アプリケーション設定値保存
        //Return  : 
        //Note    : save関数は既存のファイルがあれば上書きします。
        //          ファイルがなければ新規ファイルを作成して保存します
        //*****************************************************************
        public static void save()
        {
            //xmlシリアライザー
            XmlSerializer xs = new XmlSerializer(typeof(Serial_Setting));

            Console.WriteLine("Write Filename:" + filename);
            try
            {

                // UTF8Encoding(false) writes no byte order mark, and false for append overwrites
                // any existing file.
                StreamWriter sw = new StreamWriter(filename, false, new System.Text.UTF8Encoding(false));

                xs.Serialize(sw, Serial);

                sw.Close();
            }
            catch (Exception)
            {
                // Any failure to open the file or serialize shows a message instead of throwing to
                // the caller.
                MessageBox.Show("Error: '" + filename + "' cannot write.");
            }
        }

        //*****************************************************************
        //Name    : load
        //Outline : アプリケーション設定値読込
        //
        //Return  : 
        //Note    : ファイルが存在しない場合はデフォルト設定、
        //          存在する場合は保存ファイルから読み込んで、それに基づき
        //          設定値を再設定します。
        //
        //          保存ファイルが途中で壊されている場合
        //          再設定できない⇒未定義エラーになる可能性あり
        //*****************************************************************
        public static void load()
        {
            Console.WriteLine("Read Filename:" + filename);
            // With no file, Serial keeps its current value, which is the struct default unless
            // something assigned it earlier.
            if (!System.IO.File.Exists(filename))
            {
                Console.WriteLine(filename + " not exist.");
                return;
            }
            //読み込むファイル名と拡張子を指定
            XmlSerializer xmlformat = new XmlSerializer(typeof(Serial_Setting));
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(filename, new System.Text.UTF8Encoding(false));
                // Deserialize throws on malformed XML; the catch turns that into a message, and
                // Serial keeps its previous value because the assignment never happens.
                Serial = (Serial_Setting)xmlformat.Deserialize(sr);
                sr.Close();
            }
            catch (Exception)
            {
                if (sr != null)
                {
                    sr.Close();
                }
                MessageBox.Show("Error: '" + filename + "' cannot read.");
            }
        }
    }
}
