using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace SAngler
{
    partial class fmAnaPlt
    {
        /// <summary>
        /// 必要なデザイナー変数
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// 画面の部品を作る
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chtMain = new Chart();
            this.pnlTool = new FlowLayoutPanel();
            this.btnOpen = new Button();
            this.lblAutorg = new Label();
            this.btnAnalysis = new Button();
            this.btnOutput = new Button();
            this.btnOutputGui = new Button();
            this.btnSaveImage = new Button();
            this.lblScaleX = new Label();
            this.txtXMin = new TextBox();
            this.txtXMax = new TextBox();
            this.lblScaleY = new Label();
            this.txtYMin = new TextBox();
            this.txtYMax = new TextBox();
            this.btnScaleApply = new Button();
            this.btnScaleReset = new Button();
            this.chkDoubleLog = new CheckBox();
            this.rdoLine = new RadioButton();
            this.rdoPoint = new RadioButton();
            this.chkMark = new CheckBox();
            this.btnShowRight = new Button();
            this.ttpMain = new ToolTip(this.components);
            this.cmbAutorg = new ComboBox();
            this.pnlRight = new Panel();
            this.dgPltFileList = new DataGridView();
            this.grpPoint = new GroupBox();
            this.lblPltFile = new Label();
            this.lblPltX = new Label();
            this.lblPltY = new Label();
            this.pnlBottom = new Panel();
            this.pnlGuiResult = new Panel();
            this.sbvGuiResult = new VScrollBar();
            this.ssStatus = new StatusStrip();
            this.tsStatus = new ToolStripStatusLabel();
            this.tsProgress = new ToolStripProgressBar();
            this.pnlAction = new Panel();
            this.lblAction = new Label();
            this.SuspendLayout();
            //
            // chtMain
            //
            this.chtMain.Dock = DockStyle.Fill;
            this.chtMain.ChartAreas.Add(new ChartArea());
            this.chtMain.MouseMove += new MouseEventHandler(this.chtMain_MouseMove);
            //
            // pnlTool
            //
            this.pnlTool.Dock = DockStyle.Top;
            this.pnlTool.AutoSize = true;
            this.pnlTool.Padding = new Padding(3);
            this.btnOpen.Text = "Open...";
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            this.lblAutorg.Text = "Autorg:";
            this.lblAutorg.AutoSize = true;
            this.lblAutorg.Margin = new Padding(8, 8, 0, 0);
            this.cmbAutorg.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAutorg.Width = 120;
            this.cmbAutorg.Items.AddRange(new object[] { emAutorgAppIndex.Autorg.ToString(), emAutorgAppIndex.Autorg_talvitec.ToString() });
            this.cmbAutorg.SelectedIndex = 0;
            this.cmbAutorg.SelectedIndexChanged += new System.EventHandler(this.cmbAutorg_SelectedIndexChanged);
            this.btnAnalysis.Text = "Guinier analysis";
            this.btnAnalysis.AutoSize = true;
            this.btnAnalysis.Click += new System.EventHandler(this.btnAnalysis_Click);
            this.btnOutput.Text = "Output data...";
            this.btnOutput.AutoSize = true;
            this.btnOutput.Click += new System.EventHandler(this.btnOutput_Click);
            this.btnOutputGui.Text = "Output Guinier result...";
            this.btnOutputGui.AutoSize = true;
            this.btnOutputGui.Click += new System.EventHandler(this.btnOutputGui_Click);
            this.btnSaveImage.Text = "Save image...";
            this.btnSaveImage.AutoSize = true;
            this.btnSaveImage.Click += new System.EventHandler(this.btnSaveImage_Click);
            this.lblScaleX.Text = "X:";
            this.lblScaleY.Text = "Y:";
            this.lblScaleX.AutoSize = this.lblScaleY.AutoSize = true;
            this.lblScaleX.Margin = this.lblScaleY.Margin = new Padding(8, 8, 0, 0);
            this.txtXMin.Width = this.txtXMax.Width = this.txtYMin.Width = this.txtYMax.Width = 80;
            this.btnScaleApply.Text = "Apply";
            this.btnScaleApply.Click += new System.EventHandler(this.btnScaleApply_Click);
            this.btnScaleReset.Text = "Reset";
            this.btnScaleReset.Click += new System.EventHandler(this.btnScaleReset_Click);
            this.chkDoubleLog.Text = "Double log";
            this.chkDoubleLog.CheckedChanged += new System.EventHandler(this.chkDoubleLog_CheckedChanged);
            this.rdoLine.Text = "Line";
            this.rdoLine.Checked = true;
            this.rdoPoint.Text = "Points";
            this.rdoLine.Width = this.rdoPoint.Width = 60;
            this.rdoPoint.CheckedChanged += new System.EventHandler(this.rdoPoint_CheckedChanged);
            this.chkMark.Text = "Marker";
            this.chkMark.Width = 70;
            this.chkMark.CheckedChanged += new System.EventHandler(this.chkMark_CheckedChanged);
            this.btnShowRight.Text = "Information";
            this.btnShowRight.AutoSize = true;
            this.btnShowRight.Click += new System.EventHandler(this.btnShowRight_Click);
            this.pnlTool.Controls.AddRange(new Control[] { this.btnOpen, this.lblAutorg, this.cmbAutorg, this.btnAnalysis, this.btnOutput, this.btnOutputGui, this.btnSaveImage,
                this.lblScaleX, this.txtXMin, this.txtXMax, this.lblScaleY, this.txtYMin, this.txtYMax, this.btnScaleApply, this.btnScaleReset,
                this.chkDoubleLog, this.rdoLine, this.rdoPoint, this.chkMark, this.btnShowRight });
            //
            // pnlRight
            //
            this.pnlRight.Dock = DockStyle.Right;
            this.pnlRight.Width = 320;
            this.dgPltFileList.Dock = DockStyle.Fill;
            this.dgPltFileList.AllowUserToAddRows = false;
            this.dgPltFileList.AllowUserToDeleteRows = false;
            this.dgPltFileList.RowHeadersVisible = false;
            this.dgPltFileList.BackgroundColor = Color.White;
            this.dgPltFileList.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Show", Width = 45 });
            this.dgPltFileList.Columns.Add(new DataGridViewImageColumn { HeaderText = "Color", Width = 45, ReadOnly = true });
            this.dgPltFileList.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "File", ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            this.dgPltFileList.CellContentClick += new DataGridViewCellEventHandler(this.dgPltFileList_CellContentClick);
            this.dgPltFileList.CellValueChanged += new DataGridViewCellEventHandler(this.dgPltFileList_CellValueChanged);
            this.grpPoint.Dock = DockStyle.Bottom;
            this.grpPoint.Height = 80;
            this.grpPoint.Text = "Point";
            this.lblPltFile.SetBounds(8, 18, 300, 18);
            this.lblPltX.SetBounds(8, 36, 300, 18);
            this.lblPltY.SetBounds(8, 54, 300, 18);
            this.lblPltFile.Text = this.lblPltX.Text = this.lblPltY.Text = DEF_STR;
            this.grpPoint.Controls.AddRange(new Control[] { this.lblPltFile, this.lblPltX, this.lblPltY });
            this.pnlRight.Controls.Add(this.dgPltFileList);
            this.pnlRight.Controls.Add(this.grpPoint);
            //
            // pnlBottom: ギニエ解析結果
            //
            this.pnlBottom.Dock = DockStyle.Bottom;
            this.pnlBottom.Height = 130;
            this.pnlGuiResult.Dock = DockStyle.Fill;
            this.pnlGuiResult.BackColor = Color.White;
            this.pnlGuiResult.Resize += new System.EventHandler(this.pnlGuiResult_Resize);
            this.sbvGuiResult.Dock = DockStyle.Right;
            this.sbvGuiResult.ValueChanged += new System.EventHandler(this.sbvGuiResult_ValueChanged);
            this.pnlBottom.Controls.Add(this.pnlGuiResult);
            this.pnlBottom.Controls.Add(this.sbvGuiResult);
            //
            // ssStatus
            //
            this.tsProgress.Visible = false;
            this.ssStatus.Items.AddRange(new ToolStripItem[] { this.tsStatus, this.tsProgress });
            //
            // pnlAction
            //
            this.pnlAction.Size = new Size(200, 60);
            this.pnlAction.BorderStyle = BorderStyle.FixedSingle;
            this.pnlAction.BackColor = Color.LightYellow;
            this.pnlAction.Visible = false;
            this.pnlAction.Anchor = AnchorStyles.None;
            this.lblAction.Text = "Processing...";
            this.lblAction.Dock = DockStyle.Fill;
            this.lblAction.TextAlign = ContentAlignment.MiddleCenter;
            this.pnlAction.Controls.Add(this.lblAction);
            //
            // fmAnaPlt
            //
            this.ClientSize = new Size(1100, 700);
            this.Controls.Add(this.pnlAction);
            this.Controls.Add(this.chtMain);
            this.Controls.Add(this.pnlRight);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlTool);
            this.Controls.Add(this.ssStatus);
            this.FormClosed += new FormClosedEventHandler(this.fmAnaPlt_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Chart chtMain;
        private FlowLayoutPanel pnlTool;
        private Button btnOpen;
        private Label lblAutorg;
        private ComboBox cmbAutorg;
        private Button btnAnalysis;
        private Button btnOutput;
        private Button btnOutputGui;
        private Button btnSaveImage;
        private Label lblScaleX;
        private TextBox txtXMin;
        private TextBox txtXMax;
        private Label lblScaleY;
        private TextBox txtYMin;
        private TextBox txtYMax;
        private Button btnScaleApply;
        private Button btnScaleReset;
        private CheckBox chkDoubleLog;
        private RadioButton rdoLine;
        private RadioButton rdoPoint;
        private CheckBox chkMark;
        private Button btnShowRight;
        private ToolTip ttpMain;
        private Panel pnlRight;
        private DataGridView dgPltFileList;
        private GroupBox grpPoint;
        private Label lblPltFile;
        private Label lblPltX;
        private Label lblPltY;
        private Panel pnlBottom;
        private Panel pnlGuiResult;
        private VScrollBar sbvGuiResult;
        private StatusStrip ssStatus;
        private ToolStripStatusLabel tsStatus;
        private ToolStripProgressBar tsProgress;
        private Panel pnlAction;
        private Label lblAction;
    }
}
