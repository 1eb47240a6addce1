/*
 * Wraps System.IO.Ports.SerialPort for line-based text exchange at a fixed 9600 baud, no parity, 8
 * data bits and one stop bit, with CRLF line endings and a 1000 ms read timeout. Open re-applies
 * the COM name from SerialSetting through SerialSet just before opening, and a private flag set by
 * Open and cleared by Close gates Writeln, Readln and Close. Readln turns any read failure into
 * CONST2.READERROR, so callers compare strings instead of catching exceptions.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace SBSettingApp
{
    internal class Serial
    {
        /// <summary>
        /// Used as SerialPort.NewLine, so WriteLine appends CRLF and ReadLine returns each line
        /// with CRLF removed.
        /// </summary>
        private const string NEWLINE = "\r\n";
        /// <summary>
        /// Read timeout in milliseconds applied to the port.
        /// </summary>
        private const int TIMEOUT = 1000;

        private SerialPort port;
        /// <summary>
        /// These instance properties are set only by Initialize; the actual port setup reads
        /// SerialSetting and fixed values instead.
        /// </summary>
        public string selectedCOM { get; set; }        //COM Port Number
        public int baudrate { get; set; }              //Baudrate
        public System.IO.Ports.Parity parity { get; set; } //Parity
        public int databits { get; set; }              //Data Bits
        public System.IO.Ports.StopBits stopbits { get; set; }    //StopBits
        /// <summary>
        /// True between a successful Open and Close; a second Close returns false without touching
        /// the port.
        /// </summary>
        private bool openflag;

        //*****************************************************************
        //Name    : Serial
        //Outline : コンストラクタ
        //
        //Return  : 
        //Note    : 
        //*****************************************************************
        public Serial()
        {
            // Falls back to COM1 while no port has been chosen in SerialSetting.
            if (SerialSetting.selectedCOM == null)
            {
                port = new SerialPort("COM1", 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
            }
            else
            {
                port = new SerialPort(SerialSetting.selectedCOM, 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
            }
            port.NewLine = NEWLINE;
            port.ReadTimeout = TIMEOUT;


        }

        //*****************************************************************
        //Name    : Initialize()
        //Outline : 変数の初期化
        //
        //Return  : 
        //Note    : 
        //*****************************************************************
        public void Initialize()
        {
            selectedCOM = "COM1";
            baudrate = 9600;
            parity = System.IO.Ports.Parity.None;
            databits = 8;
            stopbits = System.IO.Ports.StopBits.One;
            // The old port is closed before being replaced; the new default-constructed port gets
            // its name and framing from SerialSet on the next Open.
            Close();
            port = new SerialPort();
            port.NewLine = NEWLINE;
            port.ReadTimeout = TIMEOUT;
        }

        //*****************************************************************
        //Name    : Setting()
        //Outline : 処理なし
        //
        //Return  : 
        //Note    : 
        //*****************************************************************
        public void Setting()
        {
       
        }

        //*****************************************************************
        //Name    : Serial::Open()
        //Outline : COMPORT Open処理
        //Return  
        //Note    : 
        //*****************************************************************
        public bool Open()
        {

            // Applies the current SerialSetting port name right before opening, so a COM change
            // made after construction takes effect; its return value is not checked.
            SerialSet();

            try
            {
                //COMポートを開く
                port.Open();
                openflag = true;
            }
            catch (Exception)
            {
                // Any open failure, such as a missing or busy port, shows a message naming the
                // port and leaves openflag unchanged.
                MessageBox.Show("Error: " + SerialSetting.selectedCOM + "cannot open.");
                return false;
            }

            return true;
        }

        //*****************************************************************
        //Name    : Serial::Poll
        //Outline : 常に通信可能として true を返す
        //
        //Return  : bool  true: 成功
        //Note    : 
        //*****************************************************************
        public bool Poll()
        {
            return true;
        }

        //*****************************************************************
        //Name    : Serial::Writeln()
        //Outline : メッセージ送信
        //
        //Return  : bool  false: 失敗、true: 成功
        //Note    : 
        //*****************************************************************
        public bool Writeln(string str)
        {
            // Writing on a port this instance has not opened reports failure without raising an
            // exception.
            if (openflag == false)
            {
                return false;
            }
            int cnt;

            //Poll
            for (cnt = 0; cnt < TIMEOUT; cnt++)
            {
            }
            //送信処理
            try
            {
                // WriteLine appends the CRLF NewLine, and any exception from the write is turned
                // into false.
                this.port.WriteLine(str);
                Console.WriteLine("WriteLine = " + str);

            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        //*****************************************************************
        //Name    : Serial::Readln()
        //Outline : メッセージ受信
        //
        //Return  : string  受信文字列、Error時は"<<ERROR>>"
        //
        //Note    : 
        //*****************************************************************
        public string Readln()
        {
            string strtmp = CONST2.READERROR;

            if (openflag == false)
            {
                return CONST2.READERROR;
            }
            try
            {
                // Blocks until a CRLF-terminated line arrives or 1000 ms pass, in which case the
                // TimeoutException is caught below.
                strtmp = port.ReadLine();
                Console.WriteLine(strtmp);

            }
            catch (Exception)
            {
                strtmp = CONST2.READERROR;
            }

            return strtmp;
        }

        //*****************************************************************
        //Name    : Serial::Close()
        //Outline : COMPORT Close処理
        //Return  
        //Note    : 
        //*****************************************************************
        public bool Close()
        {
            // Close is skipped when the port was never opened through this instance.
            if (openflag == false)
            {
                return false;
            }
            port.Close();
            openflag = false;
            return true;
        }

        //*****************************************************************
        //Name    : Serial::SerialSet()
        //Outline : Serial Port統一設定
        //Return  : 
        //Note    : 
        //*****************************************************************
        public bool SerialSet()
        {
            try
            {
                // Setting PortName throws for a null name or while the port is open; the catch
                // then returns false and the fields after it stay as they were.
                port.PortName = SerialSetting.selectedCOM;
                port.BaudRate = 9600;   //選択肢なしのため固定値  
                port.Parity = System.IO.Ports.Parity.None;  //選択肢なしのため固定値                              
                port.DataBits = 8;
                port.StopBits = System.IO.Ports.StopBits.One;

            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
