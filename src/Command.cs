/*
 * Drives the station's line-based text command protocol over a Serial port. Each public command
 * checks openflag, writes one command line, then calls ResponseWait, which reads reply lines until
 * an OK, NG or ER status line, a read failure or the line limit, and turns that into an ERR code.
 * ParaDump parses a "para,read" reply into a string array indexed by parameter number, ParaSet
 * sends one "para,chag" line with retries, and ParaAllSet validates with ParameterCheck, sends the
 * parameters one by one and finishes with ParaSave. PortOpen must succeed before any command does
 * anything, since openflag gates them all, and SystimeSet sends the PC clock to the station.
 */
using System;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;

namespace SBSettingApp
{
    /// <summary>
    /// Holds one Serial created in the constructor, so the COM port name is read from SerialSetting
    /// when this object is built and again on every PortOpen.
    /// </summary>
    internal class Command
    {
        private Serial port;
        /// <summary>
        /// True only after PortOpen succeeded and until PortClose; every command returns ERR.NOOPEN
        /// while it is false, before touching the port.
        /// </summary>
        private bool openflag;          //Open Flag Variable

        //*****************************************************************
        //Name    : Command
        //Outline : コンストラクタ
        //
        //Return  : void 
        //Note    : 
        //*****************************************************************
        public Command()
        {
            // The Serial constructor takes the port name from SerialSetting and falls back to COM1
            // when none has been chosen.
            port = new Serial();
        }

        //*****************************************************************
        //Name    : ResponseWait
        //Outline : ステーションからのアスキー文字列受信および判定
        //
        //Return  : 
        //int      -1:Status Error 受領
        //         -2:Port Close
        //         -4:Response Error(Timeout)
        //         -5:Overflow
        //         0: Status Success 受領 
        //
        //string[]  受領した受信文字
        //
        //Note    : 
        //*****************************************************************
        private int ResponseWait(out string[] strarray)
        {
            // The array always has SB_PARAMETER_NUM slots, one for each line the loop may read;
            // slots after the line that ends the wait stay null.
            strarray = new string[CONST.SB_PARAMETER_NUM];

            string strtmp = "";
            int listnum;
            // Stays OVERFLOW only if every slot is filled without any status line or read failure
            // arriving.
            int retflag = ERR.OVERFLOW;   //No Response


            if (openflag == false)
            {
                return ERR.NOOPEN;  //Port Close
            }

            for (listnum = 0; listnum < CONST.SB_PARAMETER_NUM; listnum++)
            {
                // Readln returns one line with its CRLF already removed, or CONST2.READERROR after
                // the 1000 ms read timeout or when the port is not open.
                strtmp = port.Readln();   // Read from SB : Receive第１段階

                //Check Error
                if (strtmp == CONST2.READERROR)
                {
                    // A failed read ends the wait at once; the error marker is not stored, so its
                    // slot stays null.
                    retflag = ERR.CMDRESPONSE;   //Response Error(Timeout)
                    Console.WriteLine("Response Error.");
                    break;
                }
                //Check Status Success("OK")が最後で帰ってくるまでループす
                strarray[listnum] = strtmp;
                // The line is stored before this test, so on success strarray ends with the OK
                // line itself, preceded by every parameter line of the reply.
                if (strtmp == CONST.CMD_RESPONSECODE_OK)
                {
                    retflag = ERR.NOERROR;    //Status Success
                    Console.WriteLine("Response NoError(Success).");
                    break;
                }

                //Check Status Error("NG")
                if (strtmp == CONST.CMD_RESPONSECODE_NG)
                {
                    // NG here and ER below both map to CMDSTATUS; the status string that caused it
                    // remains in strarray.
                    retflag = ERR.CMDSTATUS;   //Status Error
                    Console.WriteLine("Response Status Error.");
                    break;
                }

                //Check Parameter Error On Write
                if (strtmp == CONST.CMD_RESPONSECODE_ER)
                {
                    retflag = ERR.CMDSTATUS;   //Status Error
                    Console.WriteLine("Response Error.");
                    break;
                }
                // retflag = -5に設定してUppderにOverFlowエラーを返す。
            }
            return retflag; //Status Success or Error
        }

