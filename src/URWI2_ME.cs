using System;

namespace RALSABEX{
    /// <summary>
    /// ME1対応用URWI２ライブラリ
    /// </summary>
    public class URWI2_ME{
#region 通信状態
        /// <summary>
        /// Static, so every URWI2_ME instance shares one device handle. A second successful
        /// Initialize from any instance replaces it for all of them.
        /// </summary>
        static private int hURW;
        /// <summary>
        /// Return codes from the native layer. 0 is success, and every wrapper tests for exactly 0.
        /// The small positive values are tag-side results and the negative ones are driver or
        /// communication results. Values are not contiguous, so a code outside this list can still
        /// come back.
        /// </summary>
        public enum URWI2Status{
            /// <summary>
            /// The Description text serves as the message for the code. Some members have no
            /// Description, so anything reading it must handle a missing attribute.
            /// </summary>
            [System.ComponentModel.Description("I2_OK")]
            I2_NO_ERR       =  0,
            [System.ComponentModel.Description("I2_NO_TAG")]
            I2_NO_TAG       =  1,
            [System.ComponentModel.Description("ICカード・タグ通信CRCエラー ")]
            I2_CRCERR       = 2,
            [System.ComponentModel.Description("ICカード・タグ衝突発生")]
            I2_COLLERR      = 3,
            [System.ComponentModel.Description("ICカード・タグ通信フォーマットエラー")]
            I2_FRAMINGERR   = 7,
            [System.ComponentModel.Description("ASICタイムアウト")]
            I1_TIMEOUT      = -70,
            ERR_COMM_RCVDATA = -110,
            ERR_COMM_PIPE = -111,
            [System.ComponentModel.Description("ERR_COMM_TIMEOUT")]
            ERR_COMM_TIMEOUT = -112,
            ERR_COMM_NACK = -113,
        }
#endregion
        
#region URWI2_ME()
        /// <summary>
        /// No setup is done here. The device is opened only by Initialize.
        /// </summary>
        public URWI2_ME(){
        }
        /// <summary>
        /// The finalizer releases nothing. The device stays open until Terminate is called, and
        /// since the handle is static, collecting one instance never affects the others.
        /// </summary>
        ~URWI2_ME(){
        }
#endregion

#region DLLImport       
#region ドライバー層(通信処理)

        /// <summary>
        /// USBデバイスの接続を確認する
        /// </summary>
        /// <param name="h">URWデバイスオブジェクトのハンドル</param>
        /// <returns>処理結果</returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_Initialize(IntPtr ph);
        
        /// <summary>
        /// デバイスオブジェクトの削除
        /// </summary>
        /// <param name="h">デバイスのハンドル</param>
        /// <returns>処理結果</returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_Terminate(int h);
        
        /// <summary>
        /// 応答の長さ
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <returns>応答の長さ</returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_GetRcvLength(int h);

        /// <summary>
        /// URWから返信されたデータ本体＋２Byteを取得する
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="buff">受信したバッファ</param>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private void URWI2_GetRcvbuff2(int h, byte[] buff);
        
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_GetUSBStatus(int h);
        
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_ReadVer(int h, System.Text.StringBuilder lpVer);
#endregion

#region アプリーケーション層(命令の生成、ビットレート、インバータリ、Chksum計算、パリティチェック処理、コマンドの送信)

        #region ■ Type A
        /// <summary>
        /// ISO Type A Inventory
        /// ISO14443Aで定義されているInventoryフォーマットです。
        /// ISO14443Type AのInventoryコマンドはAntiSelect（ANTICOLLISION　Command 1）
        /// ですが本コマンドは開始bit,終了bitは使用せずTyep Bと同じパラメータ数で使用できます。
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_Inventory(int h, byte flag, byte AFI, byte masklen, byte[] mask, byte[] lpResp);

        /// <summary>
        /// ISO Type A StayQuiet
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="Resp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_StayQuiet(int h, byte flag, byte[] UID);

        /// <summary>
        /// ISO Type A ReadSingleBlock
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="Resp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_ReadSingleBlock(int h, byte flag, byte[] UID, byte block, byte[] lpResp);

