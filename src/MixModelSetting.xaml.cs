/*
 * Dialog that edits a comma-separated list of 24 combo-box indexes for a given number of devices
 * and writes it back to the owning panel. The three-argument constructor splits the incoming
 * string, loads the first N entries into CBox1 to CBoxN and disables the rest. On OK the indexes
 * of all 24 boxes are read back, and the first N are checked so that each distinct value forms one
 * unbroken run. Only if that check passes is the joined string stored in the parent's para28 and
 * the dialog closed. Cancel closes without touching the parent.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SBSettingApp
{
    /// <summary>
    /// MixModelSetting.xaml の相互作用ロジック
    /// </summary>
    public partial class MixModelSetting : Window
    {
        //親クラス用変数
        private MainPanel parent;

        //設定値
        private string para28;

        //対象セット機数
        private int Target_cnt;


        //コンストラクタ
        public MixModelSetting()
        {
            // This constructor leaves parent and para28 null and Target_cnt at 0; only the
            // constructor below connects the dialog to a panel.
            InitializeComponent();
        }

        public MixModelSetting(MainPanel p, string para, string devices)
        {
            parent = p;
            para28 = para;

            InitializeComponent();

            // para must hold at least as many comma-separated integers as devices gives, and each
            // one becomes a SelectedIndex, so "-1" leaves a box unselected and a missing entry
            // throws when its box is reached.
            string[] pos = para28.Split(',');

            //設定対象機数の取得
            int tgt_cnt = Int32.Parse(devices);
            // Int32.Parse throws on a non-numeric devices string; the count is kept for the run
            // check in the OK handler.
            Target_cnt = tgt_cnt;

            // Every box is enabled first so the chain below only has to disable boxes past the
            // count: with devices = 3, CBox1 to CBox3 take pos[0] to pos[2] and CBox4 to CBox24
            // are disabled, while a count of 24 or more fills all boxes.
            AllBoxEnable();

            if (tgt_cnt >= 1) { CBox1.SelectedIndex = Int32.Parse(pos[0]); }
            else { CBox1.IsEnabled = false; }
            if (tgt_cnt >= 2) { CBox2.SelectedIndex = Int32.Parse(pos[1]); }
            else { CBox2.IsEnabled = false; }
            if (tgt_cnt >= 3) { CBox3.SelectedIndex = Int32.Parse(pos[2]); }
            else { CBox3.IsEnabled = false; }
            if (tgt_cnt >= 4) { CBox4.SelectedIndex = Int32.Parse(pos[3]); }
            else { CBox4.IsEnabled = false; }
            if (tgt_cnt >= 5) { CBox5.SelectedIndex = Int32.Parse(pos[4]); }
            else { CBox5.IsEnabled = false; }
            if (tgt_cnt >= 6) { CBox6.SelectedIndex = Int32.Parse(pos[5]); }
            else { CBox6.IsEnabled = false; }
            if (tgt_cnt >= 7) { CBox7.SelectedIndex = Int32.Parse(pos[6]); }
            else { CBox7.IsEnabled = false; }
            if (tgt_cnt >= 8) { CBox8.SelectedIndex = Int32.Parse(pos[7]); }
            else { CBox8.IsEnabled = false; }
            if (tgt_cnt >= 9) { CBox9.SelectedIndex = Int32.Parse(pos[8]); }
            else { CBox9.IsEnabled = false; }
            if (tgt_cnt >= 10) { CBox10.SelectedIndex = Int32.Parse(pos[9]); }
            else { CBox10.IsEnabled = false; }
            if (tgt_cnt >= 11) { CBox11.SelectedIndex = Int32.Parse(pos[10]); }
            else { CBox11.IsEnabled = false; }
            if (tgt_cnt >= 12) { CBox12.SelectedIndex = Int32.Parse(pos[11]); }
            else { CBox12.IsEnabled = false; }
            if (tgt_cnt >= 13) { CBox13.SelectedIndex = Int32.Parse(pos[12]); }
            else { CBox13.IsEnabled = false; }
            if (tgt_cnt >= 14) { CBox14.SelectedIndex = Int32.Parse(pos[13]); }
            else { CBox14.IsEnabled = false; }
            if (tgt_cnt >= 15) { CBox15.SelectedIndex = Int32.Parse(pos[14]); }
            else { CBox15.IsEnabled = false; }
            if (tgt_cnt >= 16) { CBox16.SelectedIndex = Int32.Parse(pos[15]); }
            else { CBox16.IsEnabled = false; }
            if (tgt_cnt >= 17) { CBox17.SelectedIndex = Int32.Parse(pos[16]); }
            else { CBox17.IsEnabled = false; }
            if (tgt_cnt >= 18) { CBox18.SelectedIndex = Int32.Parse(pos[17]); }
            else { CBox18.IsEnabled = false; }
            if (tgt_cnt >= 19) { CBox19.SelectedIndex = Int32.Parse(pos[18]); }
            else { CBox19.IsEnabled = false; }
            if (tgt_cnt >= 20) { CBox20.SelectedIndex = Int32.Parse(pos[19]); }
            else { CBox20.IsEnabled = false; }
            if (tgt_cnt >= 21) { CBox21.SelectedIndex = Int32.Parse(pos[20]); }
            else { CBox21.IsEnabled = false; }
            if (tgt_cnt >= 22) { CBox22.SelectedIndex = Int32.Parse(pos[21]); }
            else { CBox22.IsEnabled = false; }
            if (tgt_cnt >= 23) { CBox23.SelectedIndex = Int32.Parse(pos[22]); }
            else { CBox23.IsEnabled = false; }
            if (tgt_cnt >= 24) { CBox24.SelectedIndex = Int32.Parse(pos[23]); }
            else { CBox24.IsEnabled = false; }
        }

        /// <summary>
        /// 全コンボボックスを有効にする
        /// </summary>
        public void AllBoxEnable()
        {
            CBox1.IsEnabled = true;
            CBox2.IsEnabled = true;
            CBox3.IsEnabled = true;
            CBox4.IsEnabled = true;
            CBox5.IsEnabled = true;
            CBox6.IsEnabled = true;
            CBox7.IsEnabled = true;
            CBox8.IsEnabled = true;
            CBox9.IsEnabled = true;
            CBox10.IsEnabled = true;
            CBox11.IsEnabled = true;
            CBox12.IsEnabled = true;
            CBox13.IsEnabled = true;
            CBox14.IsEnabled = true;
            CBox15.IsEnabled = true;
            CBox16.IsEnabled = true;
            CBox17.IsEnabled = true;
            CBox18.IsEnabled = true;
            CBox19.IsEnabled = true;
            CBox20.IsEnabled = true;
            CBox21.IsEnabled = true;
            CBox22.IsEnabled = true;
            CBox23.IsEnabled = true;
            CBox24.IsEnabled = true;
        }


        //OKボタンを押したときの処理
        private void MixModelSettingOKButton_Click(object sender, RoutedEventArgs e)
        {
            // All 24 boxes are read, disabled ones included, so the saved string always has 24
            // entries; an unselected box gives -1, which "D" writes as "-1".
            string[] word = new string[24];
            word[0] = CBox1.SelectedIndex.ToString("D");
            word[1] = CBox2.SelectedIndex.ToString("D");
            word[2] = CBox3.SelectedIndex.ToString("D");
            word[3] = CBox4.SelectedIndex.ToString("D");
            word[4] = CBox5.SelectedIndex.ToString("D");
            word[5] = CBox6.SelectedIndex.ToString("D");
            word[6] = CBox7.SelectedIndex.ToString("D");
            word[7] = CBox8.SelectedIndex.ToString("D");
            word[8] = CBox9.SelectedIndex.ToString("D");
            word[9] = CBox10.SelectedIndex.ToString("D");
            word[10] = CBox11.SelectedIndex.ToString("D");
            word[11] = CBox12.SelectedIndex.ToString("D");
            word[12] = CBox13.SelectedIndex.ToString("D");
            word[13] = CBox14.SelectedIndex.ToString("D");
            word[14] = CBox15.SelectedIndex.ToString("D");
            word[15] = CBox16.SelectedIndex.ToString("D");
            word[16] = CBox17.SelectedIndex.ToString("D");
            word[17] = CBox18.SelectedIndex.ToString("D");
            word[18] = CBox19.SelectedIndex.ToString("D");
            word[19] = CBox20.SelectedIndex.ToString("D");
            word[20] = CBox21.SelectedIndex.ToString("D");
            word[21] = CBox22.SelectedIndex.ToString("D");
            word[22] = CBox23.SelectedIndex.ToString("D");
            word[23] = CBox24.SelectedIndex.ToString("D");

            int i;
            int tmpcnt = 0;
            // model lists the distinct values in order of first appearance, with room for five:
            // the four models and "-1" for an unselected port. tmpcnt indexes the run being read.
            string[] model = new string[5];
            bool flg_error = false;
            bool flg_new = true;

            model[0] = word[0];
            // Walks only the first Target_cnt values: a value that differs from the current run
            // either opens a new run or, if it equals an earlier run's value, shows that value is
            // split and rejects the input. Example with Target_cnt = 5 and values 0,0,1,1,0: index
            // 2 opens run 1 with "1", then index 4 brings back "0", which equals model[0], so
            // flg_error is set.
            for (i = 1; i < Target_cnt; i++)
            {
                if (word[i] != model[tmpcnt])
                {
                    // word[i] already differs from model[tmpcnt], so a match against any earlier
                    // slot here means a value has returned after another run.
                    if (tmpcnt >= 3 && word[i] == model[3])
                    {
                        flg_error = true;
                        break;
                    }
                    else if (tmpcnt >= 2 && word[i] == model[2])
                    {
                        flg_error = true;
                        break;
                    }
                    else if (tmpcnt >= 1 && word[i] == model[1])
                    {
                        flg_error = true;
                        break;
                    }
                    else if (tmpcnt >= 0 && word[i] == model[0])
                    {
                        flg_error = true;
                        break;
                    }
                    else
                    {
                        // No earlier slot matched, so flg_new stays true and the value is stored
                        // as the next run's value in model[tmpcnt + 1].
                        for (int k = 0; k < 4; k++)
                        {
                            if (word[i] == model[k])
                            {
                                flg_new = false;
                                break;
                            }
                        }
                        if (flg_new)
                        {
                            tmpcnt++;
                            model[tmpcnt] = word[i];
                        }
                    }
                }
            }
            // Entries past Target_cnt are never compared, so values in disabled boxes cannot
            // trigger this message.
            if (flg_error)
            {
                MessageBox.Show("設定が間違っています。\n再度設定を行ってください。\n（ﾋﾝﾄ：同一モデルは連続して設定してください）");
            }
            else
            {
                // The joined string uses the same comma layout the constructor splits, so
                // reopening the dialog with this value and the same device count restores the same
                // selections.
                this.para28 = string.Join(",", word);

                this.parent.para28 = this.para28;

                this.Close();
            }
        }

        //Cancelボタンを押したときの処理
        private void MixModelSetteingCancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog closes without writing anything, so the parent's para28 keeps its
            // previous value.
            this.Close();
        }

    }
}
