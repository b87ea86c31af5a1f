using System;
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
    }
}