        /// <summary>
        /// ISO Type A WriteSingleBlock
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="lpResp">レスポンスのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_WriteSingleBlock(int h, byte flag, byte[] UID, byte block, byte[] data, byte[] lpResp);
        
        /// <summary>
        /// LockBlock
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="Resp">レスポンスのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_LockBlock(int h, byte flag, byte[] UID, byte block, byte[] lpResp);
        
        /// <summary>
        /// ReadMultipleBlock
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="lpResp">レスポンスのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_ReadMultipleBlocks(int h, byte flag, byte[] UID, byte block, byte num, byte[] lpResp);

        /// <summary>
        /// ISO Type A Select
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="UID">UID</param>
        /// <param name="Resp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_Select(int h, byte flag, byte[] UID, byte[] lpResp);
        
        /// <summary>
        /// ISO Type A ResetToReady
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="UID">UID</param>
        /// <param name="Resp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_ResetToReady(int h, byte flag, byte[] UID, byte[] lpResp);
        
        /// <summary>
        /// ISO Type A WriteAFI
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="afi">AFI</param>
        /// <param name="UID">UID</param>
        /// <param name="Resp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_WriteAFI(int h, byte flag, byte[] UID, byte AFI, byte[] lpResp);
        
        /// <summary>
        /// ISO Type A LockAFI
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="UID">UID</param>
        /// <param name="Resp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_LockAFI(int h, byte flag, byte[] UID, byte[] lpResp);
        
        /// <summary>
        /// ISO Type A WriteDSFID
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="dsfid">DSFID</param>
        /// <param name="UID">UID</param>
        /// <param name="Resp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_WriteDSFID(int h, byte flag, byte[] UID, byte DSFID, byte[] lpResp);
        
        /// <summary>
        /// ISO Type A LockDSFID
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="UID">UID</param>
        /// <param name="Resp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_LockDSFID(int h, byte flag, byte[] UID, byte[] lpResp);
        
        /// <summary>
        /// ISO Type A GetSystemInformation
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="UID">UID</param>
        /// <param name="Resp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_GetSystemInformation(int h, byte flag, byte[] UID, byte[] lpResp);
        
        /// <summary>
        /// ISO Type A GetMultipleBlockSecurityStatus
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="UID">UID</param>
        /// <param name="block">ブロック番号</param>
        /// <param name="num">ブロック数</param>
        /// <param name="lpResp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_GetMultipleBlockSecurityStatus(int h, byte flag, byte[] UID, byte block, byte num, byte[] lpResp);
#endregion
        #region ■ Type B
        /// <summary>
        /// ISO Type B Control（IO設定）
        /// アンテナポートのＩＯ設定を行います。
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="status">設定する状態</param>
        /// <param name="Resp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_Control(int h, byte status, byte[] lpResp);
#endregion
        #region ■ Type V
        /// <summary>
        /// ISO Type V InventoryRead
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="mfgcode">MFGコード</param>
        /// <param name="AFI">AFI</param>
        /// <param name="masklen">マスク長</param>
        /// <param name="mask">マスク</param>
        /// <param name="block">開始ブロック番号</param>
        /// <param name="num">ブロック数</param>
        /// <param name="lpResp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_InventoryRead(int h, byte flag, byte mfgcode, byte AFI, byte masklen, byte[] mask, byte block, byte num, byte[] lpResp);
        
        /// <summary>
        /// ISO Type V SetEAS
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="mfgcode">MFGコード</param>
        /// <param name="UID">UID</param>
        /// <param name="lpResp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_SetEAS(int h, byte flag, byte mfgcode, byte[] UID, byte[] lpResp);
        
        /// <summary>
        /// ISO Type V ResetEAS
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="mfgcode">MFGコード</param>
        /// <param name="UID">UID</param>
        /// <param name="lpResp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_ResetEAS(int h, byte flag, byte mfgcode, byte[] UID, byte[] lpResp);
        
        /// <summary>
        /// ISO Type V LockEAS
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="mfgcode">MFGコード</param>
        /// <param name="UID">UID</param>
        /// <param name="lpResp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_LockEAS(int h, byte flag, byte mfgcode, byte[] UID, byte[] lpResp);
        
