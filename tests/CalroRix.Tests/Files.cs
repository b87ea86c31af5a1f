using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using ZedGraph;

namespace CalroRix.Tests
{
    // Input files made by the tests, in the layouts the program reads.
    static class Files
    {
        public static readonly DateTime Day = new DateTime(2024, 3, 1);

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "calrorix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // A chart file with two curves: "Давление" (blue, two points) and "Temp" (red, one point).
        public static string Tcf(string dir)
        {
            string file = Path.Combine(dir, "two.tcf");
            using (BinaryWriter w = new BinaryWriter(File.Create(file)))
            {
                w.Write((byte)100);
                w.Write(2);
                Curve(w, "Давление", Color.Blue, Day.AddHours(10).ToOADate(), 1.5, Day.AddHours(11).ToOADate(), 2.5);
                Curve(w, "Temp", Color.Red, Day.AddHours(12).ToOADate(), -4);
            }
            return file;
        }

        static void Curve(BinaryWriter w, string label, Color color, params double[] xy)
        {
            byte[] text = Encoding.UTF8.GetBytes(label);
            w.Write(xy.Length / 2);
            w.Write(text.Length);
            w.Write(text);
            w.Write(color.ToArgb());
            w.Write(3f);
            w.Write((int)SymbolType.None);
            w.Write(false);
            foreach (double v in xy)
            {
                w.Write(v);
            }
        }

        // A recording of two 4-byte records: 23.5 at 14:30 and -1.2 at 15:00.
        public static string Dat(string dir)
        {
            string file = Path.Combine(dir, "rec.dat");
            File.WriteAllBytes(file, new byte[] { 235, 0, 30, 14, 0xF4, 0xFF, 0, 15 });
            return file;
        }
    
        // ai.sig in a new working folder (Температура = 12, Давление = 7) and a recorder folder with
        // the day files named "number/DDMMYY" ("number/" for an empty folder), listed in that order
        // in signals.dat. Each day holds 1.5 at 10:20 and 2.5 at 11:40, in records of 8 bytes
        // (6432.30) or 4 bytes (6432.20).
        public static string Recorder(bool eightBytes, params string[] dayFiles)
        {
            string dir = NewFolder();
            File.WriteAllText(Path.Combine(dir, "ai.sig"), "Температура\t\t12\r\nДавление\t7\r\n", Encoding.GetEncoding(1251));
            Environment.CurrentDirectory = dir;
            string recorder = Path.Combine(dir, "recorder");
            List<ushort> numbers = new List<ushort>();
            foreach (string day in dayFiles)
            {
                string[] parts = day.Split('/');
                Directory.CreateDirectory(Path.Combine(recorder, parts[0]));
                if (!numbers.Contains(ushort.Parse(parts[0])))
                {
                    numbers.Add(ushort.Parse(parts[0]));
                }
                if (parts[1] != "")
                {
                    File.WriteAllBytes(Path.Combine(recorder, parts[0], parts[1] + ".dat"), eightBytes
                        ? new byte[] { 0, 0, 0xC0, 0x3F, 20, 10, 0, 0, 0, 0, 0x20, 0x40, 40, 11, 0, 0 }
                        : new byte[] { 15, 0, 20, 10, 25, 0, 40, 11 });
                }
            }
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(recorder, "signals.dat"))))
            {
                numbers.ForEach(w.Write);
                w.Write(ushort.MaxValue);
            }
            return recorder;
        }
    }
}
