/*
 * Tests pin the expected XCoreData behaviour: the shared instance and update flags, device-id
 * matching, routing memory and DSP packets into read buffers by header bytes, DSP completion
 * tracking, 1024-byte firmware segments padded with 0xFF, and the printMCU trace report. Most
 * tests build their own instance so their state stays separate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace digiMix18.Tests {
    public class XCoreDataTests {

        [Fact]
        public void ShareDataIsOneInstanceWhoseUpdateFlagsReset() {
            XCoreData data = XCoreData.shareData();
            Assert.Same(data, XCoreData.shareData());
            data.m_updateFlag[2] = 1;
            data.resetUpdateFalg();
            Assert.All(data.m_updateFlag, flag => Assert.Equal(0, flag));
        }

        [Fact]
        public void DeviceIdIsMCU1763OnlyWhenItMatches() {
            XCoreData data = new XCoreData();
            data.setDevID1763(0x1234);
            data.Device_ID = 0x1280;
            Assert.True(data.isMCU1763());
            data.Device_ID = 0x1234;
            Assert.False(data.isMCU1763());
        }

        [Fact]
        public void MemoryPacketIsStoredInTheSlotItNames() {
            XCoreData data = new XCoreData();
            List<byte> packet = Enumerable.Repeat((byte)7, 3019).ToList();
            // Byte 11 names the slot: with 3019-byte packets, value 2 places the packet at offset
            // 2 * 3019 = 6038.
            packet[11] = 2;
            data.pushMemoryData_toExport(packet);
            Assert.Equal(packet, data.m_meoryRead.Skip(2 * 3019).Take(3019));

            data.clearMemoryRead();
            // A packet one byte short and one naming slot 33 are both expected to leave the
            // cleared buffer all zero.
            data.pushMemoryData_toExport(packet.Take(3018).ToList());
            packet[11] = 33;
            data.pushMemoryData_toExport(packet);
            Assert.All(data.m_meoryRead, b => Assert.Equal(0, b));
        }

        [Fact]
        public void DspDataLandsAtItsSegmentAndFinishesWhenAllAreMarked() {
            XCoreData data = new XCoreData();
            List<byte> packet = Enumerable.Repeat((byte)9, 13 + 256).ToList();
            // With bytes 11 and 12 set to 3 and 21, the payload after the 13 header bytes is
            // expected at segment 321, offset 321 * 256 = 82176.
            packet[11] = 3;
            packet[12] = 21;
            data.pushDspData_toExport(packet);
            Assert.Equal(packet.Skip(13), data.m_dspRead.Skip(321 * 256));

            // Indexes -1 and 322 lie outside segments 0..321 and must not count toward completion.
            data.iReciveDspFirmware_withPindex(-1);
            data.iReciveDspFirmware_withPindex(322);
            for (int i = 0; i < 321; i++)
                data.iReciveDspFirmware_withPindex(i);
            Assert.False(data.isDsp_Recev_Finish());
            data.iReciveDspFirmware_withPindex(321);
            Assert.True(data.isDsp_Recev_Finish());

            data.cxhDSP_readData();
            Assert.False(data.isDsp_Recev_Finish());
            Assert.All(data.m_dspRead, b => Assert.Equal(0, b));
        }

        [Fact]
        public void FirmwareIsCutIntoSegmentsPaddedWith0xFF() {
            XCoreData data = new XCoreData();
            // 1500 bytes need (1500 + 1023) / 1024 = 2 segments, so 2048 bytes prefilled with
            // 0xFF.
            data.initFirmwareData(1024, 0);
            Assert.Equal(1024, data.m_fileWare[0].Length);
            data.initFirmwareData(1500, 1);
            Assert.Equal(Enumerable.Repeat((byte)0xFF, 2048), data.m_fileWare[1]);

            byte[] file = Enumerable.Range(0, 1500).Select(i => (byte)i).ToArray();
            file.CopyTo(data.m_fileWare[1], 0);
            // Index -1 is expected to return segment 0, segment 1 holds bytes 1024..1499 then 0xFF
            // padding, and index 2 is past the end.
            Assert.Equal(file.Take(1024), data.getArayData(1, -1));
            byte[] last = data.getArayData(1, 1);
            Assert.Equal(file.Skip(1024), last.Take(476));
            Assert.All(last.Skip(476), b => Assert.Equal(0xFF, b));
            Assert.ThrowsAny<ArgumentException>(() => data.getArayData(1, 2));

            data.firmware_loaded[1] = true;
            Assert.False(data.isMCUCommFileExist());
            data.firmware_loaded[0] = true;
            Assert.True(data.isMCUCommFileExist());
        }

        [Fact]
        public void PrintMCUWritesDeviceIdAndSlots() {
            XCoreData data = new XCoreData();
            data.Device_ID = 0xABCD;
            data.m_fileWareVer[1] = "mcu.bin";
            data.firmware_segment[1] = 2;
            StringWriter output = new StringWriter();
            // A temporary listener captures the Trace text; removing it keeps later output out of
            // this writer.
            TextWriterTraceListener listener = new TextWriterTraceListener(output);
            Trace.Listeners.Add(listener);
            data.printMCU();
            Trace.Listeners.Remove(listener);
            listener.Flush();
            Assert.Contains("Device_ID is ABCD", output.ToString());
            Assert.Contains("firmware 1: mcu.bin, segments 2", output.ToString());
        }
    }
}