        /// <summary>
        /// ISO Type V EASAlarm
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="flag">フラグ</param>
        /// <param name="mfgcode">MFGコード</param>
        /// <param name="UID">UID</param>
        /// <param name="lpResp">受信データのポインタ</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_EASAlarm(int h, byte flag, byte mfgcode, byte[] UID, byte[] lpResp);
#endregion

#region 装置'&' LEDコントロールコマンド

        /// <summary>
        /// LEDモード設定コマンド
        /// LED設定を切り替えます。
        /// LED Rがready表示になります。 
        /// LED Rがready表示のとき、LED G, LED Y, LED Rはコントローラから操作できます。 
        /// その他のモードのときLED G, LED Y, LED R設定コマンドで設定した点灯状態になります。 
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="control">【0】 ready表示 【1】 ready消灯 【2】 常時点灯 【3】 点滅</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_LedMode(int h, byte control);

        /// <summary>
        /// LED Readyコマンド
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="Led">0 LEDをOFF 1 LEDをON 2 高周波出力し、Grで処理中を確認 3 高周波出力し、Readyで処理中を確認</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_LedByteOut(int h, byte Led);
        
        /// <summary>
        /// LEDBitコマンド
        /// </summary>
        /// <param name="h">デバイスオブジェクトのハンドル</param>
        /// <param name="Led">LED番号：【2】Ready 【1】Good（緑） 【0】Error（赤）</param>
        /// <param name="control">設定する状態：【0】消灯 【1】点灯 【2】点滅1 【3】点滅2</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("urwi2usb.dll")]
        static extern private int URWI2_LedBitOut(int h, byte Led, byte control);
#endregion
#endregion
#endregion

#region Public Method(Driver)
        /// <summary>
        /// URWデバイスの接続を確認する
        /// </summary>
        /// <returns>処理結果</returns>
        public unsafe int Initialize(){
            int h;
            // The native call writes the device handle through this pointer into the stack local
            // h. This is why the method is unsafe and the project needs unsafe code enabled.
            IntPtr ptr = new IntPtr(&h);
            int rc = URWI2_Initialize(ptr);
            // The handle is stored only on success. A failed Initialize keeps hURW, so the device
            // opened earlier can still be used and terminated.
            if(rc == 0){
                hURW = h;
            }
            return rc;
        }
        
        public void Terminate(){
            // hURW keeps its value after this call. Only a successful Initialize replaces it.
            URWI2_Terminate(hURW);
        }
#endregion
#region Driver

        /// <summary>
        /// This fetches the reply of the last command on hURW, sized by GetRcvLength. Unlike the
        /// command wrappers it checks no status, so it returns whatever reply the handle currently
        /// holds.
        /// </summary>
        public void GetRcvbuff(out byte[] Resp){
            Resp = null;
            int len = URWI2_GetRcvLength(hURW);
            Resp = new byte[len];
            URWI2_GetRcvbuff2(hURW, Resp);
        }
        
