namespace CalroRix
{
    partial class fmChildform
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fmChildform));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbSaveFile = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbPageSetup = new System.Windows.Forms.ToolStripButton();
            this.tbsPrintPreview = new System.Windows.Forms.ToolStripButton();
            this.tsbPrint = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbEdit = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbLegend = new System.Windows.Forms.ToolStripButton();
            this.tsbProperties = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tssXPos = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssYPos = new System.Windows.Forms.ToolStripStatusLabel();
            this.scPanel = new System.Windows.Forms.SplitContainer();
            this.zgChart1 = new ZedGraph.ZedGraphControl();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.tsbExportData = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.scPanel.Panel1.SuspendLayout();
            this.scPanel.Panel2.SuspendLayout();
            this.scPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbSaveFile,
            this.toolStripSeparator2,
            this.tsbPageSetup,
            this.tbsPrintPreview,
            this.tsbPrint,
            this.toolStripSeparator1,
            this.tsbEdit,
            this.toolStripSeparator3,
            this.tsbLegend,
            this.tsbProperties,
            this.tsbExportData});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(690, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbSaveFile
            // 
            this.tsbSaveFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSaveFile.Image = ((System.Drawing.Image)(resources.GetObject("tsbSaveFile.Image")));
            this.tsbSaveFile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSaveFile.Name = "tsbSaveFile";
            this.tsbSaveFile.Size = new System.Drawing.Size(23, 22);
            this.tsbSaveFile.Text = "Сохранить графики(и)";
            this.tsbSaveFile.Click += new System.EventHandler(this.tsbSaveFile_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbPageSetup
            // 
            this.tsbPageSetup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPageSetup.Image = ((System.Drawing.Image)(resources.GetObject("tsbPageSetup.Image")));
            this.tsbPageSetup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPageSetup.Name = "tsbPageSetup";
            this.tsbPageSetup.Size = new System.Drawing.Size(23, 22);
            this.tsbPageSetup.Text = "Параметры печати";
            this.tsbPageSetup.Click += new System.EventHandler(this.tsbPageSetup_Click);
            // 
            // tbsPrintPreview
            // 
            this.tbsPrintPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbsPrintPreview.Image = ((System.Drawing.Image)(resources.GetObject("tbsPrintPreview.Image")));
            this.tbsPrintPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbsPrintPreview.Name = "tbsPrintPreview";
            this.tbsPrintPreview.Size = new System.Drawing.Size(23, 22);
            this.tbsPrintPreview.Text = "Предварительный просмотр";
            this.tbsPrintPreview.Click += new System.EventHandler(this.tbsPrintPreview_Click);
            // 
            // tsbPrint
            // 
            this.tsbPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPrint.Image = ((System.Drawing.Image)(resources.GetObject("tsbPrint.Image")));
            this.tsbPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPrint.Name = "tsbPrint";
            this.tsbPrint.Size = new System.Drawing.Size(23, 22);
            this.tsbPrint.Text = "Печать";
            this.tsbPrint.Click += new System.EventHandler(this.tsbPrint_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbEdit
            // 
            this.tsbEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbEdit.Enabled = false;
            this.tsbEdit.Image = ((System.Drawing.Image)(resources.GetObject("tsbEdit.Image")));
            this.tsbEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbEdit.Name = "tsbEdit";
            this.tsbEdit.Size = new System.Drawing.Size(23, 22);
            this.tsbEdit.Text = "Редактирование";
            this.tsbEdit.ToolTipText = "Редактирование тренда";
            this.tsbEdit.Click += new System.EventHandler(this.tsbEdit_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbLegend
            // 
            this.tsbLegend.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbLegend.Enabled = false;
            this.tsbLegend.Image = ((System.Drawing.Image)(resources.GetObject("tsbLegend.Image")));
            this.tsbLegend.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbLegend.Name = "tsbLegend";
            this.tsbLegend.Size = new System.Drawing.Size(23, 22);
            this.tsbLegend.Text = "Легенда";
            this.tsbLegend.Click += new System.EventHandler(this.tsbLegend_Click);
            // 
            // tsbProperties
            // 
            this.tsbProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbProperties.Image = ((System.Drawing.Image)(resources.GetObject("tsbProperties.Image")));
            this.tsbProperties.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbProperties.Name = "tsbProperties";
            this.tsbProperties.Size = new System.Drawing.Size(23, 22);
            this.tsbProperties.Text = "Окно ствойств";
            this.tsbProperties.Click += new System.EventHandler(this.tsbProperties_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssXPos,
            this.tssYPos});
            this.statusStrip1.Location = new System.Drawing.Point(0, 402);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(690, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tssXPos
            // 
            this.tssXPos.AutoSize = false;
            this.tssXPos.Name = "tssXPos";
            this.tssXPos.Size = new System.Drawing.Size(125, 17);
            this.tssXPos.Text = "X:";
            this.tssXPos.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tssYPos
            // 
            this.tssYPos.AutoSize = false;
            this.tssYPos.Name = "tssYPos";
            this.tssYPos.Size = new System.Drawing.Size(60, 17);
            this.tssYPos.Text = "Y:";
            this.tssYPos.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // scPanel
            // 
            this.scPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scPanel.Location = new System.Drawing.Point(0, 25);
            this.scPanel.Name = "scPanel";
            // 
            // scPanel.Panel1
            // 
            this.scPanel.Panel1.Controls.Add(this.zgChart1);
            this.scPanel.Panel1MinSize = 500;
            // 
            // scPanel.Panel2
            // 
            this.scPanel.Panel2.Controls.Add(this.propertyGrid1);
            this.scPanel.Panel2MinSize = 0;
            this.scPanel.Size = new System.Drawing.Size(690, 377);
            this.scPanel.SplitterDistance = 506;
            this.scPanel.TabIndex = 3;
            this.scPanel.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.scPanel_SplitterMoved);
            this.scPanel.ClientSizeChanged += new System.EventHandler(this.scPanel_ClientSizeChanged);
            this.scPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.scPanel_MouseUp);
            this.scPanel.Resize += new System.EventHandler(this.scPanel_Resize);
            // 
            // zgChart1
            // 
            this.zgChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zgChart1.Location = new System.Drawing.Point(0, 0);
            this.zgChart1.Name = "zgChart1";
            this.zgChart1.ScrollGrace = 0D;
            this.zgChart1.ScrollMaxX = 0D;
            this.zgChart1.ScrollMaxY = 0D;
            this.zgChart1.ScrollMaxY2 = 0D;
            this.zgChart1.ScrollMinX = 0D;
            this.zgChart1.ScrollMinY = 0D;
            this.zgChart1.ScrollMinY2 = 0D;
            this.zgChart1.Size = new System.Drawing.Size(506, 377);
            this.zgChart1.TabIndex = 1;
            this.zgChart1.PointValueEvent += new ZedGraph.ZedGraphControl.PointValueHandler(this.zgChart1_PointValueEvent);
            this.zgChart1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.zgChart1_MouseClick);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(180, 377);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
            // 
            // tsbExportData
            // 
            this.tsbExportData.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbExportData.Image = ((System.Drawing.Image)(resources.GetObject("tsbExportData.Image")));
            this.tsbExportData.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbExportData.Name = "tsbExportData";
            this.tsbExportData.Size = new System.Drawing.Size(23, 22);
            this.tsbExportData.Text = "Export data";
            this.tsbExportData.Click += new System.EventHandler(this.tsbExportData_Click);
            // 
            // fmChildform
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(690, 424);
            this.Controls.Add(this.scPanel);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "fmChildform";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "График";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.fmChildform_FormClosing);
            this.Load += new System.EventHandler(this.fmChildform_Load);
            this.Shown += new System.EventHandler(this.fmChildform_Shown);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.scPanel.Panel1.ResumeLayout(false);
            this.scPanel.Panel2.ResumeLayout(false);
            this.scPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbLegend;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tssXPos;
        private System.Windows.Forms.ToolStripStatusLabel tssYPos;
        private System.Windows.Forms.ToolStripButton tsbPrint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tbsPrintPreview;
        private System.Windows.Forms.ToolStripButton tsbPageSetup;
        private System.Windows.Forms.ToolStripButton tsbSaveFile;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton tsbEdit;
        private System.Windows.Forms.SplitContainer scPanel;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.ToolStripButton tsbProperties;
        public ZedGraph.ZedGraphControl zgChart1;
        private System.Windows.Forms.ToolStripButton tsbExportData;
    }
}
