/*
 * Tests what the program start opens. Main on the UI thread opens the main window with the import
 * wizard, and Open with file paths opens one chart window per file, with curves read from a chart
 * file or a recording. Other tests drive private handlers by reflection: the wizard's folder
 * picker and path history, and the chart's save and export toolbar handlers. Their dialogs are
 * answered by a background task that polls the open forms. Each test builds its inputs in a new
 * temporary folder from Files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZedGraph;

namespace CalroRix.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensMainWindowWithWizard()
        {
            // Main goes through BeginInvoke, because it blocks in its own message loop until the
            // main window closes. The test then polls for up to about ten seconds for a window
            // titled CalroRix that already has a child.
            IAsyncResult run = Ui.Begin(() => Ui.Program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new string[0] }));
            Form main = null;
            for (int i = 0; i < 100 && main == null; i++)
            {
                Thread.Sleep(100);
                main = Ui.Do(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "CalroRix" && f.MdiChildren.Length > 0));
            }
            Assert.NotNull(main);
            Assert.True(Ui.Do(() => main.IsMdiContainer && main.MdiChildren.Single() is fmImportWizChart));
            // Closing the main window must end Main. The wait on the async result checks this
            // within ten seconds.
            Ui.Do(main.Close);
            Assert.True(run.AsyncWaitHandle.WaitOne(10000));
        }

        static CurveList Curves(Form chart)
        {
            return ((fmChildform)chart).zgChart1.GraphPane.CurveList;
        }

        [Fact]
        public void EachFileOpensInItsOwnChartWindow()
        {
            string dir = Files.NewFolder();
            // The chart file opens as a chart with its two stored curves, and the recording opens
            // as a chart with one dark red curve named "Сигнал". Windows follow the argument
            // order.
            Form main = Ui.Start(Files.Tcf(dir), Files.Dat(dir));
            Form[] charts = Ui.Do(() => main.MdiChildren);
            Assert.Equal(2, charts.Length);

            CurveList tcf = Curves(charts[0]);
            Assert.Equal(new[] { "Давление", "Temp" }, tcf.Select(c => c.Label.Text));
            Assert.Equal(new[] { Color.Blue.ToArgb(), Color.Red.ToArgb() }, tcf.Select(c => c.Color.ToArgb()));
            Assert.Equal(new[] { 1.5, 2.5 }, Enumerable.Range(0, 2).Select(i => tcf[0].Points[i].Y));
            // X values are OLE Automation dates, so FromOADate turns them back into the written
            // times.
            Assert.Equal(Files.Day.AddHours(11), DateTime.FromOADate(tcf[0].Points[1].X));
            Assert.Equal(-4, tcf[1].Points[0].Y);
            Assert.Equal(1, tcf[1].Points.Count);

            CurveItem dat = Curves(charts[1]).Single();
            Assert.Equal("Сигнал", dat.Label.Text);
            Assert.Equal(Color.DarkRed.ToArgb(), dat.Color.ToArgb());
            Assert.Equal(2, dat.Points.Count);
            // Only the time of day is checked for the recording's points.
            Assert.Equal(new TimeSpan(14, 30, 0), DateTime.FromOADate(dat.Points[0].X).TimeOfDay);
            Assert.Equal(23.5, dat.Points[0].Y);
            Assert.Equal(new TimeSpan(15, 0, 0), DateTime.FromOADate(dat.Points[1].X).TimeOfDay);
            // -1.2 is compared to six decimal places, since a tenth is not exact as a double.
            Assert.Equal(-1.2, dat.Points[1].Y, 6);
        }

        [Fact]
        public void WizardPageOneTakesAPathAndKeepsTheHistory()
        {
            string dir = Files.NewFolder();
            // A start with no arguments opens the wizard as the single child.
            Form wizard = Ui.Do(() => Ui.Start().MdiChildren.Single());
            ComboBox path = Ui.Get<ComboBox>(wizard, "cmbPath");
            Button next = Ui.Get<Button>(wizard, "btnNext");
            // Next is enabled only while the path box holds text. Empty text gives false, a folder
            // path gives true.
            Assert.False(Ui.Do(() => { path.Text = ""; return next.Enabled; }));
            Assert.True(Ui.Do(() => { path.Text = dir; return next.Enabled; }));

            Ui.Do(() =>
            {
                path.Items.Clear();
                for (int i = 0; i < 10; i++)
                {
                    path.Items.Add("/old" + i);
                }
            });
            // The answerer must start first, because the handler blocks in the modal folder dialog
            // until OK is pressed.
            var answer = Ui.AnswerDialog("OK");
            Ui.Do(() => Ui.Call(wizard, "btnSelectFolder_Click", null, EventArgs.Empty));
            answer.Wait();
            // With the history full at ten entries, picking a folder drops the oldest entry,
            // /old0, and appends dir at the end, so the count stays ten.
            Assert.Equal(10, Ui.Do(() => path.Items.Count));
            Assert.Equal("/old1", Ui.Do(() => path.Items[0]));
            Assert.Equal(dir, Ui.Do(() => path.Items[9]));

            // A fresh wizard reads the history back, so dir must be kept beyond the first form.
            Form again = Ui.Do(() => Ui.Start().MdiChildren.Single());
            Assert.Contains(dir, Ui.Do(() => Ui.Get<ComboBox>(again, "cmbPath").Items.Cast<string>().ToArray()));
        }

        // Runs a toolbar handler that asks for a file to write, and answers it with this file.
        static void Write(Form chart, string handler, string file)
        {
            // The answerer starts first, because the handler shows the save dialog modally and
            // returns only once it is answered.
            var answer = Ui.AnswerFile(file);
            Ui.Do(() => Ui.Call(chart, handler, null, EventArgs.Empty));
            answer.Wait();
        }

        [Fact]
        public void SavedChartReopensWithTheSameCurves()
        {
            string dir = Files.NewFolder();
            string saved = Path.Combine(dir, "saved.tcf");
            Form chart = Ui.Do(() => Ui.Start(Files.Tcf(dir)).MdiChildren.Single());
            Write(chart, "tsbSaveFile_Click", saved);

            CurveList before = Curves(chart);
            CurveList after = Curves(Ui.Do(() => Ui.Start(saved).MdiChildren.Single()));
            Assert.Equal(before.Select(c => c.Label.Text), after.Select(c => c.Label.Text));
            Assert.Equal(before.Select(c => c.Color.ToArgb()), after.Select(c => c.Color.ToArgb()));
            for (int i = 0; i < before.Count; i++)
            {
                // Points are compared as "X;Y" strings in the default double format, so save and
                // reopen must keep each X and Y to the digits that format shows.
                Assert.Equal(Enumerable.Range(0, before[i].Points.Count).Select(j => before[i].Points[j].X + ";" + before[i].Points[j].Y),
                             Enumerable.Range(0, after[i].Points.Count).Select(j => after[i].Points[j].X + ";" + after[i].Points[j].Y));
            }
        }

        [Fact]
        public void ExportWritesLabelThenDateValueLines()
        {
            string dir = Files.NewFolder();
            string csv = Path.Combine(dir, "out.csv");
            Form chart = Ui.Do(() => Ui.Start(Files.Dat(dir)).MdiChildren.Single());
            Write(chart, "tsbExportData_Click", csv);

            CurveItem curve = Curves(chart)[0];
            // The export is expected to write the label, then one "date; value" line per point
            // with one decimal. Format uses the current culture for both.
            Assert.Equal(new[]
            {
                "Сигнал",
                string.Format("{0}; {1:0.0}", DateTime.FromOADate(curve.Points[0].X), 23.5),
                string.Format("{0}; {1:0.0}", DateTime.FromOADate(curve.Points[1].X), -1.2),
            }, File.ReadAllLines(csv));
        }
    }
}
