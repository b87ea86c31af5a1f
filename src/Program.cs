/*
 * Starts the program as an MDI main window. Once that window is shown, it opens child windows
 * chosen by the command line: the chart import wizard, a chart that downloads signal archives from
 * the controller, or one chart per file argument.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace CalroRix
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Form main = new Form();
            main.IsMdiContainer = true;
            main.Text = "CalroRix";
            main.Size = new Size(1024, 768);
            // Open waits for Shown, so the MDI children are created after the main window is on
            // screen.
            main.Shown += delegate { Open(main, args); };
            Application.Run(main);
        }

        // With no arguments the import wizard opens; "rtu|tcp <from> <to> <number>..." downloads
        // signal archives from the controller; any other argument is a chart file.
        static void Open(Form main, string[] args)
        {
            if (args.Length == 0)
            {
                new fmImportWizChart { MdiParent = main }.Show();
            }
            else if (args[0] == "rtu" || args[0] == "tcp")
            {
                fmChildform form = new fmChildform { MdiParent = main };
                form.Show();
                CultureInfo culture = new CultureInfo("ru-RU");
                // Both times are parsed with ru-RU rules whatever the system culture, so the day
                // comes before the month. The arguments from the fourth on are signal numbers, so
                // rtu or tcp needs at least three arguments.
                form.dtStart = DateTime.Parse(args[1], culture);
                form.dtStop = DateTime.Parse(args[2], culture);
                // A missing Timeout setting gives null, which Convert.ToUInt16 turns into 0.
                form.timeout = Convert.ToUInt16(ConfigurationManager.AppSettings["Timeout"]);
                form.signals = new Signal[args.Length - 3];
                for (int i = 0; i < form.signals.Length; i++)
                {
                    // Signal is a struct, so these assignments change the array elements in place;
                    // "tcp a b 5 7" gives two signals, 5 and 7.
                    form.signals[i].signum = Convert.ToUInt16(args[i + 3]);
                    form.signals[i].signame = "Параметр " + args[i + 3];
                }
                if (args[0] == "rtu")
                {
                    form.DownloadSignals_RTU();
                }
                else
                {
                    form.DownloadSignals_TCP();
                }
            }
            else
            {
                foreach (string file in args)
                {
                    fmChildform form = new fmChildform { MdiParent = main };
                    form.Show();
                    form.LoadData(file);
                }
            }
        }
    }
}