        //*****************************************************************
        //Name    : ParaInit
        //Outline : パラメータ初期化
        //
        //Return  : int     -2:Port Close
        //         -3:Handshake Error
        //         -5:No Receive
        //         0: Success 受領 
        //Note    : 
        //*****************************************************************
        public int ParaInit()
        {
            int retflag;
            string[] responseparam;
            string transtr;

            if (openflag == false)
            {
                return ERR.NOOPEN;//Port Close
            }

            // The init command gets no retry; a write failure or any non-OK reply is returned as
            // it is.
            transtr = "para,init";
            if (port.Writeln(transtr) == false)   // Send from HOST
            {
                return ERR.CMDSEND;//Handshake Error
            }

            retflag = this.ResponseWait(out responseparam);
            if (retflag == ERR.NOERROR)
            {
                // ParaSave runs only after "para,init" was answered with OK, and its result
                // replaces the first one, so NOERROR means both commands were accepted.
                retflag = ParaSave();
            }

            return retflag; //Response Success or Error
        }

        //*****************************************************************
        //Name    : ParaDump
        //Outline : パラメータ読み出し
        //
        //Return  : int     -1:Status Error 受領
        //                  -2:Port Close
        //                  -3:Handshake Error
        //                  -4:Response Error(Timeout)
        //                  -5:Overflow 
        //                  0: Status Success 受領
        //
        //ref string[] param Parameter本体 No.001-No.027
        //Note    : 
        //*****************************************************************
        public int ParaDump(ref string[] param)
        {
            string transtr;
            int retflag;

            string[] responseparam;

            // Counts response lines: with the "OK" slot skipped, lines 0 to 27 are scanned for
            // each parameter number.
            int paramsize = CONST.SB_PARAMETER_NUM; //(No.3(3)+No.10(15+1)+No.18(9+1)+No.27(10)+NULL(1))
            string[] fbuf;
            char[] delimiter = new char[] { ',', '\r', '\n' };

            if (openflag == false)
            {
                return ERR.NOOPEN;//Port Close
            }

            // The station is expected to answer with a series of "number,value" lines closed by an
            // OK line.
            transtr = "para,read";

            if (port.Writeln(transtr) == false)   // Send from HOST
            {
                return ERR.CMDSEND;//Handshake Error
            }

            retflag = this.ResponseWait(out responseparam);
            // On any failure param is left exactly as the caller passed it, because the parsing
            // loop below is skipped.
            if (retflag != ERR.NOERROR) { return retflag; }

            // param is filled from index 1 upward; index 0 is never written, and the caller's
            // array needs at least SB_PARAMETER_NUM slots.
            for (int i = 1; i < CONST.SB_PARAMETER_NUM; i++)
            {
                // Cleared first, so a number that no reply line carries ends up as an empty string
                // rather than keeping the caller's earlier value.
                param[i] = "";
                for (int j = 0; j < paramsize - 1; j++)
                {
                    // Each line is split on commas and CR/LF, so "05,120" gives the fields "05"
                    // and "120"; int.Parse turns "05" into 5, which matches i = 5.
                    fbuf = responseparam[j].Split(delimiter);
                    if (int.Parse(fbuf[0]) == i)
                    {
                        if (i == 28)
                        {
                            // Parameter 28 is taken from the line it matched as its text after the
                            // first three characters, so any commas it holds are kept. Example:
                            // "28,abc,d" gives "abc,d".
                            param[i] = responseparam[j].Substring(3);
                            break;
                        }
                        // Only the second field is kept, so any text after a further comma is
                        // dropped: "07,12,3" gives "12".
                        param[i] = fbuf[1];
                        break;
                    }
                }
            }
            Console.WriteLine(retflag);
            return retflag; //Response Success or Error
        }