        public int ReadVer(ref string v){
            int rc = 0;
            // The builder is marshalled as a writable buffer. Its capacity of 256 bounds how much
            // version text the native side can return.
            System.Text.StringBuilder s = new System.Text.StringBuilder(256);
            s.Insert(0, 0);
            rc = URWI2_ReadVer (hURW, s);
            
            // v is assigned only on success. On any nonzero rc the caller's string is left
            // unchanged.
            if(rc == 0){
                v = s.ToString();
            }
            
            return rc;
        }
#endregion
#region Application(ISO) Type A Type B Type V
/// <summary>
/// ■ Type A
/// </summary>
/// <returns></returns>
        public int Inventory(byte flag, byte AFI, byte masklen, byte[] mask, out byte[] Resp){
            int status = 0;
            Resp = null;
            // A null response pointer is passed, so nothing is written here. The reply is
            // collected afterwards through GetRcvLength and GetRcvbuff2.
            status = URWI2_Inventory(hURW, flag, AFI, masklen, mask, null);
            if(status == 0){
                // These reads take only the handle, so they return the reply held for it. Any
                // other command sent on the shared hURW between the call above and this point
                // would take its place.
                int len = URWI2_GetRcvLength(hURW);
                // The array is sized from the reported length. A length of 0 gives an empty array,
                // not null, and a negative length makes the allocation throw OverflowException.
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            // Resp stays null on any nonzero status, so callers must check the return value before
            // touching Resp.
            return status;
        }
        
        /// <summary>
        /// StayQuiet is the only tag command here that fetches no reply buffer. The caller gets the
        /// status code alone.
        /// </summary>
        public int StayQuiet(byte flag, byte[] uid){
            return URWI2_StayQuiet(hURW, flag, uid);
        }
        
        /// <summary>
        /// Same reply flow as Inventory. Resp is filled only when the status is 0.
        /// </summary>
        public int ReadSingleBlock(byte flag, byte[] uid, byte block, out byte[] Resp){
            int status = 0;
            Resp = null;
            status = URWI2_ReadSingleBlock(hURW, flag, uid, block, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        /// <summary>
        /// data is handed to the native side as is. Its length is not checked here against the
        /// tag's block size.
        /// </summary>
        public int WriteSingleBlock(byte flag, byte[] uid, byte block, byte[] data, out byte[] Resp){
            int status = 0;
            Resp = null;
            status = URWI2_WriteSingleBlock(hURW, flag, uid, block, data, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        public int LockBlock(byte flag, byte[] uid, byte block, out byte[] Resp){
            int status = 0;
            Resp = null;
            // Locking is a write to the tag. The wrapper adds no confirmation step before it.
            status = URWI2_LockBlock(hURW, flag, uid, block, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        /// <summary>
        /// block and num are bytes, so the starting block and the count are each limited to 0 to
        /// 255. Nothing here checks that they fit the tag.
        /// </summary>
        public int ReadMultipleBlocks(byte flag, byte[] uid, byte block, byte num, out byte[] Resp){
            int status = 0;
            Resp = null;
            status = URWI2_ReadMultipleBlocks(hURW, flag, uid, block, num, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        public int Select(byte flag, byte[] uid, out byte[] Resp){
            int status = 0;
            Resp = null;
            status = URWI2_Select(hURW, flag, uid, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        public int ResetToReady(byte flag, byte[] uid, out byte[] Resp){
            int status = 0;
            Resp = null;
            status = URWI2_ResetToReady(hURW, flag, uid, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        /// <summary>
        /// afi is passed straight to the native WriteAFI. The reply is read after a zero status.
        /// </summary>
        public int WriteAFI(byte flag, byte[] uid, byte afi, out byte[] Resp){
            int status = 0;
            Resp = null;
            status = URWI2_WriteAFI(hURW, flag, uid, afi, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        public int LockAFI(byte flag, byte[] uid, out byte[] Resp){
            int status = 0;
            Resp = null;
            // Like LockBlock, this sends the lock at once once called. The reply is read only on
            // success.
            status = URWI2_LockAFI(hURW, flag, uid, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        /// <summary>
        /// dsfid is passed straight to the native WriteDSFID. The reply is read after a zero
        /// status.
        /// </summary>
        public int WriteDSFID(byte flag, byte[] uid, byte dsfid, out byte[] Resp){
            int status = 0;
            Resp = null;
            status = URWI2_WriteDSFID(hURW, flag, uid, dsfid, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        public int LockDSFID(byte flag, byte[] uid, out byte[] Resp){
            int status = 0;
            Resp = null;
            // Same flow as LockAFI, with the reply read only on a zero status.
            status = URWI2_LockDSFID(hURW, flag, uid, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        /// <summary>
        /// block and num follow the same byte limits as ReadMultipleBlocks. The reply is fetched
        /// only on status 0.
        /// </summary>
        public int GetMultipleBlockSecurityStatus(byte flag, byte[] uid, byte block, byte num, out byte[] Resp){
            int status = 0;
            Resp = null;
            status = URWI2_GetMultipleBlockSecurityStatus(hURW, flag, uid, block, num, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        /// <summary>
        /// ■ Type B
        /// </summary>
        /// <param name="io"></param>
        /// <param name="Resp"></param>
        /// <returns></returns>
        public int Control(byte io, out byte[] Resp){
            int status = 0;
            Resp = null;
            // Resp was set to null just above, so the native call gets a null response pointer,
            // the same as the other commands. The reply is read after a zero status.
            status = URWI2_Control(hURW, io, Resp);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp); 
            }
            return status;
        }
        /// <summary>
        /// ■ Type V
        /// </summary>
        /// <returns></returns>
        public int InventoryRead(byte flag, byte mfgcode, byte afi, byte masklen, byte[] mask, byte block, byte num, out byte[] Resp){
            int status = 0;
            Resp = null;
            status = URWI2_InventoryRead(hURW, flag, mfgcode, afi, masklen, mask, block, num, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        public int SetEAS(byte flag, byte mfgcode, byte[] uid, out byte[] Resp){
            int status = 0;
            Resp = null;
            status = URWI2_SetEAS(hURW, flag, mfgcode, uid, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        public int ResetEAS(byte flag, byte mfgcode, byte[] uid, out byte[] Resp){
            int status = 0;
            Resp = null;
            status = URWI2_ResetEAS(hURW, flag, mfgcode, uid, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        public int LockEAS(byte flag, byte mfgcode, byte[] uid, out byte[] Resp){
            int status = 0;
            Resp = null;
            // Same flow as SetEAS and ResetEAS. The reply is read only on a zero status.
            status = URWI2_LockEAS(hURW, flag, mfgcode, uid, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        public int EASAlarm(byte flag, byte mfgcode, byte[] uid, out byte[] Resp){
            int status = 0;
            Resp = null;
            status = URWI2_EASAlarm(hURW, flag, mfgcode, uid, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
        
        public int GetSystemInformation(byte flag, byte[] uid, out byte[] Resp){
            int status = 0;
            Resp = null;
            status = URWI2_GetSystemInformation(hURW, flag, uid, null);
            if(status == 0){
                int len = URWI2_GetRcvLength(hURW);
                Resp = new byte[len];
                URWI2_GetRcvbuff2(hURW, Resp);
            }
            return status;
        }
#endregion

#region LED制御

        /// <summary>
        /// LEDモード設定コマンド
        /// LED設定を切り替えます。
        /// LED Rがready表示になります。 
        /// LED Rがready表示のとき、LED G, LED Y, LED Rはコントローラから操作できます。 
        /// その他のモードのときLED G, LED Y, LED R設定コマンドで設定した点灯状態になります。 
        /// </summary>
        /// <param name="control">【0】 ready表示 【1】 ready消灯 【2】 常時点灯 【3】 点滅</param>
        /// <returns></returns>
        public int LedMode(byte control){
            // control is passed through unchecked. Per the description above, only 0 to 3 have a
            // meaning.
            return URWI2_LedMode(hURW, control);
        }
        
        /// <summary>
        /// LED Readyコマンド
        /// </summary>
        /// <param name="ready">Ready</param>
        /// <param name="good">Good</param>
        /// <param name="error">Error</param>
        /// <returns></returns>
        public int LedByte(bool ready, bool good, bool error){
            // Bit layout matches the LED numbers used by LedBitOut: bit 2 is Ready, bit 1 is Good,
            // bit 0 is Error. For example, ready and error give 0b101 = 5, all three give 7, and
            // none gives 0.
            byte Led = 0;
            if(ready)
                Led |= 1 << 2;
            if(good)
                Led |= 1 << 1;
            if(error)
                Led |= 1 << 0;
            
            return URWI2_LedByteOut(hURW, Led);
        }
        
        /// <summary>
        /// LEDBitコマンド
        /// </summary>
        /// <param name="Led">LED番号：【2】Ready 【1】Good（緑） 【0】Error（赤）</param>
        /// <param name="control">設定する状態：【0】消灯 【1】点灯 【2】点滅1 【3】点滅2</param>
        /// <returns></returns>
        public int LedBitOut(byte Led, byte control){
            // Led and control are passed through unchecked. Led takes 0 to 2 and control takes 0
            // to 3, as listed above.
            return URWI2_LedBitOut(hURW, Led, control);
        }
#endregion
    }
}
