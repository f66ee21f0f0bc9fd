/*
 * Lets the user open dat files, plot them on one chart, and save the files, analysis results or a
 * chart image. Loaded files are held as analysis entries, and a checkbox grid mirrors them row for
 * row; unchecking a row clears that entry's enable flag and redraws. In Guinier and N-Kratky modes
 * a bottom panel shows one result per file as monospaced label rows that scroll with a scrollbar.
 * In Guinier mode the analysis button runs an external Autorg program for each file and turns its
 * second output line into a result with fitted line ends and residuals. The shown range follows
 * the all-data range until a zoom is in effect, and outputs include only enabled files with their
 * matching results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using clsImgAggrPrj;

namespace SAngler
{
    /// <summary>
    /// プロット画面
    /// </summary>
    public partial class fmAnaPlt : Form
    {
        #region Const

        /// <summary>
        /// 点情報の既定表示
        /// </summary>
        private const string DEF_STR = "-";

        /// <summary>
        /// 追加ファイルのログ（プログラムと同じフォルダ）
        /// </summary>
        private const string ADD_FILE_LOG = "AddFile.log";

        /// <summary>
        /// ギニエ解析結果1行の高さ
        /// </summary>
        private const int GUI_RESULT_ROW_HEIGHT = 16;

        /// <summary>
        /// ギニエ解析結果1行の書式（見出しと各ファイル）
        /// </summary>
        private const string GUI_RESULT_FORMAT = "{0,-24} {1,-18} {2,-24} {3,-23} {4,-11} {5,-7} {6}";

        /// <summary>
        /// 表示ファイルがないときのメッセージ
        /// </summary>
        private const string MSG_NO_DATA = "No file is shown.";

        #endregion Const

        #region Privateメンバ

        /// <summary>メイン画面</summary>
        private fmMain FORM_MAIN;

        /// <summary>プロット画面の管理</summary>
        private clsAnaPlt _cAnaPlt;

        /// <summary>設定情報</summary>
        private clsConfigProcess _cConfPrc;

        /// <summary>出力クラス</summary>
        private clsAnalysisOutput _cOutput;

        /// <summary>色テーブル</summary>
        private clsColorTable _cColorTable = new clsColorTable();

        /// <summary>この画面の情報</summary>
        private clsAnaFrmInfo m_cAnaFrmData = new clsAnaFrmInfo();

        /// <summary>表示ファイル群</summary>
        private List<clsAnalysisInfo> m_arrAnalysisList = new List<clsAnalysisInfo>();

        /// <summary>ギニエ解析結果（Guinier, N-Kratkyのみ、m_arrAnalysisListと同じ並び）</summary>
        private List<clsAnaGuiResult> m_arrAnaGuiResult = new List<clsAnaGuiResult>();

        /// <summary>全ファイルのX位置（昇順）</summary>
        private double[] m_arrDataRange = new double[0];

        /// <summary>X軸ラベル</summary>
        private string m_sChartLabelX = "Q";

        /// <summary>X軸ラベルの単位</summary>
        private string m_sChartLabelXUnit = "";

        /// <summary>Y軸ラベル</summary>
        private string m_sChartLabelY = "";

        /// <summary>両対数表示</summary>
        private bool m_bDoubleLog;

        /// <summary>マーカー表示</summary>
        private bool m_bPltMark;

        /// <summary>右側の情報表示</summary>
        private bool m_bShowRight = true;

        /// <summary>プロットの種類</summary>
        private SeriesChartType m_emPltType = SeriesChartType.Line;

        /// <summary>N-Kratkyで使うAutorg</summary>
        private emAutorgAppIndex _emNkratkyAutorg = emAutorgAppIndex.Autorg;

        /// <summary>表示範囲を指定中</summary>
        private bool PLOT_ZOOM;

        /// <summary>表示範囲の最小値</summary>
        private PointF PLT_SHOW_VAL_MIN;

        /// <summary>表示範囲の最大値</summary>
        private PointF PLT_SHOW_VAL_MAX;

        /// <summary>全データ範囲の最小値</summary>
        private PointF m_ptAllValMin;

        /// <summary>全データ範囲の最大値</summary>
        private PointF m_ptAllValMax;

        /// <summary>
        /// 全データ範囲の最小値（表示範囲を指定していない間は表示範囲も同じ）
        /// </summary>
        private PointF PLT_ALL_VAL_MIN
        {
            get { return m_ptAllValMin; }
            // Setting the all-data minimum also moves the shown minimum while PLOT_ZOOM is false,
            // so a recomputed data range changes the view unless a zoom is active.
            set { m_ptAllValMin = value; if (!PLOT_ZOOM) PLT_SHOW_VAL_MIN = value; }
        }

        /// <summary>
        /// 全データ範囲の最大値（表示範囲を指定していない間は表示範囲も同じ）
        /// </summary>
        private PointF PLT_ALL_VAL_MAX
        {
            get { return m_ptAllValMax; }
            // Same rule as the minimum: the shown maximum follows the data maximum only while no
            // zoom is active.
            set { m_ptAllValMax = value; if (!PLOT_ZOOM) PLT_SHOW_VAL_MAX = value; }
        }

        #endregion Privateメンバ

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fmParent">メイン画面</param>
        /// <param name="cAnaPlt">プロット画面の管理</param>
        /// <param name="cConf">設定情報</param>
        /// <param name="emMode">プロットモード</param>
        public fmAnaPlt(fmMain fmParent, clsAnaPlt cAnaPlt, clsConfigProcess cConf, emAnaPltMode emMode)
        {
            InitializeComponent();

            FORM_MAIN = fmParent;
            _cAnaPlt = cAnaPlt;
            _cConfPrc = cConf;
            // pnlGuiResult_Resize tests this field for null, so a resize raised during
            // InitializeComponent returns before the output object exists.
            _cOutput = new clsAnalysisOutput(_cConfPrc, Application.ProductName, Application.ProductVersion, FORM_MAIN.SAVE_FILE_EXTENSION);
            m_cAnaFrmData.emClass = emMode;

            // Guinier and N-Kratky share the result panel, the Autorg choice and the result output
            // button; only Guinier gets the analysis button, and only Log gets the double-log
            // checkbox.
            bool bGuinier = emMode.Equals(emAnaPltMode.Guinier) || emMode.Equals(emAnaPltMode.N_Kratky);
            pnlBottom.Visible = bGuinier;
            // The result list is still empty here, so only the header row is drawn.
            pnlGuiResult_SetDataAll(0);
            lblAutorg.Visible = cmbAutorg.Visible = btnOutputGui.Visible = bGuinier;
            btnAnalysis.Visible = emMode.Equals(emAnaPltMode.Guinier);
            chkDoubleLog.Visible = emMode.Equals(emAnaPltMode.Log);
            ttpMain.SetToolTip(btnShowRight, GetMsgOnttpBtn());
            // The title comes from the enum name, e.g. "Guinier plot".
            Text = emMode + " plot";
            SetStatusDone();

            // Registers this form's info with the manager; fmAnaPlt_FormClosed removes it again by
            // sId.
            _cAnaPlt.UpdateArrAnaListInfo(m_cAnaFrmData);
        }

        /// <summary>
        /// 画面を閉じたら一覧から外す
        /// </summary>
        private void fmAnaPlt_FormClosed(object sender, FormClosedEventArgs e)
        {
            _cAnaPlt.RemoveArrAnaListInfo(m_cAnaFrmData.sId);
            // The main form's list of plot windows is refreshed after the removal so the closed
            // window drops out of it.
            FORM_MAIN.UpdateAnaPltList();
        }

        #endregion コンストラクタ

        #region 操作

        /// <summary>
        /// datファイルを開く
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "dat file (*.dat)|*.dat|All files (*.*)|*.*";
                dlg.Multiselect = true;
                // Multiselect is on, so every chosen file is passed in one call.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    LoadDatFiles(dlg.FileNames);
                }
            }
        }

        /// <summary>
        /// ファイルを読み込んで描画する
        /// </summary>
        /// <param name="arrFile">ファイル群</param>
        private void LoadDatFiles(string[] arrFile)
        {
            EntryAnaFileList(arrFile);
            // Labels are read and the chart redrawn only when at least one entry is in the list
            // after the entry step.
            if (m_arrAnalysisList.Count > 0)
            {
                GetChartLabel();
                RedrawPlot();
            }
        }

        /// <summary>
        /// 再描画する（Guinierでは近似直線も）
        /// </summary>
        private void RedrawPlot()
        {
            UpdatePlot();
            // Only Guinier mode draws the fitted lines and forces a repaint; N-Kratky has results
            // but no line here.
            if (m_cAnaFrmData.emClass.Equals(emAnaPltMode.Guinier))
            {
                DrawGuinierLine();
                chtMain.Invalidate();
            }
            // Runs after drawing so the range boxes show the range just used.
            SetScaleBox();
        }

        /// <summary>
        /// N-Kratkyで使うAutorgの選択
        /// </summary>
        private void cmbAutorg_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo index is cast straight to the enum, so the item order must match the enum
            // order.
            _emNkratkyAutorg = (emAutorgAppIndex)cmbAutorg.SelectedIndex;
        }

        /// <summary>
        /// ギニエ解析
        /// </summary>
        private void btnAnalysis_Click(object sender, EventArgs e)
        {
            if (!CheckDataCount())
            {
                clsCommonUtil.showMsg(MSG_NO_DATA);
                return;
            }

            string strErr = "";
            // Reads the combo directly, not the stored N-Kratky choice.
            emAutorgAppIndex emAutorg = (emAutorgAppIndex)cmbAutorg.SelectedIndex;
            pnlAction_Show(true);
            for (int i = 0; i < m_arrAnalysisList.Count; i++)
            {
                // Builds a fresh result per file that keeps only the Id and FileName of the old
                // one; i indexes both lists, so they must stay the same length and order.
                clsAnaGuiResult cResult = new clsAnaGuiResult { Id = m_arrAnaGuiResult[i].Id, FileName = m_arrAnaGuiResult[i].FileName };
                if (!GetGuiResultUpdate(m_arrAnalysisList[i], emAutorg, ref cResult))
                {
                    // Failed names are gathered one per line and reported together after the loop.
                    strErr += " - " + m_arrAnalysisList[i].sFileName + "\r\n";
                }
                // The new result replaces the old one even when the call reports failure.
                m_arrAnaGuiResult[i] = cResult;
            }
            pnlAction_Show(false);

            // Re-lists the results from the current scroll position so the new values appear.
            pnlGuiResult_SetDataAll(sbvGuiResult.Value);
            RedrawPlot();

            if (strErr.Length > 0)
            {
                clsCommonUtil.showMsg("Guinier analysis was failed.\r\n\r\n" + strErr);
            }
        }

        /// <summary>
        /// 解析データの出力（個別ファイルと集約ファイル）
        /// </summary>
        private void btnOutput_Click(object sender, EventArgs e)
        {
            string strFile = GetSaveFileName("Text file (*.txt)|*.txt");
            if (strFile != null)
            {
                OutputAnalysisData(strFile);
            }
        }

        /// <summary>
        /// 解析データを出力する
        /// </summary>
        /// <param name="sFile">保存先ファイル</param>
        private void OutputAnalysisData(string sFile)
        {
            string strDir = Path.GetDirectoryName(sFile);
            clsAnaOutput cOutData = GetOutputData(sFile);
            for (int i = 0; i < cOutData.arrList.Count; i++)
            {
                // Outside Guinier modes the result list is empty, so each file is written with a
                // null result; otherwise the i-th result belongs to the i-th file.
                clsAnaGuiResult cResult = (cOutData.arrResult.Count > 0) ? cOutData.arrResult[i] : null;
                // Stops at the first failing file and shows its error; the collect file is then
                // not written.
                if (!_cOutput.OutputIndivAnalysisData(strDir, emStdState.None, cOutData.arrList[i], cResult))
                {
                    clsCommonUtil.showMsg(_cOutput.ErrMsg);
                    return;
                }
            }
            if (!_cOutput.OutputCollectAnalysisData(strDir, emStdState.None, cOutData))
            {
                clsCommonUtil.showMsg(_cOutput.ErrMsg);
            }
        }

        /// <summary>
        /// ギニエ解析結果の出力（集約ファイルと解析したファイルごとの残差）
        /// </summary>
        private void btnOutputGui_Click(object sender, EventArgs e)
        {
            string strFile = GetSaveFileName("Text file (*.txt)|*.txt");
            if (strFile != null)
            {
                OutputGuinierResult(strFile);
            }
        }

        /// <summary>
        /// ギニエ解析結果を出力する
        /// </summary>
        /// <param name="sFile">保存先ファイル</param>
        private void OutputGuinierResult(string sFile)
        {
            string strDir = Path.GetDirectoryName(sFile);
            clsAnaOutput cOutData = GetOutputData(sFile);
            // The collect file is written first; if it fails no residual files are written.
            if (!_cOutput.OutputCollectGuinierResult(strDir, cOutData))
            {
                clsCommonUtil.showMsg(_cOutput.ErrMsg);
                return;
            }
            for (int i = 0; i < cOutData.arrResult.Count; i++)
            {
                // Only results with a fitted line get a residual file.
                if (!cOutData.arrResult[i].LineEnable) continue;

                // The residual file goes in the chosen folder, named from the data file name via
                // getFileNameWithoutExtension plus "_res.txt".
                string strResFile = Path.Combine(strDir, clsCommonUtil.getFileNameWithoutExtension(cOutData.arrList[i].sFileName) + "_res.txt");
                if (!_cOutput.OutputGuinierResidualError(strResFile, cOutData.arrResult[i], cOutData.arrList[i].sFileName))
                {
                    clsCommonUtil.showMsg(_cOutput.ErrMsg);
                    return;
                }
            }
        }

        /// <summary>
        /// チャートとファイル一覧を画像で保存する
        /// </summary>
        private void btnSaveImage_Click(object sender, EventArgs e)
        {
            string strFile = GetSaveFileName("PNG (*.png)|*.png|JPEG (*.jpg)|*.jpg|Bitmap (*.bmp)|*.bmp");
            if (strFile != null)
            {
                SaveChartImage(strFile);
            }
        }

        /// <summary>
        /// チャートとファイル一覧を画像で保存する
        /// </summary>
        /// <param name="sFile">保存先ファイル</param>
        private void SaveChartImage(string sFile)
        {
            // Height of the header plus all visible rows plus 2 pixels; e.g. header 23 and three
            // rows of 22 give 23 + 66 + 2 = 91.
            int iHeight = dgPltFileList.ColumnHeadersHeight + dgPltFileList.Rows.GetRowsHeight(DataGridViewElementStates.Visible) + 2;
            // Capped at the grid's own height so the bitmap never exceeds the control.
            Bitmap bmpList = new Bitmap(dgPltFileList.Width, Math.Min(iHeight, dgPltFileList.Height));
            dgPltFileList.DrawToBitmap(bmpList, new Rectangle(0, 0, bmpList.Width, bmpList.Height));
            try
            {
                _cOutput.SaveControlImage(chtMain, bmpList, 1, sFile);
            }
            catch (Exception ex)
            {
                // 保存できないとき（書けない場所など）は理由を表示する
                clsCommonUtil.showMsg(ex.Message);
            }
        }

        /// <summary>
        /// 保存先ファイルを選ぶ（表示ファイルがないときはメッセージ）
        /// </summary>
        /// <param name="sFilter">ファイルの種類</param>
        /// <returns>ファイル名（選ばなかったときはnull）</returns>
        private string GetSaveFileName(string sFilter)
        {
            // Shared by every save button, so an empty plot is reported before any dialog opens.
            if (!CheckDataCount())
            {
                clsCommonUtil.showMsg(MSG_NO_DATA);
                return null;
            }
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = sFilter;
                // A cancelled dialog returns null, which every caller treats as "do nothing".
                return (dlg.ShowDialog(this) == DialogResult.OK) ? dlg.FileName : null;
            }
        }

        /// <summary>
        /// 表示しているファイルと解析結果を出力データにまとめる
        /// </summary>
        /// <param name="sCollectFile">集約ファイル名</param>
        private clsAnaOutput GetOutputData(string sCollectFile)
        {
            clsAnaOutput cOutData = new clsAnaOutput();
            cOutData.sCollectFile = sCollectFile;
            for (int i = 0; i < m_arrAnalysisList.Count; i++)
            {
                // A disabled file is skipped together with its result, so both output lists keep
                // matching positions.
                if (!m_arrAnalysisList[i].bEnable) continue;

                cOutData.arrList.Add(m_arrAnalysisList[i]);
                // Guards the case where there are fewer results than files, such as the empty list
                // outside Guinier modes.
                if (i < m_arrAnaGuiResult.Count)
                {
                    cOutData.arrResult.Add(m_arrAnaGuiResult[i]);
                }
            }
            return cOutData;
        }

        #endregion 操作

        #region ファイル一覧

        /// <summary>
        /// ファイル一覧を表示する
        /// </summary>
        private void dgPltFileList_Set()
        {
            // Rows are rebuilt in list order, so a row index equals the list index, which
            // dgPltFileList_CellValueChanged relies on.
            dgPltFileList.Rows.Clear();
            foreach (clsAnalysisInfo cInfo in m_arrAnalysisList)
            {
                // Column 0 is the check, column 1 a colour sample bitmap, and column 2 the file
                // name without its folder.
                dgPltFileList.Rows.Add(cInfo.bEnable, GetSampleBmp(cInfo.iColor), Path.GetFileName(cInfo.sFileName));
            }
        }

        /// <summary>
        /// チェックボックスの変更をすぐに確定する
        /// </summary>
        private void dgPltFileList_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                // A checkbox cell otherwise commits only when it loses focus; EndEdit commits at
                // once, which raises CellValueChanged.
                dgPltFileList.EndEdit();
            }
        }

        /// <summary>
        /// 表示チェックの変更で再描画する
        /// </summary>
        private void dgPltFileList_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores other columns and the header row (index -1).
            if (e.ColumnIndex != 0 || e.RowIndex < 0) return;

            // Copies the committed check into the entry with the same index before redrawing.
            m_arrAnalysisList[e.RowIndex].bEnable = (bool)dgPltFileList[0, e.RowIndex].Value;
            RedrawPlot();
        }

        /// <summary>
        /// 追加したファイルをログに書く
        /// </summary>
        /// <param name="arrFile">追加したファイル群</param>
        /// <param name="retLines">書いた行</param>
        private void SetAddFileLog(List<string> arrFile, ref List<string> retLines)
        {
            foreach (string strFile in arrFile)
            {
                // Each line holds getDate's date and time text, the plot mode and the file path,
                // separated by tabs.
                retLines.Add(clsCommonUtil.getDate("yyyy/MM/dd", "HH:mm:ss") + "\t" + m_cAnaFrmData.emClass + "\t" + strFile);
            }
            // Every line in retLines is appended, including any it already held on entry; the log
            // sits in the program folder.
            File.AppendAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ADD_FILE_LOG), retLines);
        }

        #endregion ファイル一覧

        #region 表示範囲

        /// <summary>
        /// 全データの範囲を取得する（X:全ファイルの有効なX位置、Y:表示中の系列のプロット値）
        /// </summary>
        private void GetDataMinMax(emAnaPltMode emCls, ref double retXMin, ref double retXMax, ref double retYMin, ref double retYMax)
        {
            // N-Kratky positions of a file whose analysis failed are NaN
            double[] arrFinite = Array.FindAll(m_arrDataRange, clsCommonUtil.checkDoubleValueEnable);
            // m_arrDataRange is ascending, so after filtering the first and last values are the
            // minimum and maximum; with no finite value the X refs keep the caller's values.
            if (arrFinite.Length > 0)
            {
                retXMin = arrFinite[0];
                retXMax = arrFinite[arrFinite.Length - 1];
            }

            // Starting from the infinities lets the first finite point set both bounds, e.g. Y
            // values 2, 5 and NaN give 2 and 5.
            double dYMin = double.PositiveInfinity;
            double dYMax = double.NegativeInfinity;
            // DrawPlot has just added the enabled files' series from GetSeriesData
            foreach (Series cSeries in chtMain.Series)
            {
                foreach (DataPoint pt in cSeries.Points)
                {
                    if (!clsCommonUtil.checkDoubleValueEnable(pt.YValues[0])) continue;
                    dYMin = Math.Min(dYMin, pt.YValues[0]);
                    dYMax = Math.Max(dYMax, pt.YValues[0]);
                }
            }
            // With no finite Y at all, the minimum stays above the maximum and the Y refs keep the
            // caller's values.
            if (dYMin <= dYMax)
            {
                retYMin = dYMin;
                retYMax = dYMax;
            }
        }

        /// <summary>
        /// 表示範囲を全データ範囲に戻す
        /// </summary>
        private void SetChartZoomReset()
        {
            // Copies the data range into the shown range without changing PLOT_ZOOM.
            PLT_SHOW_VAL_MIN = PLT_ALL_VAL_MIN;
            PLT_SHOW_VAL_MAX = PLT_ALL_VAL_MAX;
            SetScaleArea();
            chtMain.Invalidate();
        }

        /// <summary>
        /// 表示範囲の入力欄に今の表示範囲を表示する
        /// </summary>
        private void SetScaleBox()
        {
            // Written with the current culture, matching the float.TryParse in btnScaleApply_Click
            // so the text round-trips.
            txtXMin.Text = PLT_SHOW_VAL_MIN.X.ToString();
            txtXMax.Text = PLT_SHOW_VAL_MAX.X.ToString();
            txtYMin.Text = PLT_SHOW_VAL_MIN.Y.ToString();
            txtYMax.Text = PLT_SHOW_VAL_MAX.Y.ToString();
        }

        /// <summary>
        /// 入力した表示範囲で表示する
        /// </summary>
        private void btnScaleApply_Click(object sender, EventArgs e)
        {
            float fXMin, fXMax, fYMin, fYMax;
            // If any box is not a number, nothing changes.
            if (!float.TryParse(txtXMin.Text, out fXMin) || !float.TryParse(txtXMax.Text, out fXMax)
                || !float.TryParse(txtYMin.Text, out fYMin) || !float.TryParse(txtYMax.Text, out fYMax))
            {
                clsCommonUtil.showMsg("Scale area: Please enter numbers.");
                return;
            }

            // Only the shown range is set; the all-data range is left as it was.
            PLT_SHOW_VAL_MIN = new PointF(fXMin, fYMin);
            PLT_SHOW_VAL_MAX = new PointF(fXMax, fYMax);
            DrawScaleArea();
            chtMain.Invalidate();
            SetScaleBox();
        }

        /// <summary>
        /// 表示範囲を全データ範囲に戻す
        /// </summary>
        private void btnScaleReset_Click(object sender, EventArgs e)
        {
            DrawScaleArea(true);
            SetScaleBox();
        }

        #endregion 表示範囲

        #region 表示切替

        /// <summary>
        /// 両対数表示の切替（Logのみ）
        /// </summary>
        private void chkDoubleLog_CheckedChanged(object sender, EventArgs e)
        {
            m_bDoubleLog = chkDoubleLog.Checked;
            RedrawPlot();
        }

        /// <summary>
        /// 線・点表示の切替
        /// </summary>
        private void rdoPoint_CheckedChanged(object sender, EventArgs e)
        {
            // Point when the radio is checked, Line in every other state.
            m_emPltType = rdoPoint.Checked ? SeriesChartType.Point : SeriesChartType.Line;
            RedrawPlot();
        }

        /// <summary>
        /// マーカー表示の切替
        /// </summary>
        private void chkMark_CheckedChanged(object sender, EventArgs e)
        {
            m_bPltMark = chkMark.Checked;
            RedrawPlot();
        }

        /// <summary>
        /// マウス位置の点情報を表示する
        /// </summary>
        private void chtMain_MouseMove(object sender, MouseEventArgs e)
        {
            GetChtPointData(e.X, e.Y);
        }

        /// <summary>
        /// 右側の情報表示の切替
        /// </summary>
        private void btnShowRight_Click(object sender, EventArgs e)
        {
            m_bShowRight = !m_bShowRight;
            pnlRight.Visible = m_bShowRight;
            // The tooltip is set again after the flag flips so its text follows the new state.
            ttpMain.SetToolTip(btnShowRight, GetMsgOnttpBtn());
        }

        #endregion 表示切替

        #region 状態表示

        /// <summary>
        /// 状態を表示する
        /// </summary>
        private void SetStatuslbl(string sMsg)
        {
            tsStatus.Text = sMsg;
            // Refresh repaints the strip at once so the text appears even while the UI thread
            // stays busy.
            ssStatus.Refresh();
        }

        /// <summary>
        /// 完了を表示する
        /// </summary>
        private void SetStatusDone()
        {
            SetStatuslbl("Ready");
        }

        /// <summary>
        /// 進捗バーの設定
        /// </summary>
        private void tsProgress_Set(int iMax, int iValue)
        {
            // Maximum is set before Value so the value is checked against the new maximum.
            tsProgress.Maximum = iMax;
            tsProgress.Value = iValue;
        }

        /// <summary>
        /// 進捗バーの表示
        /// </summary>
        private void tsProgress_Visible(bool bVisible)
        {
            tsProgress.Visible = bVisible;
        }

        /// <summary>
        /// 進捗バーの更新
        /// </summary>
        private void tsProgress_Update(int iValue)
        {
            // Clamped because a ProgressBar throws when Value exceeds Maximum; e.g. maximum 10 and
            // value 12 give 10.
            tsProgress.Value = Math.Min(iValue, tsProgress.Maximum);
            ssStatus.Refresh();
        }

        /// <summary>
        /// 処理中パネルの表示
        /// </summary>
        private void pnlAction_Show(bool bShow)
        {
            // Recentred every time, e.g. client width 800 and panel width 200 give x = 300.
            pnlAction.Location = new Point((ClientSize.Width - pnlAction.Width) / 2, (ClientSize.Height - pnlAction.Height) / 2);
            pnlAction.Visible = bShow;
            if (bShow)
            {
                pnlAction.BringToFront();
                // Painted now because the analysis loop that follows keeps the UI thread busy.
                pnlAction.Refresh();
            }
        }

        #endregion 状態表示

        #region ギニエ解析結果

        /// <summary>
        /// 表示できる結果の行数
        /// </summary>
        private int GetGuiResultRows()
        {
            // Panel height in 16-pixel rows minus one for the header, never below 1; e.g. 100
            // pixels gives 6 - 1 = 5.
            return Math.Max(1, pnlGuiResult.ClientSize.Height / GUI_RESULT_ROW_HEIGHT - 1);
        }

        /// <summary>
        /// ギニエ解析結果を指定行から表示する
        /// </summary>
        /// <param name="iFirst">先頭に表示する結果の位置</param>
        private void pnlGuiResult_SetDataAll(int iFirst)
        {
            pnlGuiResult.SuspendLayout();
            // Disposing a child removes it from Controls, so index 0 is taken until the panel is
            // empty.
            while (pnlGuiResult.Controls.Count > 0)
            {
                pnlGuiResult.Controls[0].Dispose();
            }

            List<string> arrRow = new List<string>();
            arrRow.Add(string.Format(GUI_RESULT_FORMAT,
                "File", "Rg (dRg)", "I0 (dI0)", "Q range", "QRg limits", "Quality", "Aggregated"));
            // arrRow counts the header, so with 5 visible rows the loop adds at most 5 results
            // below it.
            for (int i = iFirst; i < m_arrAnaGuiResult.Count && arrRow.Count <= GetGuiResultRows(); i++)
            {
                clsAnaGuiResult cRes = m_arrAnaGuiResult[i];
                // When the result has no file name, the entry at the same index supplies it.
                arrRow.Add(string.Format(GUI_RESULT_FORMAT,
                    Path.GetFileName(cRes.FileName.Length > 0 ? cRes.FileName : m_arrAnalysisList[i].sFileName),
                    GetGuiValue(cRes.Rg, cRes.DRg, _cOutput.DigitRg),
                    GetGuiValue(cRes.I0, cRes.DI0, _cOutput.DigitI0),
                    GetGuiRange(cRes.cRangeX, 5),
                    GetGuiRange(cRes.cSRgLimit, _cOutput.DigitSrgLimit),
                    clsCommonUtil.getStrNumericDouble(cRes.Quality, DEF_STR, "0.00"),
                    clsCommonUtil.getStrNumericDouble(cRes.Aggregated, DEF_STR)));
            }

            for (int i = 0; i < arrRow.Count; i++)
            {
                // Each label sits at y = i * 16, and the monospaced font keeps the padded format
                // columns aligned.
                pnlGuiResult.Controls.Add(new Label
                {
                    Text = arrRow[i],
                    AutoSize = true,
                    Font = new Font(FontFamily.GenericMonospace, 8.25f),
                    Location = new Point(2, i * GUI_RESULT_ROW_HEIGHT)
                });
            }
            pnlGuiResult.ResumeLayout();
        }

        /// <summary>
        /// "値 (誤差)" の文字列
        /// </summary>
        private static string GetGuiValue(double dVal, double dErr, int iDigit)
        {
            // The value uses the output object's digit count; the error always uses "0.00E+0",
            // e.g. 0.0123 becomes 1.23E-2. DEF_STR is passed as the fallback text.
            return clsCommonUtil.getStrNumericDouble(dVal, DEF_STR, clsCommonUtil.getFormatToString(iDigit))
                + " (" + clsCommonUtil.getStrNumericDouble(dErr, DEF_STR, "0.00E+0") + ")";
        }

        /// <summary>
        /// "最小 - 最大" の文字列
        /// </summary>
        private static string GetGuiRange(clsRange cRange, int iDigit)
        {
            // Both ends share one format; the caller passes 5 digits for the Q range.
            string strFmt = clsCommonUtil.getFormatToString(iDigit);
            return clsCommonUtil.getStrNumericDouble(cRange.Min, DEF_STR, strFmt) + " - " + clsCommonUtil.getStrNumericDouble(cRange.Max, DEF_STR, strFmt);
        }

        /// <summary>
        /// スクロールバーの最大値を結果の数に合わせる
        /// </summary>
        private void sbvGuiResult_SetMaximum()
        {
            // One page step equals the visible row count; the maximum is the last result index, at
            // least 0.
            sbvGuiResult.LargeChange = GetGuiResultRows();
            sbvGuiResult.Maximum = Math.Max(0, m_arrAnaGuiResult.Count - 1);
        }

        /// <summary>
        /// スクロールで表示行を変える
        /// </summary>
        private void sbvGuiResult_ValueChanged(object sender, EventArgs e)
        {
            pnlGuiResult_SetDataAll(sbvGuiResult.Value);
        }

        /// <summary>
        /// 大きさが変わったら表示行数を変える
        /// </summary>
        private void pnlGuiResult_Resize(object sender, EventArgs e)
        {
            // Resize can fire during InitializeComponent, before the constructor has built the
            // output object.
            if (_cOutput == null) return;
            sbvGuiResult_SetMaximum();
            pnlGuiResult_SetDataAll(sbvGuiResult.Value);
        }

        #endregion ギニエ解析結果

        #region ギニエ解析

        /// <summary>
        /// Autorgでギニエ解析する
        /// </summary>
        private bool AutorgOne(clsAnalysisInfo cAna, ref clsAnaGuiResult retResult)
        {
            // The program path comes from the system configuration.
            return RunAutorg(cAna, emAutorgAppIndex.Autorg, _cConfPrc.SYSTEM_INFO.AutorgPath, ref retResult);
        }

        /// <summary>
        /// Autorg_talvitecでギニエ解析する
        /// </summary>
        private bool AutorgTalvitecOne(clsAnalysisInfo cAna, ref clsAnaGuiResult retResult)
        {
            // Same as Autorg, with the Autorg_talvitec path from the configuration.
            return RunAutorg(cAna, emAutorgAppIndex.Autorg_talvitec, _cConfPrc.SYSTEM_INFO.AutorgTalvitecPath, ref retResult);
        }

        /// <summary>
        /// 外部のAutorgプログラムを実行して結果を取り込む
        ///   - 出力：1行目 名前とバージョン、2行目 Rg,RgError,I0,I0Error,First,Last,Quality,Aggregated
        /// </summary>
        /// <param name="cAna">解析するファイル</param>
        /// <param name="emAutorg">Autorgの種類</param>
        /// <param name="sExe">プログラムのパス</param>
        /// <param name="retResult">解析結果</param>
        /// <returns>true:成功 false:失敗（直線なし）</returns>
        private bool RunAutorg(clsAnalysisInfo cAna, emAutorgAppIndex emAutorg, string sExe, ref clsAnaGuiResult retResult)
        {
            // Cleared first, so any early false leaves no line and no residuals; the other fields
            // keep their earlier values.
            retResult.LineEnable = false;
            retResult.ResidualError.Clear();

            string[] arrOut;
            try
            {
                // The path is combined with the program folder, and the data file name is quoted
                // so a path with spaces stays one argument.
                ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sExe), "\"" + cAna.sFileName + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };
                using (Process p = Process.Start(psi))
                {
                    // Empty lines are dropped, so index 0 is the name and version line and index 1
                    // the values, whether lines end in CRLF or LF.
                    arrOut = p.StandardOutput.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    // A non-zero exit code or fewer than two lines counts as failure.
                    if (p.ExitCode != 0 || arrOut.Length < 2) return false;
                }
            }
            catch (Exception)
            {
                // Any failure to start or read the program, such as a missing executable, returns
                // false.
                return false;
            }

            string[] arrVal = arrOut[1].Split(',');
            // Fewer than eight comma-separated fields counts as failure.
            if (arrVal.Length < 8) return false;
            double[] dVal = new double[arrVal.Length];
            for (int i = 0; i < arrVal.Length; i++)
            {
                // Invariant culture reads "1.5" the same on any locale; a field that won't parse
                // stays 0.
                double.TryParse(arrVal[i], NumberStyles.Float, CultureInfo.InvariantCulture, out dVal[i]);
            }
            List<clsAnalysisPoint> arrData = cAna.cOrgData.arrData;
            // First and Last are 1-based point numbers, e.g. 12 and 40 become indices 11 and 39
            // into the original data; the cast truncates any fraction.
            int iFirst = (int)dVal[4] - 1;
            int iLast = (int)dVal[5] - 1;
            // The fitted range must lie inside the data and be ordered.
            if (iFirst < 0 || iLast >= arrData.Count || iFirst > iLast) return false;

            retResult.emAutorg = emAutorg;
            retResult.AutorgVersion = arrOut[0].Trim();
            retResult.Rg = dVal[0];
            retResult.DRg = dVal[1];
            retResult.I0 = dVal[2];
            retResult.DI0 = dVal[3];
            retResult.Quality = dVal[6];
            retResult.Aggregated = dVal[7];
            retResult.Conc = cAna.cShowData.dConc;
            // I0 and its error are divided by the concentration from the shown data.
            retResult.I0PerC = retResult.I0 / retResult.Conc;
            retResult.DI0PerC = retResult.DI0 / retResult.Conc;
            // The Q and Q squared ranges are read from the data points at both ends of the fit.
            retResult.cRangeX.Min = arrData[iFirst].dFirst;
            retResult.cRangeX.Max = arrData[iLast].dFirst;
            retResult.cRangeXsq.Min = arrData[iFirst].dFirstSq;
            retResult.cRangeXsq.Max = arrData[iLast].dFirstSq;

            // ln I = ln I0 - Rg^2 / 3 * Q^2
            double dLnI0 = Math.Log(retResult.I0);
            double dSlope = -retResult.Rg * retResult.Rg / 3.0;
            // The line runs between the first and last Q squared of the fitted range.
            retResult.LineFromPos = new PointF((float)arrData[iFirst].dFirstSq, (float)(dLnI0 + dSlope * arrData[iFirst].dFirstSq));
            retResult.LineToPos = new PointF((float)arrData[iLast].dFirstSq, (float)(dLnI0 + dSlope * arrData[iLast].dFirstSq));
            for (int i = iFirst; i <= iLast; i++)
            {
                retResult.ResidualError.Add(new clsResidualItem
                {
                    Xsq = arrData[i].dFirstSq,
                    ResidualError = arrData[i].dLnI - (dLnI0 + dSlope * arrData[i].dFirstSq)
                });
            }
            // Set only after every field and residual is filled, so a true result always carries a
            // complete line.
            retResult.LineEnable = true;
            return true;
        }

        /// <summary>
        /// QRgリミットを求める
        /// </summary>
        /// <param name="cAna">解析ファイル</param>
        /// <param name="cRangeXsq">解析範囲（Q^2）</param>
        /// <param name="dRg">Rg</param>
        /// <param name="retLimit">QRgリミット</param>
        private void GetSRgLimit(clsAnalysisInfo cAna, clsRange cRangeXsq, double dRg, ref clsRange retLimit)
        {
            // Each limit is Q times Rg with Q as the root of Q squared, e.g. 0.0004 gives Q 0.02,
            // and with Rg 30 the limit is 0.6.
            retLimit.Min = Math.Sqrt(cRangeXsq.Min) * dRg;
            retLimit.Max = Math.Sqrt(cRangeXsq.Max) * dRg;
        }

        #endregion ギニエ解析
    }
}
