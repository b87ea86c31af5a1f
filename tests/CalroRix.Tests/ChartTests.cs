/*
 * Tests the chart window fmChildform. Each test opens a chart for data files from Files and acts
 * on it through public members or through private handlers and fields named as strings. It then
 * checks the ZedGraph curves, status labels, the properties panel or printed output.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZedGraph;

namespace CalroRix.Tests
{
    public class ChartTests
    {
        static fmChildform Chart(params string[] files)
        {
            // Takes the last of the MDI children; the cast throws if that window is not a chart.
            return (fmChildform)Ui.Do(() => Ui.Start(files).MdiChildren.Last());
        }

        static void Click(fmChildform chart, string handler)
        {
            // Handlers get a null sender and EventArgs.Empty, so a handler tested this way must
            // not rely on its sender.
            Ui.Do(() => Ui.Call(chart, handler, null, EventArgs.Empty));
        }

        [Fact]
        public void StoreSignalDataPlotsFromAnyThread()
        {
            fmChildform chart = Chart(Files.Dat(Files.NewFolder()));
            chart.StoreSignalData("s", 1.5f, Files.Day);
            // One call comes from the test thread and one comes inside Ui.Do; both points must
            // land on the one curve "s" in call order.
            Ui.Do(() => chart.StoreSignalData("s", 2.5f, Files.Day.AddHours(1)));
            Assert.Equal(new[] { "01.03.2024 00:00 1.5", "01.03.2024 01:00 2.5" }, Ui.Points(chart.zgChart1.GraphPane.CurveList["s"]));
        }

        [Fact]
        public void StorePointCollectionAddsToAChartLoadedFromAFileWithColoursFromTheSharedRandom()
        {
            fmChildform chart = Chart(Files.Dat(Files.NewFolder()));
            atChartProperties cp = Ui.Get<atChartProperties>(chart, "cp");
            // Both generators share seed 7, so expected yields the same numbers in the same order.
            // Curve a, made first, takes the first colour and b the second.
            cp.rnd = new Random(7);
            Random expected = new Random(7);
            Color[] colors = Ui.Get<Color[]>(chart, "_colors");
            chart.StorePointCollection("a", new[] { new atPoint { XValue = Files.Day, YValue = 1 } });
            chart.StorePointCollection("b", new[] { new atPoint { XValue = Files.Day, YValue = 2 } });
            // A second batch for a appends to its curve: curves[1] then holds both points, and no
            // fourth curve appears.
            chart.StorePointCollection("a", new[] { new atPoint { XValue = Files.Day.AddHours(1), YValue = 3 } });
            CurveList curves = chart.zgChart1.GraphPane.CurveList;
            Assert.Equal(new[] { "Сигнал", "a", "b" }, curves.Select(c => c.Label.Text));
            Assert.Equal(new[] { "01.03.2024 00:00 1", "01.03.2024 01:00 3" }, Ui.Points(curves[1]));
            Assert.Equal(colors[expected.Next(colors.Length)], curves[1].Color);
            Assert.Equal(colors[expected.Next(colors.Length)], curves[2].Color);
        }

        [Fact]
        public void LoadDataPutsThePointsOnTheNewCurve()
        {
            string dir = Files.NewFolder();
            fmChildform chart = Chart(Files.Dat(dir));
            Ui.Do(() => chart.LoadData(Files.Tcf(dir)));
            Ui.Do(() => chart.LoadData(Files.Dat(dir)));
            CurveList curves = chart.zgChart1.GraphPane.CurveList;
            // By these expectations each .dat load adds one curve of 2 points starting at 23.5,
            // and the .tcf load adds two, in load order.
            Assert.Equal(new[] { 2, 2, 1, 2 }, curves.Select(c => c.Points.Count));
            Assert.Equal(new[] { 23.5, 1.5, -4, 23.5 }, curves.Select(c => c.Points[0].Y));
        }

        [Fact]
        public void LoadFileWithAnUnknownControllerReadsNothing()
        {
            string file = Files.Dat(Files.NewFolder());
            fmChildform chart = Chart(file);
            // WaitOne returns false if LoadFile has not finished within 5000 ms, failing the
            // assert. Curve x must then exist but hold no points.
            Assert.True(Ui.Begin(() => chart.LoadFile(2, file, "x", 2024, 3, 1)).AsyncWaitHandle.WaitOne(5000));
            Assert.Equal(0, chart.zgChart1.GraphPane.CurveList["x"].Points.Count);
        }

        [Fact]
        public void PrintPutsTheChartOnThePdfPrinter()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            int before = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf").Length : 0;
            fmChildform chart = Chart(Files.Tcf(Files.NewFolder()));
            var answer = Ui.AnswerDialog("OK");
            Click(chart, "tsbPrint_Click");
            answer.Wait();
            // Polls at most 300 times 100 ms, 30 seconds, until a new .pdf appears in the PDF
            // folder under the user profile; exactly one more than before must be there.
            for (int i = 0; i < 300 && (!Directory.Exists(folder) || Directory.GetFiles(folder, "*.pdf").Length == before); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(before + 1, Directory.GetFiles(folder, "*.pdf").Length);
        }

        [Fact]
        public void PropertiesPanelTogglesKeepsItsWidthAndSetsTheTitle()
        {
            fmChildform chart = Chart(Files.Dat(Files.NewFolder()));
            SplitContainer panel = Ui.Get<SplitContainer>(chart, "scPanel");
            int width = Ui.Get<int>(chart, "PropsWidth");
            Assert.Equal(width, Ui.Do(() => panel.Width - panel.SplitterDistance));
            Click(chart, "tsbProperties_Click");
            // Hidden: the splitter distance plus the splitter's own width fill the whole
            // container, leaving the right panel nothing.
            Assert.Equal(0, Ui.Do(() => panel.Width - panel.SplitterDistance - panel.SplitterWidth));
            Click(chart, "tsbProperties_Click");
            Assert.Equal(width, Ui.Do(() => panel.Width - panel.SplitterDistance));

            PropertyGrid grid = Ui.Get<PropertyGrid>(chart, "propertyGrid1");
            Ui.Do(() =>
            {
                GridItem root = grid.SelectedGridItem;
                while (root.Parent != null)
                {
                    root = root.Parent;
                }
                GridItem title = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).Single(i => i.Label == "Название графика");
                title.PropertyDescriptor.SetValue(grid.SelectedObject, "Котёл 1");
                // The grid raises PropertyValueChanged only for edits made in the grid itself, so
                // the handler is called by name to apply the new title.
                Ui.Call(chart, "propertyGrid1_PropertyValueChanged", grid, new PropertyValueChangedEventArgs(title, null));
            });
            Assert.Equal("Котёл 1", chart.zgChart1.GraphPane.Title.Text);

            // Picks a width that differs from the current one, so the reopened chart must show a
            // remembered width, not the default.
            int saved = width == 150 ? 160 : 150;
            Ui.Do(() =>
            {
                panel.SplitterDistance = panel.Width - saved;
                chart.Close();
            });
            fmChildform next = Chart(Files.Dat(Files.NewFolder()));
            SplitContainer nextPanel = Ui.Get<SplitContainer>(next, "scPanel");
            Assert.Equal(saved, Ui.Do(() => nextPanel.Width - nextPanel.SplitterDistance));
        }

        [Fact]
        public void LeftClickReadsOutThePointAndRingsIt()
        {
            fmChildform chart = Chart(Files.Tcf(Files.NewFolder()));
            GraphPane pane = chart.zgChart1.GraphPane;
            CurveItem curve = pane.CurveList[0];
            PointF at = Ui.Do(() =>
            {
                // Refresh first, so the pane's axes are scaled before GeneralTransform turns the
                // second point's values into pixel coordinates.
                chart.zgChart1.Refresh();
                return pane.GeneralTransform(curve.Points[1].X, curve.Points[1].Y, CoordType.AxisXYScale);
            });
            // The click lands on a rounded pixel, so the read-out may drift: 10 minutes are
            // allowed for X, and Y is compared to one decimal place.
            Ui.Do(() => Ui.Call(chart, "zgChart1_MouseClick", chart.zgChart1, new MouseEventArgs(MouseButtons.Left, 1, (int)at.X, (int)at.Y, 0)));

            ToolStripStatusLabel x = Ui.Get<ToolStripStatusLabel>(chart, "tssXPos");
            ToolStripStatusLabel y = Ui.Get<ToolStripStatusLabel>(chart, "tssYPos");
            // Both status texts are parsed from their fourth character on, past a three-character
            // prefix.
            DateTime shown = DateTime.Parse(x.Text.Substring(3));
            Assert.True(Math.Abs((shown - Files.Day.AddHours(11)).TotalMinutes) < 10, x.Text);
            Assert.Equal(2.5, double.Parse(y.Text.Substring(3)), 1);
            Assert.Equal(SymbolType.Circle, ((LineItem)curve).Symbol.Type);
            Assert.Equal(SymbolType.None, ((LineItem)pane.CurveList[1]).Symbol.Type);

            // The expected text is the curve label, X as DateTime.ToString and Y with one decimal,
            // all in the current culture.
            Assert.Equal("Давление: X=" + Files.Day.AddHours(11) + ", Y=" + string.Format("{0:0.0}", 2.5),
                         Ui.Call(chart, "zgChart1_PointValueEvent", chart.zgChart1, pane, curve, 1));
        }
    }
}
