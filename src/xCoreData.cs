/*
 * Holds shared state for one device connection: device IDs, receive buffers for DSP and memory
 * reads that arrive as fixed-size packets, and up to four firmware images read back in 1024-byte
 * segments. Callers get the single instance from shareData, which creates it on first use. Packets
 * are copied into m_dspRead or m_meoryRead at offsets taken from index bytes inside each packet.
 * dspReadStatus records which DSP segments have arrived, and initFirmwareData must size a firmware
 * slot before getArayData reads it.
 */
using CommLibrary;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace digiMix18 {
    class XCoreData {

        /*data section */
        public byte[] dspReadStatus = new byte[322];
        /// <summary>
        /// 82432 is 322 × 256, so there is one 256-byte slot for each flag in dspReadStatus.
        /// </summary>
        public byte[] m_dspRead = new byte[82432];
        /// <summary>
        /// 33 slots, each holding one whole 3019-byte memory packet.
        /// </summary>
        public byte[] m_meoryRead = new byte[33 * 3019];
        public byte[][] m_fileWare = new byte[4][];
        public string[] m_fileWareVer;
        public int[] firmware_segment = new int[4];
        public bool[] firmware_loaded = new bool[4];
        public static bool isConnected = false;

        public ushort APP_ID { get; set; }
        public ushort Device_ID { get; set; }
        public ushort backDevice_ID { get; set; }
        public ushort devid1763;
        //update 
        public byte[] m_updateFlag;
        public const ushort F16Header = 0xFF00;
        public static XCoreData coreData = null;

        public XCoreData() {
            createFirmwareData();
        }

        public void setDevID1763(ushort mdevid) {
            // Keeps the high byte of the ID and sets the low byte to 0x80; for example, 0x1234
            // becomes 0x1200 + 128 = 0x1280.
            this.devid1763 = (ushort)(mdevid & F16Header);
            this.devid1763 += 128;
            Debug.WriteLine("devid1763 is  " + devid1763.ToString("X4"));
        }

        public bool isMCU1763() {
            return Device_ID == devid1763;
        }

        #region memory section
        public void clearMemoryRead() {
            Array.Clear(m_meoryRead);
        }

        public void pushDspData_toExport(List<byte> mdata) {
            if (mdata.Count >= 13 + 256) {
                // Bytes 11 and 12 combine as hundreds and units, so 3 and 5 give segment 305,
                // which is written at offset 78080; the payload starts at byte 13, and segments
                // past 321 are dropped by the bounds check.
                int segment = mdata[11] * 100 + mdata[12];
                if (segment * 256 + 256 <= m_dspRead.Length)
                    mdata.CopyTo(13, m_dspRead, segment * 256, 256);
            }
        }

        public void pushMemoryData_toExport(List<byte> mdata) {
            if (mdata.Count < 12)
                return;
            int index = mdata[11];
            // Only packets exactly 3019 bytes long are stored, copied whole with their header
            // bytes.
            if (mdata.Count == 3019 && index < 33) {
                mdata.CopyTo(0, m_meoryRead, index * 3019, 3019);
            }
        }

        public void cxhDSP_readData() {
            Array.Clear(dspReadStatus);
            Array.Clear(m_dspRead);
        }

        public bool isDsp_Recev_Finish() {
            // Stays true only if every one of the 322 flags has been set by
            // iReciveDspFirmware_withPindex since the last cxhDSP_readData.
            bool isfinish = true;
            for (int i = 0; i < dspReadStatus.Length; i++) {
                if (dspReadStatus[i] == 0) {
                    isfinish = false;
                    break;
                }
            }

            return isfinish;
        }

        public void iReciveDspFirmware_withPindex(int index) {
            if (index >= 0 && index < dspReadStatus.Length)
                dspReadStatus[index] = 1;
        }
        #endregion

        public void resetUpdateFalg() {
            for (int i = 0; i < 4; i++) {
                m_updateFlag[i] = 0;
            }
        }

        private void createFirmwareData() {
            m_fileWareVer = new string[4];
            if (m_updateFlag == null)
                m_updateFlag = new byte[4];
            if (firmware_segment == null)
                firmware_segment = new int[4];
            if (firmware_loaded == null)
                firmware_loaded = new bool[4];
        }

        public byte[] getArayData(int flag, int index) {
            // A negative index reads segment 0; index 2 returns bytes 2048 to 3071 of the chosen
            // image.
            if (index < 0)
                index = 0;
            byte[] nbyte = new byte[1024];
            Array.Copy(m_fileWare[flag], index * 1024, nbyte, 0, 1024);
            return nbyte;
        }

        public void printMCU() {
            Debug.WriteLine("Device_ID is " + Device_ID.ToString("X4") + ", devid1763 is " + devid1763.ToString("X4") + ", isMCU1763 " + isMCU1763());
            for (int i = 0; i < 4; i++) {
                Debug.WriteLine("firmware " + i + ": " + m_fileWareVer[i] + ", segments " + firmware_segment[i] + ", loaded " + firmware_loaded[i] + ", update flag " + m_updateFlag[i]);
            }
        }

        public bool isMCUCommFileExist() {
            return firmware_loaded[0] && firmware_loaded[1];
        }

        public void initFirmwareData(int len, int flag) {
            byte byte_char = 255;
            int temp_len = IOBinaryOperation.calcDataSegments_fromFileLen(len) * 1024;
            Debug.WriteLine("new array length is : {0} -----------------------------", temp_len);
            m_fileWare[flag] = new byte[temp_len];
            // Fills the whole buffer with 0xFF, so any bytes past the file's real length read as
            // 0xFF padding.
            ArrayList.Repeat(byte_char, temp_len).CopyTo(m_fileWare[flag], 0);
        }

        public static XCoreData shareData() {
            if (coreData == null) {
                coreData = new XCoreData();
            }
            return coreData;
        }
    }
}
