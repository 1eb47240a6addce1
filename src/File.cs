/*
 * Saves and loads the station's parameter array as a Shift_JIS text file that the user picks
 * through WinForms file dialogs. The file is a "<<SB Config File>>" header followed by 28 lines of
 * "number,value" for indexes 1 to 28, which FileWriter writes and FileReader reads back into the
 * same indexes. Both methods return true only when the user confirmed a file and the whole
 * transfer finished without an exception; a cancelled dialog returns false.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace SBSettingApp
{
    class File
    {
        //*****************************************************************
        //Name    : FileWriter
        //Outline : 設定値ファイルの書き出し
        //Note    : 
        //*****************************************************************
        /// <summary>
        /// 設定値ファイルの書き出し
        /// </summary>

        public bool FileWriter(ref string[] param)
        {
            string strtmp;
            bool result = false;
            int i;

            SaveFileDialog sfd = new SaveFileDialog();

            try
            {
                //はじめのファイル名を指定する
                //はじめに表示されるフォルダを指定する
                sfd.Title = "ファイルを保存する";
                sfd.InitialDirectory = @"C:\";
                sfd.FileName = "SB_Parameter.txt";
                //[ファイルの種類]に表示される選択肢を指定する
                sfd.Filter = "テキストファイル(*.txt;*.text)|*.txt;*.text|すべてのファイル(*.*)|*.*";
                //[ファイルの種類]ではじめに
                //「テキストファイル」が選択されているようにする
                sfd.FilterIndex = 1;
                //ダイアログを表示する
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    string strFileName = sfd.FileName;
                    // Passing false for append overwrites any existing file, and the Shift_JIS
                    // encoding matches the one FileReader decodes with.
                    StreamWriter tw = new StreamWriter(strFileName, false, System.Text.Encoding.GetEncoding("shift_jis"));

                    strtmp = "<<SB Config File>>";
                    Console.WriteLine(strtmp);
                    tw.WriteLine(strtmp);

                    for (i = 1; i <= 28; i++)
                    {
                        strtmp = i.ToString() + "," + param[i];
                        Console.WriteLine(strtmp);
                        tw.WriteLine(strtmp);
                    }
                    tw.Close();
                    result = true;
                }

                sfd.Dispose();

            }
            catch (Exception)
            {
                sfd.Dispose();
                result = false;
            };

            return result;
        }


        //*****************************************************************
        //Name    : FileReader
        //Outline : 設定値ファイルの読み込み
        //Note    : 
        //*****************************************************************
        /// <summary>
        /// 設定値ファイルの読み込み
        /// </summary>
        public bool FileReader(ref string[] param)
        {
            string[] strtmp = new string[CONST.SB_PARAMETER_NUM];
            bool result = false;
            int i;
            string[] fbuf;
            char[] delimiter = new char[] { ',', '\r', '\n' };
            StreamReader tr = null;


            OpenFileDialog ofd = new OpenFileDialog();

            try
            {
                ofd.InitialDirectory = @"C:\";
                ofd.Filter =
                    "テキストファイル(*.txt;*.text)|*.txt;*.text|すべてのファイル(*.*)|*.*";
                //はじめに表示される[ファイルの種類]を指定する
                ofd.FilterIndex = 1;
                //タイトルを設定する
                ofd.Title = "開くファイルを選択してください";
                //ダイアログボックスを閉じる前に現在のディレクトリを復元するようにする
                ofd.RestoreDirectory = true;

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    string strPathName = ofd.FileName;

                    tr = new StreamReader(
                    strPathName,
                    System.Text.Encoding.GetEncoding("shift_jis"));

                    // A file whose first line is not the exact header returns false and leaves
                    // param untouched.
                    if (tr.ReadLine() == "<<SB Config File>>")
                    {

                        for (i = 1; i <= 28; i++)
                        {
                            param[i] = "";
                            // Lines are matched by position: the k-th line after the header must
                            // carry index k, and a line with another number leaves that entry
                            // empty.
                            strtmp[i] = tr.ReadLine();
                            if (i == 28)
                            {
                                param[i] = strtmp[i].Substring(3);
                            }
                            else
                            {
                                fbuf = strtmp[i].Split(delimiter);
                                if (int.Parse(fbuf[0]) == i)
                                {
                                    param[i] = fbuf[1];
                                }
                            }
                        }
                        tr.Close();
                        result = true;
                    }
                    else
                    {
                        tr.Close();
                        result = false;
                    }
                }

                ofd.Dispose();

            }
            catch (Exception)
            {
                // A short, malformed or unreadable file lands here; entries read before the
                // failure stay changed in param.
                if (tr != null)
                {
                    tr.Close();
                }
                ofd.Dispose();
                result = false;
            };

            return result;
        }

    }
}
