/*
 * Tests downloads from a controller over TCP and RTU framing. A static field starts the
 * ControllerStandIn assembly's entry point once, on a background thread, and feeds it an archive
 * file written to a new folder. Most tests then open a download, either through the program start
 * with mode arguments or by calling a progress window's private Download on a socket stream, and
 * compare the drawn curves' labels and points with the expected records. Two tests check failures
 * instead: a one-shot listener that answers with a bad CRC, and a port that cannot be opened.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using ZedGraph;

namespace CalroRix.Tests
{
    public class DownloadTests
    {
        // The controller stand-in on the ports of the tests' App.config (TCP 15502, RTU 15503),
        // with an archive of 60 half-hourly records of number 12 from 29.02.2024 22:00 and three
        // of number 7.
        static readonly bool controller = StartController();

        /// <summary>
        /// Writes the archive as "number;dd.MM.yyyy HH:mm:ss;value" lines, then starts the entry
        /// point with the file, both ports and "1". The thread is a background thread, so it ends
        /// with the test process. The half-second sleep gives the listener time to bind before the
        /// first test connects. Record i of number 12 falls at 22:00 plus 30·i minutes with value
        /// i/4, so i = 4 is 01.03.2024 00:00 with 1.
        /// </summary>
        static bool StartController()
        {
            StringBuilder archive = new StringBuilder();
            for (int i = 0; i < 60; i++)
            {
                archive.AppendLine("12;" + new DateTime(2024, 2, 29, 22, 0, 0).AddMinutes(30 * i).ToString("dd.MM.yyyy HH:mm:ss") + ";" + (i / 4.0).ToString(CultureInfo.InvariantCulture));
            }
            // Number 7 has one record before the range, one at exactly 12:00 and one a second
            // later, so the tests expect only 10.25 to be drawn for a range ending at 12:00.
            archive.AppendLine("7;29.02.2024 23:00:00;9\n7;01.03.2024 12:00:00;10.25\n7;01.03.2024 12:00:01;11");
            string file = Path.Combine(Files.NewFolder(), "archive.txt");
            File.WriteAllText(file, archive.ToString());
            new Thread(() => System.Reflection.Assembly.Load("ControllerStandIn").EntryPoint.Invoke(null, new object[] { new[] { file, "15502", "15503", "1" } })) { IsBackground = true }.Start();
            Thread.Sleep(500);
            return true;
        }

        // The records of the archive from 01.03.2024 00:00 to 12:00.
        static readonly string[] Twelve = Enumerable.Range(4, 25).Select(i => new DateTime(2024, 2, 29, 22, 0, 0).AddMinutes(30 * i).ToString("dd.MM.yyyy HH:mm") + " " + (i / 4.0).ToString(CultureInfo.InvariantCulture)).ToArray();
        static readonly string[] Seven = { "01.03.2024 12:00 10.25" };

        /// <summary>
        /// Polls the UI thread up to 100 times, 100 ms apart (about ten seconds), for any open
        /// progress window, then asserts that none is left. The tests read the chart only after
        /// this.
        /// </summary>
        static void WaitClosed()
        {
            for (int i = 0; i < 100 && Ui.Do(() => Application.OpenForms.OfType<fmProgress>().Any()); i++)
            {
                Thread.Sleep(100);
            }
            Assert.False(Ui.Do(() => Application.OpenForms.OfType<fmProgress>().Any()));
        }

        [Fact]
        public void TcpDownloadDrawsACurvePerSignal()
        {
            Assert.True(controller);
            // Mode "tcp", the range from 01.03.2024 to 01.03.2024 12:00, and signal numbers 12 and
            // 7. The curves are expected to be labelled by number, in the order given.
            Form main = Ui.Start("tcp", "01.03.2024", "01.03.2024 12:00", "12", "7");
            WaitClosed();
            CurveList curves = Ui.Do(() => ((fmChildform)main.MdiChildren.Single()).zgChart1.GraphPane.CurveList);
            Assert.Equal(new[] { "Параметр 12", "Параметр 7" }, curves.Select(c => c.Label.Text));
            // Twelve holds records 4 to 28: from 00:00 with 1 up to 12:00 with 7 (28/4).
            Assert.Equal(Twelve, Ui.Points(curves[0]));
            Assert.Equal(Seven, Ui.Points(curves[1]));
        }

        // A progress window in RTU mode, its handle made but not shown, for a new chart window.
        static fmProgress Rtu(out fmChildform chart)
        {
            // The chart window comes from opening a recording, so its curve list already holds
            // that file's curve before the download adds more. That is why the RTU test finds
            // "Сигнал" first.
            fmChildform parent = (fmChildform)Ui.Do(() => Ui.Start(Files.Dat(Files.NewFolder())).MdiChildren.Single());
            chart = parent;
            return Ui.Do(() =>
            {
                fmProgress progress = new fmProgress { i_Mode = 2, dtStart = new DateTime(2024, 3, 1), dtStop = new DateTime(2024, 3, 1, 12, 0, 0), parent = parent };
                // Signal 8 has no records in the archive and no name. The RTU test expects curves
                // only for 12 and 7, under their signames.
                progress.signals = new[] { new Signal { signum = 12, signame = "a" }, new Signal { signum = 7, signame = "b" }, new Signal { signum = 8 } };
                // Reading Handle creates the form's handle on the UI thread without showing the
                // form.
                IntPtr handle = progress.Handle;
                return progress;
            });
        }

        [Fact]
        public void RtuFramingGivesTheSamePoints()
        {
            Assert.True(controller);
            fmChildform chart;
            fmProgress progress = Rtu(out chart);
            // Download runs on the test thread with the RTU port's stream. Disposing the client
            // afterwards closes the link.
            using (TcpClient link = new TcpClient("localhost", 15503))
            {
                Ui.Call(progress, "Download", link.GetStream());
            }
            CurveList curves = chart.zgChart1.GraphPane.CurveList;
            Assert.Equal(new[] { "Сигнал", "a", "b" }, curves.Select(c => c.Label.Text));
            Assert.Equal(Twelve, Ui.Points(curves[1]));
            Assert.Equal(Seven, Ui.Points(curves[2]));
        }

        [Fact]
        public void ReplyWithABadCrcFailsTheDownload()
        {
            fmChildform chart;
            fmProgress progress = Rtu(out chart);
            // A listener on a free loopback port serves one connection. It reads the request,
            // answers with five bytes whose CRC does not match, and holds the connection open for
            // a second after the reply.
            TcpListener device = new TcpListener(IPAddress.Loopback, 0);
            device.Start();
            Task.Run(() =>
            {
                using (TcpClient client = device.AcceptTcpClient())
                {
                    client.GetStream().Read(new byte[64], 0, 64);
                    // exception 02, the end of the archive, with a CRC of 0
                    client.GetStream().Write(new byte[] { 1, 0x94, 2, 0, 0 }, 0, 5);
                    Thread.Sleep(1000);
                }
            });
            using (TcpClient link = new TcpClient("localhost", ((IPEndPoint)device.LocalEndpoint).Port))
            {
                // Call rethrows the reflected call's inner exception, so Download's IOException
                // reaches Assert.Throws directly. Its message must mention the checksum.
                Assert.Contains("контрольная сумма", Assert.Throws<IOException>(() => Ui.Call(progress, "Download", link.GetStream())).Message);
            }
        }

        [Fact]
        public void PortThatCannotBeOpenedShowsTheErrorAndClosesTheWindow()
        {
            // The answerer starts before the start call, because the error box is shown modally
            // during that call. Its Result is the box's text.
            var message = Ui.AnswerMessage();
            // In rtu mode the port cannot be opened here. The start must report the error and then
            // close the progress window.
            Ui.Start("rtu", "01.03.2024", "02.03.2024", "12");
            Assert.StartsWith("Ошибка: ", message.Result);
            WaitClosed();
        }
    }
}
