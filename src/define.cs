using System;

namespace SBSettingApp
{
    /// <summary>
    /// 定数値の定義クラス
    /// int / String 型とか固定長の定義
    /// 設定値が変わったら、ここの値を変える
    /// </summary>
    static class CONST
    {
        /// <summary>
        /// Received data beyond this many characters is not treated as valid.
        /// </summary>
        public const int MAXREADLINE = 64;          // 固定長バッファで読み取った部分で有効と扱う最大長さ
        /// <summary>
        /// Number of setting values exchanged with the device; raise it when a field is added.
        /// </summary>
        public const int SB_PARAMETER_NUM = 29;     // 設定値数(デバイスを使う場合はその分を足す)

        /// <summary>
        /// Response status strings the device sends; compared as exact text.
        /// </summary>
        public const string CMD_RESPONSECODE_OK = "OK";      // コマンドのステータス - OK - 処理が完了した
        public const string CMD_RESPONSECODE_NG = "NG";      // コマンドのステータス - NGの1パターン
        public const string CMD_RESPONSECODE_ER = "ER";      // コマンドのステータス - エラー
    }

    /// <summary>
    /// 取得した文字列の判定用の定数値定義クラス
    /// String 型の値はここに定義する
    /// </summary>
    static class CONST2
    {
        /// <summary>
        /// Marker string that reports a receive failure in place of real data.
        /// </summary>
        public const string READERROR = "<<ERROR>>";    // データ受信エラー文
    }

    /// <summary>
    /// エラー値用定数値定義クラス
    /// 「0」以外をエラー値にしておけば判定できる
    /// </summary>
    static class ERR
    {
        /// <summary>
        /// Only zero means success; every failure code is negative, so callers compare against
        /// NOERROR alone.
        /// </summary>
        public const int NOERROR = 0;                   // エラーなし
        public const int CMDSTATUS = -1;                // コマンドのステータスがエラー以外[NG]
        public const int NOOPEN = -2;                   // シリアルポートがオープンしていない
        public const int CMDSEND = -3;                  // コマンド送信エラー
        public const int CMDRESPONSE = -4;              // コマンドの受理応答エラー
        public const int OVERFLOW = -5;                 // 配列オーバーフロー
        public const int TIMEOUT = -6;                  // COMリードタイムアウト
    }
}
