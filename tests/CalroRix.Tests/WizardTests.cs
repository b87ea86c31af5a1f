/*
 * Tests the import wizard's second page against recorder folders built by Files.Recorder. It
 * covers the parameter list from ai.sig and signals.dat, the calendar's green days for the
 * selected parameter, and the two load buttons that open a chart window. Helpers set the path,
 * press Next and reach the private controls and handlers by reflection on the UI thread. Load
 * calls a handler and reads the newest MDI child of the main window. Each day file holds 1.5 at
 * 10:20 and 2.5 at 11:40, so a parameter's points repeat that pair once per day, in date order.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Pabo.Calendar;
using MonthCalendar = Pabo.Calendar.MonthCalendar;
using Xunit;
using ZedGraph;

namespace CalroRix.Tests
{
    public class WizardTests
    {
        // The wizard as the start opens it, moved on to page 2 for this recorder folder.
        static Form PageTwo(string recorder)
        {
            Form wizard = Ui.Do(() => Ui.Start().MdiChildren.Single());
            Ui.Do(() =>
            {
                Ui.Get<ComboBox>(wizard, "cmbPath").Text = recorder;
                Ui.Get<Button>(wizard, "btnNext").PerformClick();
            });
            return wizard;
        }

        static string[] Items(Form wizard)
        {
            return Ui.Do(() => Ui.Get<CheckedListBox>(wizard, "clbParams").Items.Cast<string>().ToArray());
        }

        static int Ticked(Form wizard)
        {
            return Ui.Do(() => Ui.Get<CheckedListBox>(wizard, "clbParams").CheckedItems.Count);
        }

        /// <summary>
        /// Setting SelectedIndex alone raises no Click, so the Click handler is called by hand to
        /// update the calendar for that parameter.
        /// </summary>
        static void Select(Form wizard, int index)
        {
            Ui.Do(() =>
            {
                Ui.Get<CheckedListBox>(wizard, "clbParams").SelectedIndex = index;
                Ui.Call(wizard, "clbParams_Click", null, EventArgs.Empty);
            });
        }

        static MonthCalendar Calendar(Form wizard)
        {
            return Ui.Get<MonthCalendar>(wizard, "monthCalendar1");
        }

        /// <summary>
        /// Green days are read from the calendar's Dates and sorted by date, so the list's own
        /// order does not matter.
        /// </summary>
        static string[] GreenDays(Form wizard)
        {
            return Ui.Do(() => Calendar(wizard).Dates.Where(d => d.BackColor1 == Color.PaleGreen).Select(d => d.Date).OrderBy(d => d).Select(d => d.ToString("dd.MM.yyyy")).ToArray());
        }

        /// <summary>
        /// The selection is replaced with the single day, then the DaySelected handler is called
        /// directly with empty event args.
        /// </summary>
        static void ClickDay(Form wizard, DateTime day)
        {
            Ui.Do(() =>
            {
                Calendar(wizard).SelectedDates.Clear();
                Calendar(wizard).SelectedDates.Add(day);
                Ui.Call(wizard, "monthCalendar1_DaySelected", Calendar(wizard), new DaySelectedEventArgs());
            });
        }

        static CurveList Load(Form wizard, string button)
        {
            return Ui.Do(() =>
            {
                Ui.Call(wizard, button, null, EventArgs.Empty);
                // Each load adds a chart window, so the last MDI child is the one just opened.
                return ((fmChildform)wizard.MdiParent.MdiChildren.Last()).zgChart1.GraphPane.CurveList;
            });
        }

        /// <summary>
        /// 15.03 precedes 02.04 although 020412 is created first, so points come in date order, not
        /// file order.
        /// </summary>
        static readonly string[] TwoDays = { "15.03.2012 10:20 1.5", "15.03.2012 11:40 2.5", "02.04.2012 10:20 1.5", "02.04.2012 11:40 2.5" };

        [Fact]
        public void PageTwoListsParametersAndTogglesDays()
        {
            // Both parameters are listed in ai.sig order and ticked at once. The calendar opens on
            // March, the month of 15.03.
            Form wizard = PageTwo(Files.Recorder(true, "12/020412", "12/150312", "7/150312"));
            Assert.Equal(new[] { "Температура = 12", "Давление = 7" }, Items(wizard));
            Assert.Equal(2, Ticked(wizard));
            Assert.Equal(new[] { "15.03.2012", "02.04.2012" }, GreenDays(wizard));
            Assert.Equal(3, Calendar(wizard).ActiveMonth.Month);

            // Clicking a green day clears it. Clicking any other day turns it green.
            ClickDay(wizard, new DateTime(2012, 4, 2));
            Assert.Equal(new[] { "15.03.2012" }, GreenDays(wizard));
            ClickDay(wizard, new DateTime(2012, 3, 20));
            Assert.Equal(new[] { "15.03.2012", "20.03.2012" }, GreenDays(wizard));

            Ui.Do(() => Ui.Call(wizard, "tsbDeselAll_Click", null, EventArgs.Empty));
            Assert.Equal(0, Ticked(wizard));
            Ui.Do(() => Ui.Call(wizard, "tsbSelAll_Click", null, EventArgs.Empty));
            Assert.Equal(2, Ticked(wizard));
        }

        [Theory]
        [InlineData(0, false)]
        [InlineData(1, true)]
        public void LoadCurrentOpensTheSelectedParameter(int device, bool eightBytes)
        {
            Form wizard = PageTwo(Files.Recorder(eightBytes, "12/020412", "12/150312", "7/150312"));
            // Device type 0 reads the 4-byte records and 1 reads the 8-byte ones, matching the
            // layout each case builds.
            Ui.Do(() => Ui.Get<ComboBox>(wizard, "cmbDeviceType").SelectedIndex = device);
            // With nothing selected yet, the current parameter is the first, Температура, and both
            // of its days load.
            CurveItem curve = Load(wizard, "btnLoadCurrent_Click").Single();
            Assert.Equal("Температура", curve.Label.Text);
            Assert.Equal(TwoDays, Ui.Points(curve));
        }

        [Fact]
        public void LoadSelectedOpensOneChartWithACurveEach()
        {
            Form wizard = PageTwo(Files.Recorder(true, "12/020412", "12/150312", "7/150312"));
            CurveList curves = Load(wizard, "btnLoadSelected_Click");
            Assert.Equal(new[] { "Температура", "Давление" }, curves.Select(c => c.Label.Text));
            Assert.Equal(TwoDays, Ui.Points(curves[0]));
            // Давление (number 7) has only the 15.03 file, so it gets the first pair alone.
            Assert.Equal(TwoDays.Take(2), Ui.Points(curves[1]));
        }

        // Presses the button after moving the focus to it, as a click does.
        static CurveList Press(Form wizard, string button)
        {
            // Moving the focus to the button checks that the ticks and selection set earlier
            // survive the list losing focus.
            Ui.Do(() => Ui.Get<Button>(wizard, button).Focus());
            return Load(wizard, button + "_Click");
        }

        [Fact]
        public void PageTwoKeepsTicksAndSelectionWhileTheFocusMoves()
        {
            Form wizard = PageTwo(Files.Recorder(true, "12/150312", "7/150312"));
            Ui.Do(() =>
            {
                CheckedListBox list = Ui.Get<CheckedListBox>(wizard, "clbParams");
                list.Focus();
                // Unticks Температура and selects Давление, so both buttons must load only
                // Давление.
                list.SetItemChecked(0, false);
                list.SelectedIndex = 1;
                Ui.Call(wizard, "clbParams_Click", null, EventArgs.Empty);
            });
            Assert.Equal(new[] { "Давление" }, Press(wizard, "btnLoadSelected").Select(c => c.Label.Text));
            Assert.Equal("Давление", Press(wizard, "btnLoadCurrent").Single().Label.Text);
        }

        [Fact]
        public void ParametersMissingFromAiSigListShowTheirDaysAndLoad()
        {
            // Numbers 99 and 98 are not in ai.sig, so they appear as "Параметр" plus the number,
            // after the listed one, in signals.dat order.
            Form wizard = PageTwo(Files.Recorder(true, "12/150312", "99/010512", "98/020512"));
            Assert.Equal(new[] { "Температура = 12", "Параметр 99", "Параметр 98" }, Items(wizard));
            Select(wizard, 1);
            Assert.Equal(new[] { "01.05.2012" }, GreenDays(wizard));
            Select(wizard, 2);
            Assert.Equal(new[] { "02.05.2012" }, GreenDays(wizard));
            // Load current uses the selected parameter, 98, and its single day.
            Assert.Equal(new[] { "02.05.2012 10:20 1.5", "02.05.2012 11:40 2.5" }, Ui.Points(Load(wizard, "btnLoadCurrent_Click").Single()));
            Assert.Equal(new[] { "Температура", "Параметр 99", "Параметр 98" }, Load(wizard, "btnLoadSelected_Click").Select(c => c.Label.Text));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ParameterWithoutDayFilesLeavesTheCalendarMonth(bool withoutFolder)
        {
            // The message box appears during Next, so its answerer starts first.
            var message = Ui.AnswerMessage();
            // "5/" makes an empty folder for number 5, and withoutFolder deletes it. Either way, 5
            // stays listed from signals.dat with no days.
            string recorder = Files.Recorder(true, "5/", "12/150312");
            if (withoutFolder)
            {
                Directory.Delete(Path.Combine(recorder, "5"));
            }
            Form wizard = PageTwo(recorder);
            Assert.Equal("Отсутствуют данные регистратора", message.Result);
            Assert.Equal(new[] { "Параметр 5", "Температура = 12" }, Items(wizard));
            Assert.Empty(GreenDays(wizard));
            // With a dayless parameter listed first, the calendar is left on November 2012 with no
            // green days. Selecting Температура then turns 15.03 green.
            Assert.Equal(11, Calendar(wizard).ActiveMonth.Month);
            Assert.Equal(2012, Calendar(wizard).ActiveMonth.Year);
            Select(wizard, 1);
            Assert.Equal(new[] { "15.03.2012" }, GreenDays(wizard));
        }
    }
}