        //*****************************************************************
        //Name    : ParaSet
        //Outline : パラメータ1件の変更
        //
        //Return  : int     -2:Port Close
        //         -3:Handshake Error
        //         -5:No Receive
        //         0: Success 受領 
        //Note    : 
        //*****************************************************************
        public int ParaSet(int no, string param)
        {
            int retflag;
            string[] responseparam;
            string transtr;
            float param1;

            if (openflag == false)
            {
                return ERR.NOOPEN;//Port Close
            }

            // Parameter 1 is entered as a decimal and sent as ten times its value: "2.5" becomes
            // 25 and goes out as "25". Parsing and printing follow the current culture.
            if (no == 1)
            {
                param1 = float.Parse(param) * 10;
                param = param1.ToString();
            }

            // Numbers below 10 are padded to two digits, so no = 5 with "120" sends
            // "para,chag,05,120", while no = 12 sends "para,chag,12,120".
            if (no < 10)
            {
                transtr = "para,chag,0" + no.ToString() + "," + param;
            }
            else
            {
                transtr = "para,chag," + no.ToString() + "," + param;
            }
            Console.WriteLine(transtr);
 
            // This method only changes the value on the station; storing it is left to ParaSave,
            // which ParaAllSet calls after the last parameter.
            if (port.Writeln(transtr) == false)   // Send from HOST
            {
                return ERR.CMDSEND;//Handshake Error
            }

            //3回リトライ処理
            retflag = ResponseWait(out responseparam);
            // Any non-OK result, whether a timeout, NG, ER or overflow, resends the same line up
            // to three more times, so at most four attempts are made and the last result is
            // returned if none succeeds.
            if (retflag != ERR.NOERROR)
            {
                for (int i = 0; i < 3; i++)
                {
                    Console.WriteLine("Retransmission = " + transtr);
                    // A send failure during the retries ends the method at once with CMDSEND,
                    // discarding the earlier status.
                    if (port.Writeln(transtr) == false)   // Send from HOST
                    {
                        return ERR.CMDSEND;//Handshake Error
                    }
                    retflag = ResponseWait(out responseparam);
                    if (retflag == ERR.NOERROR)
                        break;
                }
            }

            return retflag; //Response Success or Error
        }
        

        //*****************************************************************
        //Name    : ParaSave
        //Outline : パラメータをフラッシュメモリに書き込む
        //
        //
        //Return  : int     -1:Status Error 受領(NG or ER)
        //                  -2:Port Close
        //                  -3:Handshake Error
        //                  -4:Response Error(Timeout)
        //                  -5:No Receive
        //                   0:Status Success 受領(OK)
        //Note    : 
        //*****************************************************************
        public int ParaSave()
        {
            int retflag;
            string transtr;
            string[] responseparam;

            if (openflag == false)
            {
                return ERR.NOOPEN;//Port Close
            }

            // ParaInit and ParaAllSet call this only after their earlier steps returned NOERROR,
            // so its status becomes their final result.
            transtr = "para,save";
            if (port.Writeln(transtr) == false)   // Send from HOST
            {
                return ERR.CMDSEND;//Handshake Error
            }

            retflag = ResponseWait(out responseparam);

            return retflag; //Response Success or Error
        }
        //*****************************************************************
        //Name    : ParaAllSet
        //Outline : 全パラメータの変更と保存
        //
        //Return  : int     -2:Port Close
        //         -3:Handshake Error
        //         -5:No Receive
        //         0: Success 受領 
        //Note    : 
        //*****************************************************************
        public int ParaAllSet(string[] param)
        {
            int retflag;
            int result = ERR.NOERROR;
            bool checkresult;

            if (openflag == false)
            {
                return ERR.NOOPEN;//Port Close
            }

            // ParameterCheck shows its own message boxes, so a failed check returns -1 with no
            // further message and nothing is sent to the station.
            checkresult = ParameterCheck(param);
            if (checkresult == false)
            {
                return -1;
            }

            // Parameters 1 to 28 are sent in order, leaving out 4; the first failure stops the
            // loop, so parameters sent before it stay changed on the station and ParaSave is not
            // sent.
            for (int i = 1; i <= 28; i++)
            {
                if (i == 4)
                {
                    Console.WriteLine("4th Parameter skiped");
                }
                else
                {
                    // param[1] is passed as the user entered it, since ParaSet itself multiplies
                    // it by ten.
                    retflag = ParaSet(i, param[i]);
                    if (retflag != ERR.NOERROR)
                    {
                        result = retflag;
                        break;
                    }
                }
            }
            if (result == ERR.NOERROR)
            {
                // ParaSave is sent once, and only after every parameter was accepted.
                result = ParaSave();
            }
            return result;
        }

