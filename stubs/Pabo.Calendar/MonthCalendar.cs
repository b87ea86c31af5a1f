// Stand-in for the third-party Pabo.Calendar month calendar control, which no package registry
// serves. Written from the import wizard's calls alone: it draws the active month with its
// header, weekday names and days, colours the days that have a DateItem, steps months with the
// header's arrows and selects the day that is clicked.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace Pabo.Calendar
{
    public enum mcItemAlign { MiddleRight }

    public delegate void DaySelectedEventHandler(object sender, DaySelectedEventArgs e);

    public class DaySelectedEventArgs : EventArgs
    {
    }

    public class DateItem
    {
        public DateTime Date;
        public Color BackColor1;
    }

    public class SelectedDatesCollection : List<DateTime>
    {
    }

    public class ActiveMonth
    {
        private readonly Control owner;
        private int month = DateTime.Today.Month;
        private int year = DateTime.Today.Year;

        internal ActiveMonth(Control owner)
        {
            this.owner = owner;
        }

        public int Month
        {
            get { return month; }
            set { month = value; owner.Invalidate(); }
        }

        public int Year
        {
            get { return year; }
            set { year = value; owner.Invalidate(); }
        }
    }

    public class Header
    {
        public Color BackColor1 = SystemColors.Control;
        public Color BackColor2 = SystemColors.Control;
        public Font Font = Control.DefaultFont;
    }

    public class TextPart
    {
        public Font Font = Control.DefaultFont;
    }

    public class SelectedColors
    {
        public Color BackColor = SystemColors.Highlight;
        public Color Border = SystemColors.Highlight;
    }

    public class MonthColors
    {
        public SelectedColors Selected = new SelectedColors();
    }

    public class BorderStyles
    {
        public ButtonBorderStyle Selected = ButtonBorderStyle.Solid;
    }

    public class Transparency
    {
        public int Background = 255;
        public int Text = 255;
    }

    public class Month
    {
        public Image BackgroundImage;
        public BorderStyles BorderStyles = new BorderStyles();
        public MonthColors Colors = new MonthColors();
        public Font DateFont = Control.DefaultFont;
        public mcItemAlign TextAlign;
        public Font TextFont = Control.DefaultFont;
        public Transparency Transparency = new Transparency();
    }

    public class MonthCalendar : Control
    {
        public event DaySelectedEventHandler DaySelected;
        public event DaySelectedEventHandler DayDeselected;

        public readonly ActiveMonth ActiveMonth;
        public CultureInfo Culture = CultureInfo.CurrentCulture;
        public int FirstDayOfWeek;
        public Header Header = new Header();
        public TextPart Footer = new TextPart();
        public TextPart Weekdays = new TextPart();
        public TextPart Weeknumbers = new TextPart();
        public Month Month = new Month();
        public ImageList ImageList;
        public DateTime MinDate = DateTime.MinValue;
        public DateTime MaxDate = DateTime.MaxValue;
        /// <summary>
        /// ShowFooter, ShowToday, Footer, Weeknumbers, ImageList and Month's BackgroundImage,
        /// TextFont and Transparency are only stored and never read here, so setting them changes
        /// nothing drawn, while the real control draws a footer when ShowFooter is set.
        /// </summary>
        public bool ShowFooter;
        public bool ShowToday;
        public readonly List<DateItem> Dates = new List<DateItem>();
        public readonly SelectedDatesCollection SelectedDates = new SelectedDatesCollection();

        public MonthCalendar()
        {
            ActiveMonth = new ActiveMonth(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
        }

        public void AddDateInfo(DateItem[] items)
        {
            Dates.AddRange(items);
            Invalidate();
        }

        private DateTime FirstOfMonth
        {
            get { return new DateTime(ActiveMonth.Year, ActiveMonth.Month, 1); }
        }

        private int HeaderHeight
        {
            get { return Header.Font.Height + 8; }
        }

        private int WeekdaysHeight
        {
            get { return Weekdays.Font.Height + 4; }
        }

        private SizeF Cell
        {
            get { return new SizeF(Width / 7f, (Height - HeaderHeight - WeekdaysHeight) / 6f); }
        }

        // The column of the first day of the month, counted from the culture's first day of the week.
        private int Offset
        {
            get { return ((int)FirstOfMonth.DayOfWeek - (int)Culture.DateTimeFormat.FirstDayOfWeek + 7) % 7; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            DateTimeFormatInfo format = Culture.DateTimeFormat;
            StringFormat centre = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            Rectangle header = new Rectangle(0, 0, Width, HeaderHeight);
            using (Brush brush = new LinearGradientBrush(header, Header.BackColor1, Header.BackColor2, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, header);
            }
            g.DrawString(format.GetMonthName(ActiveMonth.Month) + " " + ActiveMonth.Year, Header.Font, Brushes.Black, header, centre);
            g.DrawString("◄", Header.Font, Brushes.Black, new Rectangle(0, 0, HeaderHeight, HeaderHeight), centre);
            g.DrawString("►", Header.Font, Brushes.Black, new Rectangle(Width - HeaderHeight, 0, HeaderHeight, HeaderHeight), centre);

            SizeF cell = Cell;
            for (int column = 0; column < 7; column++)
            {
                string name = format.AbbreviatedDayNames[((int)format.FirstDayOfWeek + column) % 7];
                g.DrawString(name, Weekdays.Font, Brushes.Gray, new RectangleF(column * cell.Width, HeaderHeight, cell.Width, WeekdaysHeight), centre);
            }

            DateTime first = FirstOfMonth;
            for (int day = 0; day < DateTime.DaysInMonth(first.Year, first.Month); day++)
            {
                DateTime date = first.AddDays(day);
                int place = Offset + day;
                RectangleF box = new RectangleF(place % 7 * cell.Width, HeaderHeight + WeekdaysHeight + place / 7 * cell.Height, cell.Width, cell.Height);
                Color back = BackColor;
                if (SelectedDates.Contains(date))
                {
                    back = Month.Colors.Selected.BackColor;
                }
                foreach (DateItem item in Dates)
                {
                    if (item.Date.Date == date)
                    {
                        back = item.BackColor1;
                    }
                }
                using (Brush brush = new SolidBrush(back))
                {
                    g.FillRectangle(brush, box);
                }
                if (SelectedDates.Contains(date))
                {
                    ControlPaint.DrawBorder(g, Rectangle.Round(box), Month.Colors.Selected.Border, Month.BorderStyles.Selected);
                }
                g.DrawString((day + 1).ToString(), Month.DateFont, Brushes.Black, box, centre);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Y < HeaderHeight)
            {
                DateTime shown = FirstOfMonth;
                if (e.X < HeaderHeight && shown > MinDate)
                {
                    shown = shown.AddMonths(-1);
                }
                else if (e.X > Width - HeaderHeight && shown.AddMonths(1) <= MaxDate)
                {
                    shown = shown.AddMonths(1);
                }
                ActiveMonth.Month = shown.Month;
                ActiveMonth.Year = shown.Year;
                return;
            }
            SizeF cell = Cell;
            int place = (int)((e.Y - HeaderHeight - WeekdaysHeight) / cell.Height) * 7 + (int)(e.X / cell.Width);
            int day = place - Offset;
            if (e.Y < HeaderHeight + WeekdaysHeight || day < 0 || day >= DateTime.DaysInMonth(ActiveMonth.Year, ActiveMonth.Month))
            {
                return;
            }
            if (SelectedDates.Count > 0)
            {
                SelectedDates.Clear();
                if (DayDeselected != null)
                {
                    DayDeselected(this, new DaySelectedEventArgs());
                }
            }
            SelectedDates.Add(FirstOfMonth.AddDays(day));
            Invalidate();
            if (DaySelected != null)
            {
                DaySelected(this, new DaySelectedEventArgs());
            }
        }
    }
}
