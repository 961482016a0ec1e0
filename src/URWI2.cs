/*
 * Wraps the native urwi2usb.dll reader library so managed code can drive an RFID reader over USB:
 * connect and disconnect, read the reader version, send tag commands and drive the external LEDs.
 * Almost every tag command follows one path. The wrapper calls the native entry point with a null
 * response buffer. Only when that returns 0 does it ask the library for the length of the last
 * received frame, allocate a managed array of exactly that size and have the library copy the
 * frame into it. The frame is kept inside the native library between calls, so Initialize must
 * come first and Terminate last, and non-zero status codes are returned unchanged, with
 * URWI2Status giving names to some of them.
 */
namespace RALSABEX
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// The class has no fields, and every method forwards to static native entry points. All
    /// instances therefore share one native session, and which instance makes a call does not
    /// matter.
    /// </summary>
    public class URWI2
    {
        #region "API Import"
        /// <summary>
        /// Each private declaration binds one exported function of urwi2usb.dll by its entry point
        /// name. Most return an int status code that the public wrappers pass back unchanged. The
        /// byte[] arguments are marshaled as plain byte arrays.
        /// </summary>
        [DllImport("urwi2usb.dll", EntryPoint = "UI2_Initialize")]
        private static extern int UI2_Initialize();

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_Terminate")]
        private static extern int UI2_Terminate();

        /// <summary>
        /// Reports the length of the response frame the library holds from the last command. The
        /// wrappers use it to size the array they pass to UI2_GetRcvbuff2.
        /// </summary>
        [DllImport("urwi2usb.dll", EntryPoint = "UI2_GetRcvLength")]
        private static extern int UI2_GetRcvLength();

        /// <summary>
        /// Takes only the target array and no length argument, so the callers size the array from
        /// UI2_GetRcvLength before calling it.
        /// </summary>
        [DllImport("urwi2usb.dll", EntryPoint = "UI2_GetRcvbuff2")]
        private static extern void UI2_GetRcvbuff2(byte[] buff);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_GetUSBStatus")]
        private static extern int UI2_GetUSBStatus();

        /// <summary>
        /// Writes the version text into the StringBuilder it receives; ReadVer sets the builder's
        /// capacity before the call.
        /// </summary>
        [DllImport("urwi2usb.dll", EntryPoint = "UI2_ReadVer")]
        private static extern int UI2_ReadVer(StringBuilder lpVer);

        /// <summary>
        /// The wrappers pass null for lpResp and read the response afterwards through
        /// UI2_GetRcvLength and UI2_GetRcvbuff2.
        /// </summary>
        [DllImport("urwi2usb.dll", EntryPoint = "UI2_Inventory")]
        private static extern int UI2_Inventory(byte flag, byte AFI, byte masklen, byte[] mask, byte[] lpResp);

        /// <summary>
        /// Unlike the other tag commands, this one has no response buffer argument. Its wrapper
        /// therefore returns only the status code and fetches no frame.
        /// </summary>
        [DllImport("urwi2usb.dll", EntryPoint = "UI2_StayQuiet")]
        private static extern int UI2_StayQuiet(byte flag, byte[] UID);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_ReadSingleBlock")]
        private static extern int UI2_ReadSingleBlock(byte flag, byte[] UID, byte block, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_WriteSingleBlock")]
        private static extern int UI2_WriteSingleBlock(byte flag, byte[] UID, byte block, byte[] data, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_LockBlock")]
        private static extern int UI2_LockBlock(byte flag, byte[] UID, byte block, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_ReadMultipleBlocks")]
        private static extern int UI2_ReadMultipleBlocks(byte flag, byte[] UID, byte block, byte num, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_Select")]
        private static extern int UI2_Select(byte flag, byte[] UID, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_ResetToReady")]
        private static extern int UI2_ResetToReady(byte flag, byte[] UID, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_WriteAFI")]
        private static extern int UI2_WriteAFI(byte flag, byte[] UID, byte AFI, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_LockAFI")]
        private static extern int UI2_LockAFI(byte flag, byte[] UID, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_WriteDSFID")]
        private static extern int UI2_WriteDSFID(byte flag, byte[] UID, byte DSFID, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_LockDSFID")]
        private static extern int UI2_LockDSFID(byte flag, byte[] UID, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_GetSystemInformation")]
        private static extern int UI2_GetSystemInformation(byte flag, byte[] UID, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_GetMultipleBlockSecurityStatus")]
        private static extern int UI2_GetMultipleBlockSecurityStatus(byte flag, byte[] UID, byte block, byte num, byte[] lpResp);

        /// <summary>
        /// The single status byte selects the I/O request. The wrapper collects its reply the same
        /// way the tag commands do.
        /// </summary>
        [DllImport("urwi2usb.dll", EntryPoint = "UI2_Control")]
        private static extern int UI2_Control(byte status, byte[] lpResp);

        /// <summary>
        /// Takes the inventory selection arguments (AFI, masklen, mask) together with a starting
        /// block and a block count, all forwarded unchanged by InventoryRead.
        /// </summary>
        [DllImport("urwi2usb.dll", EntryPoint = "UI2_InventoryRead")]
        private static extern int UI2_InventoryRead(byte flag,byte mfgcode,byte AFI, byte masklen, byte[] mask, byte block, byte num, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_SetEAS")]
        private static extern int UI2_SetEAS(byte flag, byte mfgcode, byte[] UID, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_ResetEAS")]
        private static extern int UI2_ResetEAS(byte flag, byte mfgcode, byte[] UID, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_LockEAS")]
        private static extern int UI2_LockEAS(byte flag, byte mfgcode, byte[] UID, byte[] lpResp);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_EASAlarm")]
        private static extern int UI2_EASAlarm(byte flag, byte mfgcode, byte[] UID, byte[] lpResp);

        /// <summary>
        /// Switches who drives the LEDs. The other two LED entry points below are documented to act
        /// only in the mode this one selects.
        /// </summary>
        [DllImport("urwi2usb.dll", EntryPoint = "UI2_LedMode")]
        private static extern int UI2_LedMode(byte control);

        /// <summary>
        /// Receives one byte in which each bit stands for one LED; LedByte builds that byte from
        /// three booleans.
        /// </summary>
        [DllImport("urwi2usb.dll", EntryPoint = "UI2_LedByteOut")]
        private static extern int UI2_LedByteOut(byte Led);

        [DllImport("urwi2usb.dll", EntryPoint = "UI2_LedBitOut")]
        private static extern int UI2_LedBitOut(byte Led, byte control);
        #endregion

        /// <summary>
        /// Opens nothing; the device connection is made only by Initialize.
        /// </summary>
        public URWI2()
        {
        }

        /// <summary>
        /// The finalizer body is empty, so collecting an instance does not end the native session.
        /// Terminate has to be called explicitly.
        /// </summary>
        ~URWI2()
        {
        }

        /// <summary>
        /// デバイス接続
        /// </summary>
        ///
        /// <remarks>
        /// デバイスとの接続を行います。<br>
        /// 本メソッドはアプリケーション実行中に最初に呼ぶことを前提とし<br>
        /// 連続して呼ぶことはできません。<br>
        /// シーケンスとして <br>
        /// ①Initialize() <br>
        /// ②他メソッド呼び出し <br>
        /// ……最後に Terminate() ※アプリケーション終了時にのみ実施 <br>
        /// としてください。
        /// </remarks>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR
        /// </returns>
        public int Initialize()
        {
            // Returns the native result unchanged. The call-once rule in the remarks is not
            // checked here, so a repeated call goes straight to the library.
            return URWI2.UI2_Initialize();
        }
        /// <summary>
        /// デバイス接続解除
        /// </summary>
        ///
        /// <remarks>
        /// デバイスとの接続を解除します。<br>
        /// アプリケーション終了時に呼び出してください。
        /// </remarks>
        public void Terminate()
        {
            // The native return value is not passed on, so the caller gets no status from
            // disconnecting.
            URWI2.UI2_Terminate();
        }

        /// <summary>
        /// 直前にリードに成功したデータを受信
        /// </summary>
        ///
        /// <remarks>
        /// 直前に成功した通信のレスポンスフレーム全体をバッファに入れて返します。
        /// </remarks>
        /// <remarks>
        /// 本メソッドは各種通信処理が成功した後に呼んで下さい。
        /// </remarks>
        /// <param name="Resp">データへのポインタ</param>
        ///
        public void GetRcvbuff(out byte[] Resp)
        {
            int len;

            // Resp is an out parameter and must be assigned on every path; the next lines replace
            // it.
            Resp = null;

            // Unlike the command wrappers, this reads the held frame without checking any status.
            // The result is only meaningful right after a successful command, as the remarks
            // require. A reported length of 0 gives an empty array.
            len = URWI2.UI2_GetRcvLength();
            // The array is sized exactly to the reported length because UI2_GetRcvbuff2 takes no
            // size. For example, a reported length of 12 gives a 12-byte array that the next call
            // fills.
            Resp = new Byte[len];
            URWI2.UI2_GetRcvbuff2(Resp);
        }

        /// <summary>
        /// リーダバージョン取得
        /// </summary>
        ///
        /// <param name="v">リーダのバージョンを返却</param>
        ///
        /// <returns>0:正常終了</returns>
        public int ReadVer(ref string v)
        {
            Int32 code;
            // Capacity 256 gives the native call room to write the version text into the builder.
            StringBuilder s = new StringBuilder(256);

            s.Insert(0, 0);
            code = URWI2.UI2_ReadVer(s);
            // v is assigned only when the call returns 0. Because it is a ref parameter, on
            // failure the caller keeps the string it passed in.
            if (code == 0)
            {
                v = s.ToString();
            }
 
            return code;
        }

        /// <summary>
        /// インベントリコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="AFI">アプリケーションファミリー識別子</param>
        /// <param name="masklen">長さ</param>
        /// <param name="mask">マスキング指定数</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int Inventory(byte flag, byte AFI, byte masklen, byte[] mask
                            , out byte[] Resp)
        {
            Int32 code;
            Int32 len;
            
            code = 0;
            // Resp starts as null so the out parameter is assigned on the failure path. Callers
            // must check the return code before using Resp.
            Resp = null;

            // The response buffer argument is null and the frame is read back after success
            // instead. masklen and mask are forwarded unchecked, so keeping them consistent is up
            // to the caller.
            code = URWI2.UI2_Inventory(
                            flag            // フラグ
                           ,AFI             // アプリケーションファミリ識別子
                           ,masklen         // 長さ指定数
                           ,mask            // マスキング指定数は
                           ,null            // 受信データ：内部で確保
                           );

            // Only a 0 result fetches the frame; any other code leaves Resp null and is returned
            // unchanged. For example, a result of 1 (I2_NO_TAG in URWI2Status) returns 1 with Resp
            // == null.
            if (code == 0)
            {
                // The length query and the copy must follow the command with no other native
                // command in between, because both read the frame the library kept from that
                // command.
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// Stay Quietコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ：0x20固定</param>
        /// <param name="uid">UIDを指定</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int StayQuiet(byte flag, byte[] uid)
        {
            // The native code is returned directly and Resp does not exist here, so a caller that
            // wants the reply frame has to call GetRcvbuff.
            return URWI2.UI2_StayQuiet(flag, uid);
        }

        /// <summary>
        /// Read Single Blockコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ：0x20固定</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="block">リードする先頭ブロック番号</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int ReadSingleBlock(byte flag, byte[] uid, byte block
                                  , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // block selects the single block to read. On success, Resp holds the full frame from
            // UI2_GetRcvbuff2, not just the block contents.
            code = URWI2.UI2_ReadSingleBlock(flag, uid, block, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// Write Single Blockコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="block">書き込むブロック番号</param>
        /// <param name="data">書き込むデータ</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int WriteSingleBlock(byte flag, byte[] uid, byte block, byte[] data
                , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // data is forwarded as given, with no check of its length in this wrapper. On success,
            // Resp holds the reply frame for the write.
            code = URWI2.UI2_WriteSingleBlock(flag, uid, block, data, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// Lock Blockコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="block">Lockするブロック番号</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int LockBlock(byte flag, byte[] uid, byte block
            , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // block is forwarded unchanged. The same null-buffer, fetch-on-success pattern as
            // Inventory applies.
            code = URWI2.UI2_LockBlock(flag, uid, block, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// Read Multiple Blocksコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="block">リードする先頭ブロック番号</param>
        /// <param name="num">リードブロック数</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int ReadMultipleBlocks(byte flag, byte[] uid, byte block, byte num
                            , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // block and num are forwarded unchanged, with no range check here. On success, Resp
            // holds the whole reply frame covering the requested blocks.
            code = URWI2.UI2_ReadMultipleBlocks(flag, uid, block, num, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// Selectコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int Select(byte flag, byte[] uid
                            , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // uid identifies the tag to select. Resp is filled only when the native call returns
            // 0.
            code = URWI2.UI2_Select(flag, uid, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// Reset to Readyコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int ResetToReady(byte flag, byte[] uid
                            , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // Same pattern: a null response buffer, then on a 0 result the held frame is copied
            // into a new array of the reported length.
            code = URWI2.UI2_ResetToReady(flag, uid, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// Write AFIコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="afi">AFIを指定</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int WriteAFI(byte flag, byte[] uid, byte afi
            , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // afi is the single byte written to the tag. On failure, Resp stays null and the
            // native code is returned.
            code = URWI2.UI2_WriteAFI(flag, uid, afi, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;

        }

        /// <summary>
        /// Lock AFIコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int LockAFI(byte flag, byte[] uid
            , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // No value is sent besides flag and uid. Resp receives the reply frame only when the
            // call returns 0.
            code = URWI2.UI2_LockAFI(flag, uid, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;

        }

        /// <summary>
        /// Write DSFIDコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="dsfid">書き込むデータ</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int WriteDSFID(byte flag, byte[] uid, byte dsfid
                            , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // dsfid is the one byte written. The frame fetch below runs only when the call returns
            // 0.
            code = URWI2.UI2_WriteDSFID(flag, uid, dsfid, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// Lock DSFIDコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int LockDSFID(byte flag, byte[] uid
                            ,out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // Mirrors LockAFI for the DSFID byte. Resp stays null on any non-zero result.
            code = URWI2.UI2_LockDSFID(flag, uid, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// Get Multiple Block Security Statusコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="block">読み込む先頭ブロック番号</param>
        /// <param name="num">読み込むブロック数</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int GetMultipleBlockSecurityStatus(byte flag, byte[] uid, byte block, byte num
            , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // block and num give the range whose security status is requested, forwarded
            // unchanged. The reply frame is copied only on success.
            code = URWI2.UI2_GetMultipleBlockSecurityStatus(flag, uid, block, num, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// ControlIOコマンド
        /// </summary>
        ///
        /// <param name="io">入出力読み取りコマンド：0x11</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int Control(byte io, out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // Resp is still null at this point, so the native call gets a null response buffer
            // just like the other commands. The frame is fetched below on success.
            code = URWI2.UI2_Control(io, Resp);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// InventoryReadコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="mfgcode">Mfgcodeを指定</param>
        /// <param name="afi">アプリケーションファミリー識別子</param>
        /// <param name="masklen">長さ</param>
        /// <param name="mask">マスキング指定数</param>
        /// <param name="block">読み込む先頭ブロック番号</param>
        /// <param name="num">読み込むブロック数</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int InventoryRead(byte flag, byte mfgcode, byte afi,
                                 byte masklen, byte[] mask, 
                                 byte block, byte num, 
                                 out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // All eight arguments are passed straight through. On a 0 result, Resp holds the
            // single frame the library kept for this command.
            code = URWI2.UI2_InventoryRead(flag, mfgcode, afi, masklen, mask, block, num, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// SetEASコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="mfgcode">Mfgcode</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int SetEAS(byte flag, byte mfgcode, byte[] uid
                              , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // mfgcode and uid are forwarded unchanged. The fetch after a 0 result uses the same
            // length-then-copy order as the other wrappers.
            code = URWI2.UI2_SetEAS(flag, mfgcode, uid, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// ResetEASコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="mfgcode">Mfgcode</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int ResetEAS(byte flag, byte mfgcode, byte[] uid
                              , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // Same shape as SetEAS, calling the reset entry point instead.
            code = URWI2.UI2_ResetEAS(flag, mfgcode, uid, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// LockEASコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="mfgcode">Mfgcode</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int LockEAS(byte flag, byte mfgcode, byte[] uid
                              , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // Same shape as SetEAS, calling the lock entry point instead.
            code = URWI2.UI2_LockEAS(flag, mfgcode, uid, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// EASAlarmコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="mfgcode">Mfgcode</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int EASAlarm(byte flag, byte mfgcode, byte[] uid
                              , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // Same shape as SetEAS. On success, Resp holds whatever frame the native library kept
            // for this request.
            code = URWI2.UI2_EASAlarm(flag, mfgcode, uid, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// Get system informationコマンド
        /// </summary>
        ///
        /// <param name="flag">フラグ</param>
        /// <param name="uid">UIDを指定</param>
        /// <param name="Resp">受信データを返却</param>
        ///
        /// <returns>0:正常終了 -1超:RFIDチップエラーLock済等,～-100:USB通信ERR</returns>
        public int GetSystemInformation(byte flag, byte[] uid
                                       , out byte[] Resp)
        {
            Int32 code;
            Int32 len;

            code = 0;
            Resp = null;

            // Only flag and uid are sent. On a 0 result, the reply frame is copied into Resp.
            code = URWI2.UI2_GetSystemInformation(flag, uid, null);

            if (code == 0)
            {
                len = URWI2.UI2_GetRcvLength();
                Resp = new Byte[len];
                URWI2.UI2_GetRcvbuff2(Resp);
            }
            return code;
        }

        /// <summary>
        /// LED制御モード切替
        /// </summary>
        ///
        /// <param name="control">0:親機LED制御モード<br>1:本関数LED制御モード</param>
        ///
        /// <returns>0:正常終了</returns>
        public Int32 LedMode(byte control)
        {
            // Per the parameter documentation, 0 leaves the LEDs to the reader and 1 hands them to
            // LedByte and LedBitOut. The value is forwarded without checking.
            return URWI2.UI2_LedMode(control);
        }

        /// <summary>
        /// LED一斉点灯※UI2_LedMode1時のみ
        /// </summary>
        ///
        /// <param name="ready">外部READY LED</param>True:点灯
        /// <param name="good">外部GOOD LED</param>True:点灯
        /// <param name="error">外部BAD LED</param>True:点灯
        ///
        /// <returns>0:正常終了</returns>
        public Int32 LedByte(Boolean ready, Boolean good, Boolean error)
        {
            // Start with all bits clear so any LED not requested is sent as off.
            byte led = 0;

            if (ready)
            {
                // READY maps to 0x04, GOOD to 0x02 and BAD (the error flag) to 0x01. For example,
                // ready=true, good=false, error=true gives 0x04 | 0x01 = 0x05.
                led |= 0x04;
            }
            if (good)
            {
                led |= 0x02;
            }
            if (error)
            {
                led |= 0x01;
            }
            // The whole byte goes out in one call, so all three LEDs are set together. The summary
            // limits this to the mode chosen by LedMode(1).
            return URWI2.UI2_LedByteOut(led);
        }

        /// <summary>
        /// LED個別点灯※UI2_LedMode時のみ
        /// </summary>
        ///
        /// <param name="Led">点灯LED指定(READY、GOOD、BADのみ）</param>
        /// <param name="control">点灯制御<br>
        /// 0:LED文字色と反対palが出力<br>
        /// 0非:LED本来の文字色が出力</param> 
        ///
        /// <returns>0:正常終了</returns>
        public Int32 LedBitOut(byte Led, byte control)
        {
            // Led and control are forwarded unchanged. Unlike LedByte, no bit mapping is done
            // here, so the caller supplies the native LED code directly.
            return URWI2.UI2_LedBitOut(Led, control);
        }

        /// <summary>
        /// USB経由送受信・エラーコード
        /// </summary>
        /// <list type="table">
        /// <item><term>0</term><description>I2_OK(正常)</description></item>
        /// <item><term>1</term><description>I2_NO_TAG(応答なし)</description></item>
        /// <item><term>2</term><description>I2_CRCERR(CRCエラー)</description></item>
        /// <item><term>3</term><description>I2_COLLERR(衝突発生)</description></item>
        /// <item><term>7</term><description>I2_FRAMINGERR(フレーム化け)</description></item>
        /// <item><term>-70</term><description>I1_TIMEOUT(タイムアウト)</description></item>
        /// <item><term>-110</term><description>ERR_COMM_RCVDATA(受信データ異常)</description></item>
        /// <item><term>-111</term><description>ERR_COMM_PIPE(パイプ異常))</description></item>
        /// <item><term>-112</term><description>ERR_COMM_TIMEOUT(アプリ側のタイムアウト)</description></item>
        /// <item><term>-113</term><description>ERR_COMM_NACK(不正パラメータ）</description></item>
        /// </list>
        public enum URWI2Status
        {
            /// <summary>
            /// I2_OK(正常)
            /// </summary>
            [System.ComponentModel.Description("I2_OK")]
            I2_NO_ERR = 0,

            /// <summary>
            /// I2_NO_TAG(応答なし)
            /// </summary>
            [System.ComponentModel.Description("I2_NO_TAG")]
            I2_NO_TAG = 1,
            
            /// <summary>
            /// I2_CRCERR(CRCエラー)
            /// </summary>
            [System.ComponentModel.Description("ICカード・タグ通信CRCエラー ")]
            I2_CRCERR = 2,

            /// <summary>
            /// I2_COLLERR(衝突発生)
            /// </summary>
            [System.ComponentModel.Description("ICカード・タグ衝突発生")]
            I2_COLLERR = 3,

            /// <summary>
            /// I2_FRAMINGERR(フレーム化け)
            /// </summary>
            [System.ComponentModel.Description("ICカード・タグ通信フォーマットエラー")]
            I2_FRAMINGERR = 7,

            /// <summary>
            /// I1_TIMEOUT(ASICタイムアウト)
            /// </summary>
            [System.ComponentModel.Description("ASICタイムアウト")]
            I1_TIMEOUT = -70,

            /// <summary>
            /// ERR_COMM_RCVDATA(受信データ異常)
            /// </summary>
            ERR_COMM_RCVDATA = -110,

            /// <summary>
            /// ERR_COMM_PIPE(パイプ異常))
            /// </summary>
            ERR_COMM_PIPE = -111,

            /// <summary>
            /// ERR_COMM_TIMEOUT(アプリ側のタイムアウト)
            /// </summary>
            [System.ComponentModel.Description("ERR_COMM_TIMEOUT")]
            ERR_COMM_TIMEOUT = -112,

            /// <summary>
            /// ERR_COMM_NACK(不正パラメータ）
            /// </summary>
            ERR_COMM_NACK = -113
        }

    }
}