        //*****************************************************************
        //Name    : PortOpen
        //Outline : 通信ポートのオープン
        //
        //Return  : void
        //Note    : 
        //*****************************************************************
        public void PortOpen()
        {
            // Serial.Open applies the COM name from SerialSetting before opening and shows its own
            // message box on failure, so here the outcome is only recorded.
            if (port.Open() == true)
            {
                openflag = true;
            }
            else
            {
                openflag = false;
            }
        }

        //*****************************************************************
        //Name    : PortClose
        //Outline : 通信ポートのクローズ
        //
        //Return  : void
        //Note    : 
        //*****************************************************************
        /// <summary>
        /// ポートのクローズ
        /// </summary>
        public void PortClose()
        {
            // openflag is cleared, so later commands return -2 until the next PortOpen.
            port.Close();
            openflag = false;
        }

        //*****************************************************************
        //Name    : ParameterCheck
        //Outline : 設定値の範囲チェック
        //
        //Return  : 設定値範囲内
        //          true
        //          設定値範囲外
        //          false
        //Note    : 
        //*****************************************************************
        public bool ParameterCheck(string[] param)
        {
            // Starts true and is cleared by any failing range or ordering check; all checks still
            // run, so every problem is reported in the same pass.
            bool result = true;
            bool paramcheck;
            bool display_error = false;
            string errortext = string.Empty;
            string errortext2 = string.Empty;
            int i;
            int err_no = 0;
            // The upper bound for parameter 3 is read once from SerialSetting.SB_Machine when the
            // check starts.
            int iset_machine = SerialSetting.SB_Machine;

            //値範囲チェック
            for (i = 1; i <= 28; i++)
            {
                // Each index from 1 to 28 is checked on its own; indexes 4, 5 and 28 have no case
                // below, so they always pass.
                paramcheck = false;
                try
                {
                    switch (i)
                    {
                        case 1:
                            // Parameter 1 is a decimal from 1.0 to 15.0 inclusive, checked before
                            // ParaSet multiplies it by ten.
                            if (float.Parse(param[i]) < 1.0f || float.Parse(param[i]) > 15.0f)
                            {
                                paramcheck = true;
                            }
                            break;
                        case 2:
                            // Parameter 2 must be exactly 100.
                            if (int.Parse(param[i]) != 100)
                            {
                                paramcheck = true;
                            }
                            break;
                        case 3:
                            if (int.Parse(param[i]) < 0 || int.Parse(param[i]) > iset_machine)
                            {
                                paramcheck = true;
                            }
                            break;
                        case 6:
                        case 7:
                        case 8:
                        case 9:        //タブレット/スマホ/PC/モバイルの大電流
                        case 10:
                        case 11:
                        case 12:
                        case 13:       //タブレット/スマホ/PC/モバイルの中電流
                        case 14:
                        case 15:
                        case 16:
                        case 17:       //タブレット/スマホ/PC/モバイルの小電流
                            // Currents 6 to 17 must lie between 1 and the value of parameter 24;
                            // if parameter 24 is not a number, every one of them fails through the
                            // catch below. Example: with param[24] = "1800", "0" and "1801" fail
                            // while "1800" passes.
                            if (int.Parse(param[i]) < 1 || int.Parse(param[i]) > int.Parse(param[24]))
                            {
                                paramcheck = true;
                            }
                            break;
                        case 18:
                        case 19:
                        case 20:       //全充電/均等化充電完了/メンテナンス充電完了電流
                            // Indexes 18 to 20 accept 1 to 99; 22, 23, 25 and 27 accept 0 to 99,
                            // 21 accepts 100 to 9900, 24 accepts 0 to 1800 and 26 accepts 0 to
                            // 999, all inclusive.
                            if (int.Parse(param[i]) < 1 || int.Parse(param[i]) > 99)
                            {
                                paramcheck = true;
                            }
                            break;
                        case 21:       //全充電サイクル
                            if (int.Parse(param[i]) < 100 || int.Parse(param[i]) > 9900)
                            {
                                paramcheck = true;
                            }
                            break;
                        case 22:
                            if (int.Parse(param[i]) < 0 || int.Parse(param[i]) > 99)
                            {
                                paramcheck = true;
                            }
                            break;
                        case 23:      //過電流BIT
                            if (int.Parse(param[i]) < 0 || int.Parse(param[i]) > 99)
                            {
                                paramcheck = true;
                            }
                            break;
                        case 24:      //電流BIT
                            if (int.Parse(param[i]) < 0 || int.Parse(param[i]) > 1800)
                            {
                                paramcheck = true;
                            }
                            break;
                        case 25:      // PWM出力時間
                            if (int.Parse(param[i]) < 0 || int.Parse(param[i]) > 99)
                            {
                                paramcheck = true;
                            }
                            break;
                        case 26:      // /* USB切替スレッショルド */
                            if (int.Parse(param[i]) < 0 || int.Parse(param[i]) > 999)
                            {
                                paramcheck = true;
                            }
                            break;
                        case 27:      //FWリビジョン（参照のみ）
                            if (int.Parse(param[i]) < 0 || int.Parse(param[i]) > 99)
                            {
                                paramcheck = true;
                            }
                            break;
                    }
                }
                catch (Exception)
                {
                    // An empty, non-numeric or overlong entry fails its check like a value out
                    // of range.
                    paramcheck = true;
                }

                if (paramcheck == true)
                {
                    // Messages for the currents use a different numbering from the array: indexes
                    // 6 to 9 are shown as No.6, No.9, No.12 and No.15, indexes 10 to 13 as No.7,
                    // No.10, No.13 and No.16, and indexes 14 to 17 as No.8, No.11, No.14 and
                    // No.17; every other index keeps its own number.
                    switch (i)
                    {
                        case 6:
                            errortext += "No.6に正しい値が入力されていません\n";
                            break;
                        case 7:
                             errortext += "No.9に正しい値が入力されていません\n";
                            break;
                        case 8:
                            errortext += "No.12に正しい値が入力されていません\n";
                            break;
                        case 9:
                            errortext += "No.15に正しい値が入力されていません\n";
                            break;
                        case 10:
                            errortext += "No.7に正しい値が入力されていません\n";
                            break;
                        case 11:
                            errortext += "No.10に正しい値が入力されていません\n";
                            break;
                        case 12:
                            errortext += "No.13に正しい値が入力されていません\n";
                            break;
                        case 13:
                            errortext += "No.16に正しい値が入力されていません\n";
                            break;
                        case 14:
                            errortext += "No.8に正しい値が入力されていません\n";
                            break;
                        case 15:
                            errortext += "No.11に正しい値が入力されていません\n";
                            break;
                        case 16:
                            errortext += "No.14に正しい値が入力されていません\n";
                            break;
                        case 17:
                            errortext += "No.17に正しい値が入力されていません\n";
                            break;
                        default:
                            errortext += "No." + i.ToString() + "に正しい値が入力されていません\n";
                            break;
                    }
                    // Marks that the range message box is needed, separately from the ordering
                    // message box.
                    display_error = true;
                    result = false;
                }
            }

            //合わせこみ完了電流値連動チェック
            try
            {
                // For each device the three currents must strictly decrease from large to medium
                // to small: 30, 20, 10 passes, while 30, 30, 10 or 20, 30, 10 fails. Indexes 6, 10
                // and 14 appear in the message as No.6, No.7 and No.8.
                if (int.Parse(param[6]) <= int.Parse(param[10]) ||
                    int.Parse(param[10]) <= int.Parse(param[14]))
                {
                    result = false;
                    errortext2 += "タブレットの電流値(No.6/No.7/No.8)の値が適切でありません。\n";
                    // err_no ends up as the number of the last failing group and is only tested
                    // for being above zero.
                    err_no = 1;
                }

                if (int.Parse(param[7]) <= int.Parse(param[11]) ||
                    int.Parse(param[11]) <= int.Parse(param[15]))
                {
                    result = false;
                    errortext2 += "スマートフォンの電流値(No.9/No.10/No.11)の値が適切でありません。\n";
                    err_no = 2;
                }

                if (int.Parse(param[8]) <= int.Parse(param[12]) ||
                    int.Parse(param[12]) <= int.Parse(param[16]))
                {
                    result = false;
                    errortext2 += "PCタブレットの電流値(No.12/No.13/No.14)の値が適切でありません。\n";
                    err_no = 3;
                }

                if (int.Parse(param[9]) <= int.Parse(param[13]) ||
                    int.Parse(param[13]) <= int.Parse(param[17]))
                {
                    result = false;
                    errortext2 += "モバイルの電流値(No.15/No.16/No.17)の値が適切でありません。\n";
                    err_no = 4;
                }
            }
            catch (Exception)
            {
                // A current that is not a number has already been reported by the range check.
            }

            // Up to two message boxes appear, the range errors first and then the ordering errors,
            // which get a closing instruction appended.
            if (result == false)
            {
                if (display_error == true)
                {
                    MessageBox.Show(errortext, "設定範囲エラー", MessageBoxButton.OK, MessageBoxImage.Hand);
                    System.Console.WriteLine(errortext);
                }

                if (err_no > 0)
                {
                    errortext2 += "L > M > Sとなるように値を修正してください。";
                    MessageBox.Show(errortext2, "電流値設定エラー", MessageBoxButton.OK, MessageBoxImage.Hand);
                    System.Console.WriteLine(errortext2);
                }
            }

            return result;
        }

