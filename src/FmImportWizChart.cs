/*
 * Runs a two-page import wizard for recorder data. Page one picks a data folder, and a history of
 * up to ten folders is kept in the registry. Page two reads signal names from ai.sig in the
 * working directory and parameter numbers from signals.dat in the folder. It lists the parameters,
 * all checked, and gathers each one's dates from the DDMMYY.dat files in a subfolder named by its
 * number. The calendar marks the highlighted parameter's dates, and clicking a day adds it to or
 * removes it from that list. The load buttons pass each remaining date's file to a new MDI child
 * form. The shared signals array is filled only in tabPage2_Enter, and every other handler reads
 * it.
 */
namespace CalroRix
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using Microsoft.Win32;

    public class fmImportWizChart : Form
    {
        /// <summary>
        /// Filled by tabPage2_Enter with up to 1000 entries. Each entry is found again by its
        /// signum, which is the number at the end of a list item's text.
        /// </summary>
        private Signal[] signals;
        private IContainer components;
        private Pabo.Calendar.MonthCalendar monthCalendar1;
        private Button btnClose;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Button btnSelectFolder;
        private Label label1;
        private FolderBrowserDialog folderBrowserDialog1;
        private PictureBox pictureBox1;
        private Label label2;
        private CheckedListBox clbParams;
        private Button btnNext;
        private Button btnPrev;
        private Label label3;
        private Button btnLoadCurrent;
        private Button btnLoadSelected;
        private ToolStrip toolStrip1;
        private ToolStripButton tsbSelAll;
        private ToolStripButton tsbDeselAll;
        private ComboBox cmbPath;
        private Label label4;
        private ComboBox cmbDeviceType;

        public fmImportWizChart()
        {
            this.InitializeComponent();
            // Starts with the second of the two controller types. Its index goes to
            // fmChildform.LoadFile as the device type.
            this.cmbDeviceType.SelectedIndex = 1;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Loads only the highlighted parameter, not the checked ones, into a new child form.
        /// Nothing happens when no item is highlighted.
        /// </summary>
        private void btnLoadCurrent_Click(object sender, EventArgs e)
        {
            if (this.clbParams.SelectedItem != null)
            {
                int deviceType = this.cmbDeviceType.SelectedIndex;
                if ((deviceType < 0) || (deviceType > 1))
                {
                    MessageBox.Show("Неверный выбор типа контроллера");
                }
                string itemText = this.clbParams.GetItemText(this.clbParams.SelectedItem);
                // The signal number comes after the last '=' or space in the item text, which is the
                // format written in tabPage2_Enter.
                string[] strArray = itemText.Split(new char[] { '=', ' ' });
                int number = Convert.ToInt32(strArray[strArray.Length - 1]);
                int index = -1;
                for (int i = 0; i < this.signals.Length; i++)
                {
                    if (this.signals[i].signum == number)
                    {
                        index = i;
                        break;
                    }
                }
                fmChildform form = new fmChildform {
                    MdiParent = base.MdiParent
                };
                form.Show();
                // Only the array reference is read, so sorting it here also reorders the dates
                // held in signals, and they load in date order.
                Signal signal = this.signals[index];
                Array.Sort<DateTime>(signal.sigdates);
                for (int j = 0; j < signal.sigdates.Length; j++)
                {
                    // Year 1 is the year of a default DateTime, so such entries get no file name
                    // and are not loaded.
                    if (signal.sigdates[j].Year != 1)
                    {
                        // Rebuilds the file name from the date in the same DDMMYY form that
                        // tabPage2_Enter parses, so 5 July 2013 gives "050713.dat". The year is
                        // printed as Year minus 2000.
                        string fileName = string.Format("{0:00}", signal.sigdates[j].Day) + string.Format("{0:00}", signal.sigdates[j].Month) + string.Format("{0:00}", signal.sigdates[j].Year - 2000) + ".dat";
                        form.LoadFile(deviceType, signal.path + fileName, signal.signame, signal.sigdates[j].Year, signal.sigdates[j].Month, signal.sigdates[j].Day);
                    }
                }
            }
        }

        /// <summary>
        /// Loads every checked parameter, one after another, into a single child form. The form is
        /// opened and shown before the loop, so it appears even when nothing is checked.
        /// </summary>
        private void btnLoadSelected_Click(object sender, EventArgs e)
        {
            fmChildform form = new fmChildform {
                MdiParent = base.MdiParent
            };
            form.Show();
            int deviceType = this.cmbDeviceType.SelectedIndex;
            if ((deviceType < 0) || (deviceType > 1))
            {
                MessageBox.Show("Неверный выбор типа контроллера");
            }
            for (int i = 0; i < this.clbParams.CheckedItems.Count; i++)
            {
                string itemText = this.clbParams.GetItemText(this.clbParams.CheckedItems[i]);
                string[] strArray = itemText.Split(new char[] { '=', ' ' });
                int number = Convert.ToInt32(strArray[strArray.Length - 1]);
                int index = -1;
                for (int j = 0; j < this.signals.Length; j++)
                {
                    if (this.signals[j].signum == number)
                    {
                        index = j;
                        break;
                    }
                }
                Signal signal = this.signals[index];
                Array.Sort<DateTime>(signal.sigdates);
                for (int k = 0; k < signal.sigdates.Length; k++)
                {
                    // Builds the same DDMMYY name as btnLoadCurrent_Click, but before the Year 1
                    // check, which then decides whether the file is loaded.
                    string fileName = string.Format("{0:00}", signal.sigdates[k].Day) + string.Format("{0:00}", signal.sigdates[k].Month) + string.Format("{0:00}", signal.sigdates[k].Year - 2000) + ".dat";
                    if (signal.sigdates[k].Year != 1)
                    {
                        form.LoadFile(deviceType, signal.path + fileName, signal.signame, signal.sigdates[k].Year, signal.sigdates[k].Month, signal.sigdates[k].Day);
                    }
                }
            }
        }

        /// <summary>
        /// Moves one page forward. On the last page, tabPage2_Enter has already disabled this
        /// button.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            int selectedIndex = this.tabControl1.SelectedIndex;
            if (selectedIndex < this.tabControl1.TabCount)
            {
                this.tabControl1.SelectedIndex++;
            }
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            int selectedIndex = this.tabControl1.SelectedIndex;
            if (selectedIndex > 0)
            {
                this.tabControl1.SelectedIndex--;
            }
        }

        /// <summary>
        /// The dialog opens at the folder typed in the combo box. On OK, a folder not yet in the
        /// history is appended, and when ten are stored the oldest, at position 0, is dropped
        /// first. For example, ten entries plus a new folder still gives ten, with the new one
        /// last. The history is then written to the registry at once.
        /// </summary>
        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            this.folderBrowserDialog1.SelectedPath = this.cmbPath.Text;
            if (this.folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                this.cmbPath.Text = this.folderBrowserDialog1.SelectedPath;
                if (!this.cmbPath.Items.Contains(this.folderBrowserDialog1.SelectedPath))
                {
                    if (this.cmbPath.Items.Count >= 10)
                    {
                        this.cmbPath.Items.RemoveAt(0);
                    }
                    this.cmbPath.Items.Add(this.folderBrowserDialog1.SelectedPath);
                }
                this.btnNext.Enabled = true;
                this.SavePath();
            }
            else if (this.cmbPath.Text == "")
            {
                this.btnNext.Enabled = false;
            }
        }

        /// <summary>
        /// Any click in the list, including one that only moves the highlight, redraws the calendar
        /// for the highlighted parameter.
        /// </summary>
        private void clbParams_Click(object sender, EventArgs e)
        {
            this.SetSelectedDays();
        }

        /// <summary>
        /// Next is enabled exactly when a folder path has been typed or picked.
        /// </summary>
        private void cmbPath_TextChanged(object sender, EventArgs e)
        {
            if (this.cmbPath.Text == "")
            {
                this.btnNext.Enabled = false;
            }
            else
            {
                this.btnNext.Enabled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tab control sits 22 pixels above the client area with flat-button tabs, which moves
        /// its tab strip up out of view, so pages change through Prev and Next.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(fmImportWizChart));
            this.btnClose = new Button();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.cmbPath = new ComboBox();
            this.pictureBox1 = new PictureBox();
            this.btnSelectFolder = new Button();
            this.label1 = new Label();
            this.tabPage2 = new TabPage();
            this.toolStrip1 = new ToolStrip();
            this.tsbSelAll = new ToolStripButton();
            this.tsbDeselAll = new ToolStripButton();
            this.btnLoadSelected = new Button();
            this.btnLoadCurrent = new Button();
            this.label3 = new Label();
            this.clbParams = new CheckedListBox();
            this.label2 = new Label();
            this.monthCalendar1 = new Pabo.Calendar.MonthCalendar();
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.btnNext = new Button();
            this.btnPrev = new Button();
            this.cmbDeviceType = new ComboBox();
            this.label4 = new Label();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((ISupportInitialize) this.pictureBox1).BeginInit();
            this.tabPage2.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            base.SuspendLayout();
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.Location = new Point(0x205, 0x185);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(0x4b, 0x17);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Закрыть";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl1.Appearance = TabAppearance.FlatButtons;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new Point(0, -22);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(0x25d, 0x195);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.TabStop = false;
            this.tabControl1.Selected += new TabControlEventHandler(this.tabControl1_Selected);
            this.tabPage1.Controls.Add(this.cmbPath);
            this.tabPage1.Controls.Add(this.pictureBox1);
            this.tabPage1.Controls.Add(this.btnSelectFolder);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Location = new Point(4, 0x19);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(0x251, 0x178);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "1";
            this.tabPage1.UseVisualStyleBackColor = true;
            this.tabPage1.Enter += new EventHandler(this.tabPage1_Enter);
            this.cmbPath.FormattingEnabled = true;
            this.cmbPath.Location = new Point(0x3a, 0x4b);
            this.cmbPath.Name = "cmbPath";
            this.cmbPath.Size = new Size(0x1d3, 0x15);
            this.cmbPath.TabIndex = 5;
            this.cmbPath.Text = "c:\\Обменник\\555\\recorder\\";
            this.cmbPath.TextChanged += new EventHandler(this.cmbPath_TextChanged);
            this.pictureBox1.Image = (Image) manager.GetObject("pictureBox1.Image");
            this.pictureBox1.InitialImage = (Image) manager.GetObject("pictureBox1.InitialImage");
            this.pictureBox1.Location = new Point(0x3a, 0x66);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0xe8, 0xff);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            this.btnSelectFolder.Location = new Point(0x213, 0x49);
            this.btnSelectFolder.Name = "btnSelectFolder";
            this.btnSelectFolder.Size = new Size(0x19, 0x17);
            this.btnSelectFolder.TabIndex = 3;
            this.btnSelectFolder.Text = "...";
            this.btnSelectFolder.UseVisualStyleBackColor = true;
            this.btnSelectFolder.Click += new EventHandler(this.btnSelectFolder_Click);
            this.label1.AutoSize = true;
            this.label1.Location = new Point(0x18, 0x1d);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x120, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "1. Выберите папку \"Recorder\" с данными регистратора";
            this.tabPage2.Controls.Add(this.label4);
            this.tabPage2.Controls.Add(this.cmbDeviceType);
            this.tabPage2.Controls.Add(this.toolStrip1);
            this.tabPage2.Controls.Add(this.btnLoadSelected);
            this.tabPage2.Controls.Add(this.btnLoadCurrent);
            this.tabPage2.Controls.Add(this.label3);
            this.tabPage2.Controls.Add(this.clbParams);
            this.tabPage2.Controls.Add(this.label2);
            this.tabPage2.Controls.Add(this.monthCalendar1);
            this.tabPage2.Location = new Point(4, 0x19);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(0x251, 0x178);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "2";
            this.tabPage2.UseVisualStyleBackColor = true;
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.CanOverflow = false;
            this.toolStrip1.Dock = DockStyle.None;
            this.toolStrip1.GripMargin = new Padding(0);
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.ImeMode = ImeMode.NoControl;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.tsbSelAll, this.tsbDeselAll });
            this.toolStrip1.Location = new Point(0x105, 15);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new Padding(0);
            this.toolStrip1.RenderMode = ToolStripRenderMode.System;
            this.toolStrip1.Size = new Size(0x2f, 0x19);
            this.toolStrip1.TabIndex = 5;
            this.toolStrip1.Text = "toolStrip1";
            this.tsbSelAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbSelAll.Image = (Image) manager.GetObject("tsbSelAll.Image");
            this.tsbSelAll.ImageTransparentColor = Color.Magenta;
            this.tsbSelAll.Name = "tsbSelAll";
            this.tsbSelAll.Size = new Size(0x17, 0x16);
            this.tsbSelAll.Text = "Выбрать все";
            this.tsbSelAll.ToolTipText = "Выбрать все";
            this.tsbSelAll.Click += new EventHandler(this.tsbSelAll_Click);
            this.tsbDeselAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbDeselAll.Image = (Image) manager.GetObject("tsbDeselAll.Image");
            this.tsbDeselAll.ImageTransparentColor = Color.Magenta;
            this.tsbDeselAll.Name = "tsbDeselAll";
            this.tsbDeselAll.RightToLeft = RightToLeft.Yes;
            this.tsbDeselAll.Size = new Size(0x17, 0x16);
            this.tsbDeselAll.Text = "Сбросить выбор";
            this.tsbDeselAll.ToolTipText = "Сбросить выбор";
            this.tsbDeselAll.Click += new EventHandler(this.tsbDeselAll_Click);
            this.btnLoadSelected.Location = new Point(0x146, 0xfe);
            this.btnLoadSelected.Name = "btnLoadSelected";
            this.btnLoadSelected.Size = new Size(0x8b, 0x27);
            this.btnLoadSelected.TabIndex = 4;
            this.btnLoadSelected.Text = "Загрузить выбранные";
            this.btnLoadSelected.UseVisualStyleBackColor = true;
            this.btnLoadSelected.Click += new EventHandler(this.btnLoadSelected_Click);
            this.btnLoadCurrent.Location = new Point(0x1d7, 0xfe);
            this.btnLoadCurrent.Name = "btnLoadCurrent";
            this.btnLoadCurrent.Size = new Size(0x65, 0x27);
            this.btnLoadCurrent.TabIndex = 3;
            this.btnLoadCurrent.Text = "Загрузить текущий";
            this.btnLoadCurrent.UseVisualStyleBackColor = true;
            this.btnLoadCurrent.Click += new EventHandler(this.btnLoadCurrent_Click);
            this.label3.AutoSize = true;
            this.label3.Location = new Point(0x143, 0x11);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x61, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "3. Выберите даты";
            this.clbParams.FormattingEnabled = true;
            this.clbParams.Location = new Point(0x1d, 40);
            this.clbParams.Name = "clbParams";
            this.clbParams.Size = new Size(0x119, 0x130);
            this.clbParams.TabIndex = 1;
            this.clbParams.Click += new EventHandler(this.clbParams_Click);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(0x1a, 0x11);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0xc7, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "2. Выберите параметры для загрузки";
            this.monthCalendar1.ActiveMonth.Month = 11;
            this.monthCalendar1.ActiveMonth.Year = 2012;
            this.monthCalendar1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.monthCalendar1.Culture = new CultureInfo("ru-RU");
            this.monthCalendar1.FirstDayOfWeek = 2;
            this.monthCalendar1.Footer.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
            this.monthCalendar1.Header.BackColor1 = Color.FromArgb(0xe0, 0xe0, 0xe0);
            this.monthCalendar1.Header.BackColor2 = SystemColors.ActiveCaptionText;
            this.monthCalendar1.Header.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
            this.monthCalendar1.ImageList = null;
            this.monthCalendar1.Location = new Point(0x146, 40);
            this.monthCalendar1.MaxDate = new DateTime(2099, 11, 30, 0, 0, 0, 0);
            this.monthCalendar1.MinDate = new DateTime(2000, 11, 30, 0, 0, 0, 0);
            this.monthCalendar1.MinimumSize = new Size(0x7c, 0x6a);
            this.monthCalendar1.Month.BackgroundImage = null;
            this.monthCalendar1.Month.BorderStyles.Selected = ButtonBorderStyle.None;
            this.monthCalendar1.Month.Colors.Selected.BackColor = Color.White;
            this.monthCalendar1.Month.Colors.Selected.Border = Color.White;
            this.monthCalendar1.Month.DateFont = new Font("Microsoft Sans Serif", 8.25f);
            this.monthCalendar1.Month.TextAlign = Pabo.Calendar.mcItemAlign.MiddleRight;
            this.monthCalendar1.Month.TextFont = new Font("Microsoft Sans Serif", 8.25f);
            this.monthCalendar1.Month.Transparency.Background = 0xff;
            this.monthCalendar1.Month.Transparency.Text = 0xff;
            this.monthCalendar1.Name = "monthCalendar1";
            this.monthCalendar1.ShowFooter = false;
            this.monthCalendar1.ShowToday = false;
            this.monthCalendar1.Size = new Size(0xf6, 0xca);
            this.monthCalendar1.TabIndex = 0;
            this.monthCalendar1.Weekdays.Font = new Font("Microsoft Sans Serif", 8.25f);
            this.monthCalendar1.Weeknumbers.Font = new Font("Microsoft Sans Serif", 8.25f);
            this.monthCalendar1.DaySelected += new Pabo.Calendar.DaySelectedEventHandler(this.monthCalendar1_DaySelected);
            this.monthCalendar1.DayDeselected += new Pabo.Calendar.DaySelectedEventHandler(this.monthCalendar1_DayDeselected);
            this.btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnNext.Location = new Point(0x1ab, 0x185);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(0x4b, 0x17);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "Далее";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            this.btnPrev.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnPrev.Location = new Point(0x15a, 0x185);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new Size(0x4b, 0x17);
            this.btnPrev.TabIndex = 3;
            this.btnPrev.Text = "Назад";
            this.btnPrev.UseVisualStyleBackColor = true;
            this.btnPrev.Click += new EventHandler(this.btnPrev_Click);
            this.cmbDeviceType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDeviceType.FormattingEnabled = true;
            this.cmbDeviceType.Items.AddRange(new object[] { "ВЕКТОР 6432.20", "ВЕКТОР 6432.30" });
            this.cmbDeviceType.Location = new Point(0x1bf, 0x143);
            this.cmbDeviceType.Name = "cmbDeviceType";
            this.cmbDeviceType.Size = new Size(0x7d, 0x15);
            this.cmbDeviceType.TabIndex = 6;
            this.label4.AutoSize = true;
            this.label4.Location = new Point(339, 0x146);
            this.label4.Name = "label4";
            this.label4.Size = new Size(0x46, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Контроллер:";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x25c, 0x1a8);
            base.Controls.Add(this.btnPrev);
            base.Controls.Add(this.btnNext);
            base.Controls.Add(this.tabControl1);
            base.Controls.Add(this.btnClose);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "fmImportWizChart";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            this.Text = "Импорт данных регистратора";
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            ((ISupportInitialize) this.pictureBox1).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Adds stored folders to the history list. The count comes from w1pathct, capped at 10,
        /// and the paths from w1path0, w1path1 and so on. Entries already in the list are skipped,
        /// since this runs each time page one is entered. If the key is absent, the list is left as
        /// it is.
        /// </summary>
        private void LoadPath()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"software\KB Agava\CalroRix 2\Settings", true);
            int count = 0;
            if (key != null)
            {
                count = (int) key.GetValue("w1pathct", 0);
                if (count > 10)
                {
                    count = 10;
                }
                for (int i = 0; i < count; i++)
                {
                    string item = (string) key.GetValue("w1path" + i.ToString());
                    if (!this.cmbPath.Items.Contains(item))
                    {
                        this.cmbPath.Items.Add(item);
                    }
                }
                key.Close();
            }
        }

        private void monthCalendar1_DayDeselected(object sender, Pabo.Calendar.DaySelectedEventArgs e)
        {
        }

        /// <summary>
        /// Toggles each date selected in the calendar in the highlighted parameter's date list. A
        /// date already there is removed, and any other is appended. For example, dates {5 Jul}
        /// with 5 Jul and 6 Jul selected give {6 Jul}. The marks are then redrawn. Comparison is
        /// exact DateTime equality, and the stored dates are at midnight.
        /// </summary>
        private void monthCalendar1_DaySelected(object sender, Pabo.Calendar.DaySelectedEventArgs e)
        {
            if (this.clbParams.SelectedItem != null)
            {
                string itemText = this.clbParams.GetItemText(this.clbParams.SelectedItem);
                string[] strArray = itemText.Split(new char[] { '=', ' ' });
                int number = Convert.ToInt32(strArray[strArray.Length - 1]);
                int index = -1;
                for (int i = 0; i < this.signals.Length; i++)
                {
                    if (this.signals[i].signum == number)
                    {
                        index = i;
                        break;
                    }
                }
                Pabo.Calendar.SelectedDatesCollection selectedDates = this.monthCalendar1.SelectedDates;
                bool found = false;
                for (int j = 0; j < selectedDates.Count; j++)
                {
                    for (int k = 0; k < this.signals[index].sigdates.Length; k++)
                    {
                        if (this.signals[index].sigdates[k] == selectedDates[j])
                        {
                            found = true;
                            this.signals[index].sigdates = this.Remove(this.signals[index].sigdates, selectedDates[j]);
                            break;
                        }
                        // found must describe only the last comparison. A match breaks out with it
                        // true, and finishing the loop leaves it false.
                        found = false;
                    }
                    // No match means the date is new, so the array is grown by one slot and the
                    // date is written into the last position.
                    if (!found)
                    {
                        int length = this.signals[index].sigdates.Length;
                        Array.Resize<DateTime>(ref this.signals[index].sigdates, length + 1);
                        this.signals[index].sigdates[length] = selectedDates[j];
                    }
                }
                this.SetSelectedDays();
            }
        }

        private void monthCalendar1_SELCHANGE(DateTime Start, DateTime End)
        {
        }

        /// <summary>
        /// Returns a new array one element shorter, without the first element equal to item. The
        /// only caller calls it after finding a match. For example, [a, b, c] without b: index is
        /// 1, a is copied, from reaches 1 and skips to 2, and c is copied, giving [a, c].
        /// </summary>
        private DateTime[] Remove(DateTime[] array, DateTime item)
        {
            int index = -1;
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == item)
                {
                    index = i;
                    break;
                }
            }
            DateTime[] result = new DateTime[array.Length - 1];
            int to = 0;
            int from = 0;
            while (to < result.Length)
            {
                if (from == index)
                {
                    from++;
                }
                result[to] = array[from];
                to++;
                from++;
            }
            return result;
        }

        /// <summary>
        /// Writes the first ten history entries as w1path0 to w1path9, along with their count, and
        /// creates the settings key when it does not exist. Values left over from a longer earlier
        /// list stay in the registry, but LoadPath reads only up to the stored count.
        /// </summary>
        private void SavePath()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"software\KB Agava\CalroRix 2\Settings", true);
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey(@"software\KB Agava\CalroRix 2\Settings");
            }
            int count = this.cmbPath.Items.Count;
            if (count > 10)
            {
                count = 10;
            }
            key.SetValue("w1pathct", count);
            for (int i = 0; i < count; i++)
            {
                key.SetValue("w1path" + i.ToString(), this.cmbPath.Items[i]);
            }
            key.Close();
        }

        /// <summary>
        /// Clears every calendar mark, then marks each date of the highlighted parameter in pale
        /// green and turns the calendar to the earliest of them. With no highlighted item, the
        /// calendar is left without marks.
        /// </summary>
        private void SetSelectedDays()
        {
            this.monthCalendar1.Dates.Clear();
            int selectedIndex = this.clbParams.SelectedIndex;
            if (selectedIndex != -1)
            {
                string itemText = this.clbParams.GetItemText(this.clbParams.SelectedItem);
                string[] strArray = itemText.Split(new char[] { '=', ' ' });
                int number = Convert.ToInt32(strArray[strArray.Length - 1]);
                int index = -1;
                for (int i = 0; i < this.signals.Length; i++)
                {
                    if (this.signals[i].signum == number)
                    {
                        index = i;
                        break;
                    }
                }
                Pabo.Calendar.DateItem[] items = new Pabo.Calendar.DateItem[this.signals[index].sigdates.Length];
                items.Initialize();
                for (int j = 0; j < this.signals[index].sigdates.Length; j++)
                {
                    items[j] = new Pabo.Calendar.DateItem();
                    // Rebuilding the date from year, month and day drops any time of day, so the
                    // mark falls on the whole day.
                    items[j].Date = new DateTime(this.signals[index].sigdates[j].Year, this.signals[index].sigdates[j].Month, this.signals[index].sigdates[j].Day);
                    items[j].BackColor1 = Color.PaleGreen;
                }
                this.monthCalendar1.AddDateInfo(items);
                this.monthCalendar1.Refresh();
                Signal signal = this.signals[index];
                // The sort puts the earliest date at position 0 and also reorders the array stored
                // in signals.
                Array.Sort<DateTime>(signal.sigdates);
                if (signal.sigdates.Length > 0)
                {
                    this.monthCalendar1.ActiveMonth.Month = signal.sigdates[0].Month;
                    this.monthCalendar1.ActiveMonth.Year = signal.sigdates[0].Year;
                }
                this.monthCalendar1.Invalidate();
            }
        }

        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            // Page 2 is set up when the wizard comes to it. Its Enter event is not used for that,
            // since Mono raises it again each time the focus moves between the page's controls.
            if (e.TabPage == this.tabPage2)
            {
                this.tabPage2_Enter(sender, e);
            }
        }

        /// <summary>
        /// Prev is disabled on the first page. Next follows the path text, which overrides the
        /// result of the last-page check just above. The registry history is merged into the list
        /// each time the page is entered.
        /// </summary>
        private void tabPage1_Enter(object sender, EventArgs e)
        {
            int selectedIndex = this.tabControl1.SelectedIndex;
            if (selectedIndex == (this.tabControl1.TabCount - 1))
            {
                this.btnNext.Enabled = false;
            }
            else
            {
                this.btnNext.Enabled = true;
            }
            this.btnPrev.Enabled = false;
            if (this.cmbPath.Text == "")
            {
                this.btnNext.Enabled = false;
            }
            else
            {
                this.btnNext.Enabled = true;
            }
            this.LoadPath();
        }

        /// <summary>
        /// Rebuilds the wizard's data. ai.sig holds one signal per tab-separated line: the name,
        /// then its number in the first non-empty field after it. signals.dat in the chosen folder
        /// is read as a sequence of 16-bit numbers, which ends at 0xFFFF or at the end of the file.
        /// Each number becomes one checked list item, and its dates come from its subfolder's file
        /// names.
        /// </summary>
        private void tabPage2_Enter(object sender, EventArgs e)
        {
            int selectedIndex = this.tabControl1.SelectedIndex;
            if (selectedIndex == (this.tabControl1.TabCount - 1))
            {
                this.btnNext.Enabled = false;
            }
            else
            {
                this.btnNext.Enabled = true;
            }
            this.btnPrev.Enabled = true;
            // The list is rebuilt from the files every time the wizard comes to page 2, so ticks and
            // day choices made earlier are discarded.
            this.clbParams.Items.Clear();
            string path = "ai.sig";
            if (File.Exists(path))
            {
                // ai.sig is read as Windows-1251 text.
                StreamReader reader = new StreamReader(path, Encoding.GetEncoding(1251), false, 256000);
                this.signals = new Signal[1000];
                int i = 0;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] strArray = line.Split(new char[] { '\t' });
                    if (strArray.Length >= 2)
                    {
                        this.signals[i].signame = strArray[0];
                        int index = 1;
                        // Runs of empty fields after the name are skipped. For example,
                        // "Pressure\t\t12" gives signum 12, because strArray[1] is empty and
                        // strArray[2] is not.
                        if (strArray[index] == "")
                        {
                            while (index < strArray.Length)
                            {
                                index++;
                                if (strArray[index] != "")
                                {
                                    break;
                                }
                            }
                        }
                        this.signals[i].signum = Convert.ToUInt16(strArray[index]);
                        i++;
                    }
                }
                reader.Close();
                path = this.cmbPath.Text + @"\signals.dat";
                if (File.Exists(path))
                {
                    FileStream input = new FileStream(path, FileMode.Open, FileAccess.Read);
                    BinaryReader binaryReader = new BinaryReader(input);
                    while (input.Position < input.Length)
                    {
                        // BinaryReader reads each number as two bytes, low byte first.
                        ushort number = binaryReader.ReadUInt16();
                        if (number == ushort.MaxValue)
                        {
                            break;
                        }
                        string item = "Параметр ";
                        int index = 0;
                        while (index < i)
                        {
                            if (this.signals[index].signum == number)
                            {
                                // The list text always ends with "= number". The other handlers
                                // split on '=' and ' ', and take the last piece to find the signal.
                                item = this.signals[index].signame + " = ";
                                break;
                            }
                            index++;
                        }
                        item = item + Convert.ToString(number);
                        // A number not found in ai.sig gets a new entry named "Параметр N". i is
                        // read before it is incremented, so index still points at that new entry
                        // for the dates stored below.
                        if (index == i)
                        {
                            this.signals[i].signum = number;
                            this.signals[i++].signame = item;
                        }
                        this.clbParams.Items.Add(item, true);
                        // Each parameter's day files sit in a subfolder named by its number, under
                        // the chosen folder. A missing subfolder counts as one without day files.
                        string folder = this.cmbPath.Text + @"\" + Convert.ToString(number);
                        string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.dat") : new string[0];
                        // index is the loop position where the search for the number stopped. When
                        // the number is known, the dates and files go onto the matching entry of
                        // signals.
                        this.signals[index].sigdates = new DateTime[files.Length];
                        this.signals[index].sigfiles = new string[files.Length];
                        this.signals[index].path = folder + @"\";
                        int fileIndex = 0;
                        if (files.Length > 0)
                        {
                            foreach (string file in files)
                            {
                                string[] parts = file.Split(new char[] { '\\', '/' });
                                string name = parts[parts.Length - 1];
                                name = name.Replace(".dat", "");
                                // The name is the last part of the path without ".dat", read as
                                // DDMMYY with 2000 added to the year. For example, "311299" gives
                                // 31 December 2099.
                                DateTime time = new DateTime(Convert.ToInt32(name.Substring(4, 2)) + 2000, Convert.ToInt32(name.Substring(2, 2)), Convert.ToInt32(name.Substring(0, 2)), 0, 0, 0);
                                this.signals[index].sigdates[fileIndex] = time;
                                this.signals[index].sigfiles[fileIndex] = file;
                                fileIndex++;
                            }
                        }
                        else
                        {
                            // Shown once for each listed parameter that has no day files.
                            MessageBox.Show("Отсутствуют данные регистратора");
                        }
                    }
                    binaryReader.Close();
                    input.Close();
                    // Highlighting the first item lets SetSelectedDays show its dates straight
                    // away.
                    if (this.clbParams.Items.Count > 0)
                    {
                        this.clbParams.SetSelected(0, true);
                    }
                    this.SetSelectedDays();
                }
                else
                {
                    MessageBox.Show("Отсутствует файл signals.dat");
                }
            }
            else
            {
                MessageBox.Show("Отсутствует файл ai.sig");
            }
        }

        /// <summary>
        /// Unchecks every item. The highlighted item stays as it is, so the calendar does not
        /// change. Update then repaints the list.
        /// </summary>
        private void tsbDeselAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.clbParams.Items.Count; i++)
            {
                this.clbParams.SetItemChecked(i, false);
            }
            this.clbParams.Update();
        }

        /// <summary>
        /// Checks every item, which puts all of them in the set btnLoadSelected_Click loads.
        /// </summary>
        private void tsbSelAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.clbParams.Items.Count; i++)
            {
                this.clbParams.SetItemChecked(i, true);
            }
            this.clbParams.Update();
        }
    }
}
