/*
 * Loads each file named on the command line into the shared XCoreData instance, one slot per
 * argument. For each it records the segment count, loaded flag and file name, then prints the
 * first and last bytes of the last segment. Finally it traces the MCU summary.
 */
using System;
using System.Diagnostics;
using System.IO;
using CommLibrary;

namespace digiMix18.Example {
    class Program {
        // Loads each firmware file named on the command line into slot 0, 1, ... as the mixer program does.
        static void Main(string[] args) {
            // printMCU reports through Trace, so this listener makes that report appear on the
            // console.
            Trace.Listeners.Add(new ConsoleTraceListener());
            XCoreData data = XCoreData.shareData();
            for (int slot = 0; slot < args.Length; slot++) {
                byte[] file = File.ReadAllBytes(args[slot]);
                data.initFirmwareData(file.Length, slot);
                file.CopyTo(data.m_fileWare[slot], 0);
                data.firmware_segment[slot] = IOBinaryOperation.calcDataSegments_fromFileLen(file.Length);
                data.firmware_loaded[slot] = true;
                data.m_fileWareVer[slot] = Path.GetFileName(args[slot]);
                // Segment count minus one is the last segment: a 1500-byte file gives (1500 +
                // 1023) / 1024 = 2 segments, so index 1.
                byte[] last = data.getArayData(slot, data.firmware_segment[slot] - 1);
                Console.WriteLine("slot {0}: {1} segments, last segment {2:X2} ... {3:X2}", slot, data.firmware_segment[slot], last[0], last[1023]);
            }
            data.printMCU();
            Console.WriteLine("MCU comm files exist: " + data.isMCUCommFileExist());
        }
    }
}