        /// <summary>
        /// システム時間を設定する
        /// </summary>
        public int SystimeSet()
        {
            string transtr;
            string[] responseparam;
            DateTime datetime1;
            int year;
            int month;
            int day;
            int week;
            int hour;
            int minute;
            int second;
            int retflag;


            if (openflag == false)
            {
                return ERR.NOOPEN;//Port Close
            }

            //Get time.
            datetime1 = DateTime.Now;
            year = datetime1.Year;
            month = datetime1.Month;
            day = datetime1.Day;
            // DayOfWeek counts from Sunday as 0, hence the added 1; Saturday is sent as 7.
            week = (int)datetime1.DayOfWeek + 1;      //1:Sun,2:Mon...
            hour = datetime1.Hour;
            minute = datetime1.Minute;
            second = datetime1.Second;

            // The year is sent unpadded and every other field as two digits, so a Monday at
            // 9:05:07 ends the line with ",2,09,05,07".
            transtr = "rtcs," + year.ToString() + "," +
                                month.ToString("D2") + "," +
                                day.ToString("D2") + "," +
                                week.ToString() + "," +
                                hour.ToString("D2") + "," +
                                minute.ToString("D2") + "," +
                                second.ToString("D2");
            if (port.Writeln(transtr) == false)   // Send from HOST
            {
                return ERR.CMDSEND;//Handshake Error
            }
            // Only the reply status is returned; the station sends no data back for this command
            // that is used here.
            retflag = ResponseWait(out responseparam);

            return retflag;
        }

        //*****************************************************************
        //Name    : sleepAsync
        //Outline : ミリ秒待機
        //
        //Return  : void 
        //
        //Note    : 
        //*****************************************************************
        private async void sleepAsync(int millisec)
        {
            // Being async void, the method returns to its caller at the first await, so a call
            // never delays the caller; only code placed after the await would wait.
            await System.Threading.Tasks.Task.Delay(millisec);

            return;
        }

    }

}
