/*
 * Plots time series in a ZedGraph chart whose X values are OLE Automation dates. Curves come from
 * .tcf chart files and .dat record files through LoadData and LoadFile, or from other threads
 * through StoreSignalData and StorePointCollection, which marshal onto the UI thread with Invoke
 * before adding points and rescaling the axes. The toolbar writes every curve back to the .tcf
 * layout that LoadData reads, exports CSV, prints and shows or hides a properties panel. That
 * panel is the right side of a SplitContainer whose width, PropsWidth, is loaded from the user
 * registry in the constructor, updated on splitter mouse-up and saved on closing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;

using ZedGraph;
using Microsoft.Win32;
using System.Drawing.Printing;

namespace CalroRix
{
    public partial class fmChildform : Form
    {
        public event System.EventHandler Event;

        /// <summary>
        /// Palette for new curves; LoadFile and StorePointCollection pick an index into it at
        /// random, and only LoadFile tries to avoid indices already recorded in cp.used_rnd.
        /// </summary>
        private Color[] _colors = { Color.Black, Color.Blue, Color.Brown, Color.Cyan, Color.DarkOrchid, Color.Gray, Color.Green,
                                    Color.Indigo, Color.Orange, Color.Magenta, Color.Red, Color.DarkKhaki, Color.Tomato, Color.Pink, Color.DarkCyan};
        
        /// <summary>
        /// Flipped by tsbEdit_Click, which mirrors it into the button's Checked state.
        /// </summary>
        bool m_bEdit = false;
        public string m_strFilename;

        /// <summary>
        /// Object shown in the PropertyGrid; its ChartTitle is kept in step with the chart by
        /// GetProperties and SetProperties, and its rnd and used_rnd drive the colour choice for
        /// new curves.
        /// </summary>
        atChartProperties cp;

        /// <summary>
        /// Width in pixels of the properties panel, measured from the right edge of scPanel;
        /// LoadParams sets it, with 175 when nothing is stored.
        /// </summary>
        int PropsWidth;

        /// <summary>
        /// The time range and timeout, like signals, are only passed on to the progress form by the
        /// download methods.
        /// </summary>
        public DateTime dtStart;
        public DateTime dtStop;
        public UInt16 timeout;

        private Thread thdRead;
        public Signal[] signals;

        /// <summary>
        /// Signatures match StorePointCollection and StoreSignalData so Invoke can call the same
        /// method again on the UI thread.
        /// </summary>
        private delegate void StorePointCollectionCallback(string serie, atPoint[] DPC);
        private delegate void StoreSignalDataCallback(string serie, float YValue, DateTime XValue);

        public fmChildform()
        {
            // Must run first: it creates zgChart1 and propertyGrid1, which the rest of the
            // constructor configures; LoadParams at the end sets PropsWidth before the Load and
            // Shown handlers use it.
            InitializeComponent();

            GraphPane gp = this.zgChart1.GraphPane;

            gp.Title.Text = null;                   // название графика и осей
            gp.XAxis.Title.Text = null;
            gp.YAxis.Title.Text = null;

            // Every X value in this form is an OLE Automation date from DateTime.ToOADate, turned
            // back with DateTime.FromOADate for display and export.
            gp.XAxis.Type = AxisType.Date;
            gp.XAxis.Scale.Format = "dd.MM.yyyy HH:mm";

            gp.XAxis.MajorGrid.IsVisible = true;
            gp.XAxis.MajorGrid.DashOn = 5;
            gp.XAxis.MajorGrid.DashOff = 5;
            gp.XAxis.MajorGrid.Color = Color.Silver;

            gp.YAxis.MajorGrid.IsVisible = true;
            gp.YAxis.MajorGrid.DashOn = 5;                             // параметры вида линии
            gp.YAxis.MajorGrid.DashOff = 5;
            gp.YAxis.MajorGrid.Color = Color.Silver;

            gp.YAxis.MinorGrid.IsVisible = true;
            gp.YAxis.MinorGrid.DashOn = 1;                             // параметры вида линии
            gp.YAxis.MinorGrid.DashOff = 2;

            gp.XAxis.MinorGrid.IsVisible = true;
            gp.XAxis.MinorGrid.DashOn = 1;                             // параметры вида линии
            gp.XAxis.MinorGrid.DashOff = 2;
            
            // No extra line is drawn at Y = 0.
            gp.YAxis.MajorGrid.IsZeroLine = false;

            // Fonts keep a fixed size instead of scaling with the pane when the window is resized.
            gp.IsFontsScaled = false;

            // The chart starts with no curves; the loaders append to this list.
            gp.CurveList.Clear();

            // Включить отображение значений точек
            zgChart1.IsShowPointValues = true;
            // Вызываем обязательный метод
            zgChart1.AxisChange();
            // Обновляем график
            zgChart1.Invalidate();

            cp = new atChartProperties();
            // The grid edits cp directly, and changes reach the chart through
            // propertyGrid1_PropertyValueChanged; GetProperties first copies the current empty
            // title into cp so both agree.
            propertyGrid1.SelectedObject = cp;
            GetProperties();

            LoadParams();
        }

        private void SetProperties(GridItem item)
        {
            // Only an item whose grid label is exactly this text updates the chart title; any
            // other change just redraws.
            if (item.Label == "Название графика")
            {
                zgChart1.GraphPane.Title.Text = cp.ChartTitle;
            }
            zgChart1.Refresh();
        }
        /// <summary>
        /// Copies chart state into cp, the reverse direction of SetProperties.
        /// </summary>
        private void GetProperties()
        {
            cp.ChartTitle = this.zgChart1.GraphPane.Title.Text;
        }

        private void ChartCursorSelected(double x, double y)
        {
        }

        private void ChartCursorMoved( double x, double y )
        {
        }

        /// <summary>
        /// The format is picked by a substring anywhere in the name, not the extension, and .tcf is
        /// tested first, so a name such as a.tcf.dat is read as a chart file. Curves are appended
        /// to those already plotted; a name with neither substring changes nothing.
        /// </summary>
        public void LoadData(string filename)
        {
            bool bDataLoaded = false;

            if ( filename.Contains(".tcf") )
            {
                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

                byte tag;
                byte[] buf = new byte[256];
                // The first byte is the format tag that tsbSaveFile_Click writes as 100. Any other
                // value adds no curves, yet the branch still counts as loaded, so the axes are
                // rescaled and the title set.
                fs.Read(buf, 0, 1);
                tag = buf[0];

                if (tag == (byte)100)
                {
                    int nRows = 0;
                    fs.Read(buf, 0, 4);
                    nRows = System.BitConverter.ToInt32(buf, 0);
                    // заголовок каждой кривой занимает не менее 21 байта
                    if (nRows < 0 || nRows > (fs.Length - fs.Position) / 21)
                    {
                        // The 21 bytes are four Int32 fields, the float size and the one-byte
                        // visibility flag, with an empty label. For example, 105 bytes left after
                        // the count allow at most 5 curves; a larger or negative count reads no
                        // curves at all.
                        nRows = 0;
                    }
                    for (int r = 0; r < nRows; r++)
                    {
                        int nPoints = 0;
                        fs.Read(buf, 0, 4);
                        nPoints = System.BitConverter.ToInt32(buf, 0);

                        int LabelSize = 0;

                        string LabelText;

                        fs.Read(buf, 0, 4);
                        LabelSize = System.BitConverter.ToInt32(buf, 0);
                        // A label longer than the bytes left stops the whole load; curves already
                        // added stay on the chart.
                        if (LabelSize < 0 || LabelSize > fs.Length - fs.Position)
                        {
                            break;
                        }
                        byte[] lbl = new byte[LabelSize];
                        fs.Read(lbl, 0, LabelSize);
                        // UTF-8, matching how tsbSaveFile_Click writes the label.
                        LabelText = System.Text.Encoding.UTF8.GetString(lbl);

                        fs.Read(buf, 0, 4);
                        // ARGB value as produced by Color.ToArgb when saving.
                        int clr = System.BitConverter.ToInt32(buf, 0);

                        fs.Read(buf, 0, 4);
                        float size = System.BitConverter.ToSingle(buf, 0);

                        fs.Read(buf, 0, 4);
                        int stype = System.BitConverter.ToInt32(buf, 0);

                        fs.Read(buf, 0, 1);
                        bool sVisible = System.BitConverter.ToBoolean(buf, 0);

                        // каждая точка занимает 16 байт
                        if (nPoints < 0 || nPoints > (fs.Length - fs.Position) / 16)
                        {
                            // Each point is two doubles; with 160 bytes left, up to 10 points
                            // pass. A larger count stops the load before this curve is added.
                            break;
                        }

                        // The placeholder name is replaced by the stored label below, which
                        // LoadFile and the CSV export later use to identify the curve.
                        LineItem li = new LineItem("Curve");
                        li.Symbol.Size = size;
                        li.Symbol.IsVisible = sVisible;
                        li.Symbol.Type = (SymbolType)stype;
                        li.Label.Text = LabelText;
                        li.Color = Color.FromArgb(clr);

                        this.zgChart1.GraphPane.CurveList.Add(li);

                        double x, y;

                        for (int p = 0; p < nPoints; p++)
                        {
                            // X is already an OLE Automation date as the saver wrote it, so it is
                            // used unchanged.
                            fs.Read(buf, 0, 8);
                            x = System.BitConverter.ToDouble(buf, 0);

                            fs.Read(buf, 0, 8);
                            y = System.BitConverter.ToDouble(buf, 0);

                            PointPair pp = new PointPair(x, y);
                            li.AddPoint(pp);
                        }
                    }
                }

                fs.Close();

                bDataLoaded = true;
            }
            else if (filename.Contains(".dat"))
            {
                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);

                // One fixed-style curve is added on every call, with no check for an existing one,
                // so loading twice plots two curves with the same label.
                LineItem li = new LineItem("Curve");
                li.Symbol.Size = 3;
                li.Symbol.IsVisible = false;
                li.Symbol.Type = SymbolType.None;
                li.Label.Text = "Сигнал";
                li.Color = Color.DarkRed;

                zgChart1.GraphPane.CurveList.Add(li);

                short value;            // Datshort
                double val;             // double
                byte min, hour;

                // Each .dat record is 4 bytes: an Int16 value in tenths, then a minute byte, then
                // an hour byte. For example, 235, 30, 14 plots 23.5 at 14:30. A last record cut
                // short is left unread.
                while (fs.Position + 4 <= fs.Length)
                {
                    value = br.ReadInt16();
                    val = (double)value / 10;
                    min = br.ReadByte();
                    hour = br.ReadByte();
                    // The date is DateTime's zero point plus the time of day. DateTime.ToOADate
                    // treats a value under one day as a bare time, so 14:30 becomes X = 0.6041667,
                    // a time on the OLE Automation base day rather than a real date.
                    TimeSpan TS = new TimeSpan(hour, min, 0);
                    DateTime LDT = new DateTime();
                    LDT += TS;
                    PointPair pp = new PointPair(LDT.ToOADate(), val);
                    li.AddPoint(pp);
                }
                br.Close();
                fs.Close();

                bDataLoaded = true;
            }

            // AxisChange recomputes the auto scales from the new points and Invalidate queues a
            // redraw; both run only when one of the two formats matched.
            if ( bDataLoaded )
            {
                this.zgChart1.GraphPane.YAxis.Scale.MaxAuto = true;
                this.zgChart1.GraphPane.XAxis.Scale.MaxAuto = true;
                this.zgChart1.AxisChange();
                this.zgChart1.Invalidate();

                this.Text = filename;
            }
        }

        // Загружает данные из файла, добавляя их в график
        public void LoadFile(int devtype, string filename, string signalname, int Year, int Month, int Day)
        {
            // Only names containing .dat are read; others return without a message. Points take
            // their date from Year, Month and Day and their time from each record, and go to the
            // curve labelled signalname, so several days' files for one signal build one curve.
            if (filename.Contains(".dat"))
            {
                if (!File.Exists(filename))
                {
                    MessageBox.Show("Ошибка: невозможно открыть файл " + filename);
                    return;
                }

                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                if (fs == null)
                {
                    MessageBox.Show("Ошибка: невозможно открыть файл " + filename);
                    return;
                }

                BinaryReader br = new BinaryReader(fs);

                short value;            // Datshort
                float fValue;
                double val;             // double
                byte min, hour;

                //Создаем новую кривую, проверяем существует ли кривая с таким именем
                bool bExists = false;
                // Existence is judged by label text here, while StorePointCollection compares Tag,
                // which curves made here leave unset.
                foreach ( CurveItem li in zgChart1.GraphPane.CurveList )
                {
                    if (li.Label.Text == signalname)
                    {
                        bExists = true;
                        break;
                    }
                }
                if (!bExists)
                {
                    LineItem li = new LineItem("Curve");
                    li.Symbol.Size = 3;
                    li.Symbol.IsVisible = false;
                    li.Symbol.Type = SymbolType.None;
                    li.Label.Text = signalname;

                    int f_rnd;
                    int i_counter;
                    // The colour index is drawn again up to three times while it is already in
                    // cp.used_rnd; the last draw is used unchecked, so with few free colours a
                    // curve can repeat one. The chosen index is then recorded.
                    f_rnd = cp.rnd.Next(_colors.Length);

                    for (i_counter = 0; i_counter < 3; i_counter++)
                    {
                        if (cp.used_rnd.Contains(f_rnd))
                        {
                            f_rnd = cp.rnd.Next(_colors.Length);
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }

                    li.Color = this._colors[f_rnd];
                    cp.used_rnd.Add(f_rnd);

                    zgChart1.GraphPane.CurveList.Add(li);
                }

                // A last record cut short is left unread.
                while (fs.Position + (devtype == 0 ? 4 : 8) <= fs.Length)
                {
                    // Type 0 records are 4 bytes (Int16 tenths, minute, hour). Type 1 records are
                    // 8 bytes (float value, minute, hour, Int16 that is read and ignored). Any other
                    // type has no record layout, so nothing is read.
                    if (devtype == 0)
                    {
                        // With devtype 0, a 10-byte file yields two points and leaves 2 bytes
                        // unread, since the loop test gives 8 + 4 > 10.
                        value = br.ReadInt16();
                        val = (double)value / 10;
                        min = br.ReadByte();
                        hour = br.ReadByte();
                    }
                    else if (devtype == 1)
                    {
                        fValue = br.ReadSingle();
                        val = fValue;
                        min = br.ReadByte();
                        hour = br.ReadByte();
                        value = br.ReadInt16();
                    }
                    else
                    {
                        // An unknown devtype stops at the first record, so the curve exists but
                        // gets no points.
                        min = 0;
                        hour = 0;
                        val = 0;
                        break;
                    }

                    DateTime LDT;
                    try
                    {
                        // Arguments that form no valid date, such as Day 31 with Month 4, or a
                        // record hour above 23, make this throw; that record is then plotted at
                        // the fixed fallback moment below.
                        LDT = new DateTime(Year, Month, Day, hour, min, 0);
                    }
                    catch
                    {
                        LDT = new DateTime(1900, 1, 1, 0, 0, 0);
                    }
                    
                    PointPair pp = new PointPair(LDT.ToOADate(), val);

                    // The string indexer returns the curve with this label, the one found or
                    // created above.
                    zgChart1.GraphPane.CurveList[signalname].AddPoint(pp);
                }
                br.Close();
                fs.Close();

                // Axes are rescaled once per file, after all its records.
                this.zgChart1.GraphPane.YAxis.Scale.MaxAuto = true;
                this.zgChart1.GraphPane.XAxis.Scale.MaxAuto = true;
                this.zgChart1.AxisChange();
                this.zgChart1.Invalidate();
            }
        }

        /// <summary>
        /// Adds one value to the series named serie through StorePointCollection, on the UI thread.
        /// </summary>
        public void StoreSignalData(string serie, float YValue, DateTime XValue)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run this method again
                // with the same arguments.
                StoreSignalDataCallback d = new StoreSignalDataCallback(StoreSignalData);
                this.Invoke(d, new object[] { serie, YValue, XValue });
            }
            else
            {
                StorePointCollection(serie, new atPoint[] { new atPoint { XValue = XValue, YValue = YValue } });
            }
        }

        /// <summary>
        /// Curves here are keyed by Tag: one whose Tag equals serie is reused, otherwise a new one
        /// gets serie as both label and Tag. Points then go to the curve found by label. An empty
        /// array still creates the curve and rescales the axes.
        /// </summary>
        public void StorePointCollection(string serie, atPoint[] DPC)
        {
            if (this.InvokeRequired)
            {
                StorePointCollectionCallback d = new StorePointCollectionCallback(StorePointCollection);
                this.Invoke(d, new object[] { serie, DPC });
            }
            else
            {
                GraphPane gp = zgChart1.GraphPane;

                //Создаем новую кривую, если кривая не была создана ранее
                bool bExists = false;
                foreach ( CurveItem li in gp.CurveList )
                {
                    if (serie.Equals(li.Tag))
                    {
                        bExists = true;
                        break;
                    }
                }
                if (!bExists)
                {
                    LineItem li = new LineItem(serie);
                    // The colour is drawn at random without the used-colour check LoadFile makes,
                    // and is not recorded in cp.used_rnd.
                    li.Color = this._colors[cp.rnd.Next(this._colors.Length)];
                    li.Tag = serie;
                    Symbol symbol = new Symbol(SymbolType.None, li.Color);
                    symbol.Size = 3;
                    li.Symbol = symbol;
                    gp.CurveList.Add(li);
                }

                for (int i = 0; i < DPC.Length; i++)
                {
                    atPoint point = DPC[i];
                    gp.CurveList[serie].AddPoint(point.XValue.ToOADate(), point.YValue);
                }

                // The axes are recomputed once per call, so N points sent as one array cost one
                // rescale, while N StoreSignalData calls cost N.
                this.zgChart1.GraphPane.YAxis.Scale.MaxAuto = true;
                this.zgChart1.GraphPane.XAxis.Scale.MaxAuto = true;
                this.zgChart1.AxisChange();
                this.zgChart1.Invalidate();
            }
        }

        public void DownloadSignals_RTU()
        {
            // Show is modeless and returns at once, so this method does not wait for the progress
            // form.
            fmProgress fmPS = new fmProgress();
            fmPS.i_Mode = 2;
            fmPS.signals = this.signals;
            fmPS.dtStart = this.dtStart;
            fmPS.dtStop = this.dtStop;
            fmPS.parent = this;
            fmPS.timeout = this.timeout;
            fmPS.Show();
        }
        public void DownloadSignals_TCP()
        {
            fmProgress fmPS = new fmProgress();
            // Same hand-off as DownloadSignals_RTU except for i_Mode 3.
            fmPS.i_Mode = 3;
            fmPS.signals = this.signals;
            fmPS.dtStart = this.dtStart;
            fmPS.dtStop = this.dtStop;
            fmPS.parent = this;
            fmPS.timeout = this.timeout;
            fmPS.Show();
        }

        public void DownloadSignalsData()
        {
        }

        private void tsbLegend_Click(object sender, EventArgs e)
        {
        }

        private void fmChildform_Shown(object sender, EventArgs e)
        {
            // Runs after Load has pushed the panel closed, reopening it so it is PropsWidth pixels
            // wide at the right edge.
            scPanel.SplitterDistance = scPanel.Width - PropsWidth;
        }

        private void tsbPrint_Click(object sender, EventArgs e)
        {
            // Printing, preview and page setup are the ZedGraph control's own dialogs.
            this.zgChart1.DoPrint();
        }

        private void tbsPrintPreview_Click(object sender, EventArgs e)
        {
            this.zgChart1.DoPrintPreview();
        }

        private void tsbPageSetup_Click(object sender, EventArgs e)
        {
            this.zgChart1.DoPageSetup();
        }

        private static byte[] GetBytes(string str)
        {
            // Raw UTF-16 copy, two bytes per character: "ab" gives 4 bytes.
            byte[] bytes = new byte[str.Length * 2];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }
        private static string GetString(byte[] bytes)
        {
            char[] chars = new char[bytes.Length];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        // Сохраняет графики(и) и соответствующие данные в файл формата tcf
        private void tsbSaveFile_Click(object sender, EventArgs e)
        {
            // Writes the layout LoadData reads: tag byte and Int32 curve count, then per curve an
            // Int32 point count, an Int32 label byte length, the UTF-8 label, an Int32 ARGB
            // colour, a float symbol size, an Int32 symbol type and a one-byte visibility flag,
            // then two doubles per point.
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            dlg.Filter = "CalroRix chart files (*.tcf)|*.tcf|All Files (*.*)|*.*";
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                FileStream fs = new FileStream(dlg.FileName, FileMode.Create);

                // The tag doubles as a format version; LoadData accepts only this value.
                byte version = (byte)100;

                fs.WriteByte(version);
                fs.Write(BitConverter.GetBytes(this.zgChart1.GraphPane.CurveList.Count), 0, 4);

                foreach (CurveItem cur in this.zgChart1.GraphPane.CurveList)
                {
                    fs.Write(BitConverter.GetBytes(cur.Points.Count), 0, 4);

                    // The length is in UTF-8 bytes, not characters, so a Cyrillic label of 6
                    // letters stores 12.
                    int labelLength = System.Text.Encoding.UTF8.GetBytes(cur.Label.Text).Length;
                    fs.Write(BitConverter.GetBytes(labelLength), 0, 4);
                    fs.Write(System.Text.Encoding.UTF8.GetBytes(cur.Label.Text), 0, labelLength);

                    fs.Write(BitConverter.GetBytes(cur.Color.ToArgb()), 0, 4);

                    if (cur is LineItem)
                    {
                        LineItem li = (LineItem)cur;
                        fs.Write(BitConverter.GetBytes(li.Symbol.Size), 0, 4);
                        fs.Write(BitConverter.GetBytes((int)li.Symbol.Type), 0, 4);
                        fs.Write(BitConverter.GetBytes(li.Symbol.IsVisible), 0, 1);
                    }
                    else
                    {
                        // Curves that are not LineItem get zero fields so every header keeps the
                        // 21 fixed bytes LoadData expects.
                        float f = 0;
                        int i = 0;
                        bool b = false;                        

                        fs.Write(BitConverter.GetBytes(f), 0, 4);
                        fs.Write(BitConverter.GetBytes(i), 0, 4);
                        fs.Write(BitConverter.GetBytes(b), 0, 1);
                    }

                    // Example: one curve labelled T with 2 points takes 1 + 4 + 22 + 32 = 59 bytes
                    // in all.
                    for (int i = 0; i < cur.Points.Count; i++)
                    {
                        PointPair pp = cur.Points[i];
                        fs.Write(BitConverter.GetBytes(pp.X), 0, 8);
                        fs.Write(BitConverter.GetBytes(pp.Y), 0, 8);
                    }
                }

                fs.Close();
            }
        }

        private void tsbEdit_Click(object sender, EventArgs e)
        {
            m_bEdit = !m_bEdit;
            if (m_bEdit)
            {
                tsbEdit.Checked = true;
            }
            else
            {
                tsbEdit.Checked = false;
            }
        }

        // The splitter's place tells whether the properties panel is open: Mono keeps Panel2's
        // width when it pushes the collapsed panel past the edge.
        private bool PropsOpen
        {
            // With the default 4-pixel splitter and a width of 690, distance 506 reads open; a
            // distance pushed to 690 reads closed.
            get { return this.scPanel.SplitterDistance + this.scPanel.SplitterWidth < this.scPanel.Width; }
        }

        private void tsbProperties_Click(object sender, EventArgs e)
        {
            // Closing moves the splitter to the right edge; opening puts it PropsWidth from that
            // edge. PropsWidth is not changed here, so a closed panel reopens at its last recorded
            // width.
            int width = this.PropsWidth;

            if (this.PropsOpen)
            {
                this.scPanel.SplitterDistance = scPanel.Width;
            }
            else
            {
                scPanel.SplitterDistance = scPanel.Width - width;
            }
        }

        private void fmChildform_Load(object sender, EventArgs e)
        {
            // A distance past the right edge starts the panel hidden; Shown, which follows Load,
            // reopens it.
            scPanel.SplitterDistance = this.scPanel.Width + 10;
        }

        private void chart1_Click(object sender, EventArgs e)
        {

        }

        private void zgChart1_MouseClick(object sender, MouseEventArgs e)
        {
            // A left click shows the clicked point in the status bar, X as a date and Y with one
            // decimal, then marks the curve nearest the click.
            if (e.Button == MouseButtons.Left)
            {
                double x, y;
                zgChart1.GraphPane.ReverseTransform(e.Location, out x, out y);
                DateTime dt = DateTime.FromOADate(x);
                tssXPos.Text = string.Format("X: {0}", dt);
                tssYPos.Text = string.Format("Y: {0:0.0}", y);

                // Every line curve loses its symbols first, which also replaces symbol types
                // loaded from a .tcf file, so a later save writes None.
                foreach (CurveItem li in zgChart1.GraphPane.CurveList)
                {
                    if (li is LineItem)
                    {
                        LineItem LI = (LineItem)li;
                        LI.Symbol.Type = SymbolType.None;
                    }
                }

                GraphPane.Default.NearestTol = 5;
                CurveItem curve;
                int index = 5;
                // If a point lies within the search tolerance, its whole curve is drawn with
                // circles; a click away from all curves leaves none marked.
                if (zgChart1.GraphPane.FindNearestPoint(e.Location, out curve, out index))
                {
                    if (curve is LineItem)
                    {
                        LineItem LI = (LineItem)curve;
                        LI.Symbol.Type = SymbolType.Circle;
                    }
                }
                zgChart1.Refresh();
            }
        }

        private void Selection_SelectionChangedEvent(object sender, EventArgs e)
        {
            // Marks only the first selected curve with circles; if that curve is not a LineItem,
            // nothing is marked.
            GraphPane pane = this.zgChart1.GraphPane;
            foreach (CurveItem li in this.zgChart1.GraphPane.CurveList)
            {
                if (li.IsSelected)
                {
                    if (!(li is LineItem))
                        break;

                    LineItem LI = (LineItem)li;
                    LI.Symbol.Type = SymbolType.Circle;
                    break;
                }
            }
        }

        string zgChart1_PointValueEvent(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt)
        {
            // Tooltip text for a hovered point: curve label, X as a date in the current culture's
            // format, and Y with one decimal, so 23.46 shows as 23.5.
            DateTime dtPos = DateTime.FromOADate(curve[iPt].X);
            string val = string.Format("{0:0.0}", curve[iPt].Y);
            return curve.Label.Text + ": X=" + dtPos.ToString() + ", Y=" + val;
        }

        private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // Forwards the changed item so SetProperties can match it by label.
            SetProperties(e.ChangedItem);
        }

        private void scPanel_ClientSizeChanged(object sender, EventArgs e)
        {
            
        }

        private void scPanel_Resize(object sender, EventArgs e)
        {
            
        }

        private void scPanel_SplitterMoved(object sender, SplitterEventArgs e)
        {
            
        }

        private void scPanel_MouseUp(object sender, MouseEventArgs e)
        {
            // A finished splitter drag is recorded as the panel width from the right edge, the
            // value the toolbar button and SaveParams use.
            this.PropsWidth = this.scPanel.Width - this.scPanel.SplitterDistance;
        }

        private void fmChildform_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The panel width is stored every time the form closes, whatever the close reason.
            SaveParams();
        }

        public void SaveParams()
        {
            // Saved as the distance from the right edge, so the panel keeps its width when the
            // window size changes. A collapsed panel keeps the width it had when it was open.
            if (PropsOpen)
            {
                PropsWidth = scPanel.Width - scPanel.SplitterDistance;
            }

            // The key under the current user is opened writable and created when missing;
            // LoadParams reads the same path.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("software\\KB Agava\\CalroRix 2\\Settings", true);
            if (rk == null)
            {
                rk = Registry.CurrentUser.CreateSubKey("software\\KB Agava\\CalroRix 2\\Settings");
            }

            try
            {
                // Stored as an integer value; a failed write is skipped and the key is still
                // closed.
                rk.SetValue("props width", PropsWidth);
            }
            catch (Exception ex)
            {
            }
            rk.Close();
        }

        public void LoadParams()
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("software\\KB Agava\\CalroRix 2\\Settings");
            if (rk != null)
            {
                // Both a missing key and a missing value give the 175-pixel default.
                PropsWidth = Convert.ToInt32(rk.GetValue("props width", 175));
                rk.Close();
            }
            else
            {
                PropsWidth = 175;
            }
        }

        // Экспортирует данные из графика(ов) в файл в формате CSV
        private void tsbExportData_Click(object sender, EventArgs e)
        {
            // With no curves the method returns before the dialog opens.
            int li_count = zgChart1.GraphPane.CurveList.Count;

            if (li_count <= 0)
            {
                return;
            }

            SaveFileDialog dlg = new SaveFileDialog();

            dlg.Filter = "Comma-separated files (*.csv)|*.csv|All Files (*.*)|*.*";

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                using (StreamWriter sw = new StreamWriter(dlg.FileName))
                {
                    // Curves are written one after another, not in columns: a label line, then one
                    // line per point with the date in the current culture's format, a semicolon
                    // and Y to one decimal, so 7.04 is written as 7.0.
                    for (int i = 0; i < li_count; i++)
                    {
                        int pntCount = zgChart1.GraphPane.CurveList[i].Points.Count;
                        sw.WriteLine(zgChart1.GraphPane.CurveList[i].Label.Text);
                        for (int j = 0; j < pntCount; j++)
                        {
                            PointPair pp = zgChart1.GraphPane.CurveList[i].Points[j];
                            DateTime dtPos = DateTime.FromOADate(pp.X);
                            string line = string.Format("{0}; {1:0.0}", dtPos, pp.Y);

                            sw.WriteLine(line);
                        }
                    }
                }
            }
        }
    }
    
}
