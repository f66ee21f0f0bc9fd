/*
 * Plots loaded scattering data on the form's chart and keeps the axes, grid and labels in step
 * with it. EntryAnaFileList loads dat files into m_arrAnalysisList. For Guinier and N-Kratky it
 * also fills m_arrAnaGuiResult, which other code reads at the same index. DrawPlot turns each
 * enabled entry into a series through GetSeriesData and writes the full data extent to the axes.
 * SetScaleArea then applies the shown range in PLT_SHOW_VAL_MIN/MAX, so UpdatePlot must call it
 * second. DrawGuinierLine lays fit lines, named with a "_GuiLine" suffix, over the matching
 * series, and the hit test and clean-up code recognise them by that suffix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO.Ports;
using clsImgAggrPrj;
using System.Windows.Forms.DataVisualization.Charting;

namespace SAngler
{
    public partial class fmAnaPlt : Form
    {
        #region Chart

        /// <summary>
        /// Applies the shown range to both axes, then sets the grid intervals and the custom
        /// labels. In double-log mode the X limits become log10 values to match the dLogFirst X
        /// values. For example, 0.01 to 1 becomes -2 to 0. A zero or negative X limit cannot be
        /// logged, so a message is shown and NaN is used for both limits.
        /// </summary>
        private void SetScaleArea()
        {
            double min = PLT_SHOW_VAL_MIN.X;
            double max = PLT_SHOW_VAL_MAX.X;

            if (m_bDoubleLog)
            {
                // Both limits must be positive, because log10 of 0 is negative infinity and log10
                // of a negative number is NaN.
                if (min > 0 && max > 0)
                {
                    min = Math.Log10(min);
                    max = Math.Log10(max);
                }
                else
                {
                    clsCommonUtil.showMsg("SetScaleArea: Data is invalid.");
                    // These NaN limits are written to the axis and also passed on to the interval
                    // and label steps below.
                    min = double.NaN;
                    max = double.NaN;

                }
            }


            chtMain.ChartAreas[0].AxisX.Minimum = min;
            chtMain.ChartAreas[0].AxisX.Maximum = max;
            chtMain.ChartAreas[0].AxisY.Minimum = PLT_SHOW_VAL_MIN.Y;
            chtMain.ChartAreas[0].AxisY.Maximum = PLT_SHOW_VAL_MAX.Y;
            // Sets the crossing to the lower Y limit so the X axis is drawn at the bottom of the
            // visible Y range.
            chtMain.ChartAreas[0].AxisY.Crossing = chtMain.ChartAreas[0].AxisY.Minimum;
            
            //--各軸と軸ラベルの更新--//
            SetChartAxisXInterval(max, min);
            // The interval setters take (max, min), while the label setters below take (min, max).
            SetChartAxisYInterval(PLT_SHOW_VAL_MAX.Y, PLT_SHOW_VAL_MIN.Y);
            // This must run after the interval setters, because the label methods read
            // MajorGrid.Interval, which those setters write.
            SetChtXLavel(min, max);
            SetChtYLavel(PLT_SHOW_VAL_MIN.Y, PLT_SHOW_VAL_MAX.Y);
        }

        /// <summary>
        /// Sets the X grid. GetPlotInterval is called with bAxisX true, so the minor interval is
        /// one fifth of the major interval.
        /// </summary>
        private void SetChartAxisXInterval(double dShowMax, double dShowMin)
        {

            double dMajor = double.NaN;
            double dMinor = double.NaN;
            GetPlotInterval(dShowMax, dShowMin, true, ref dMajor, ref dMinor);

            chtMain.ChartAreas[0].AxisX.MajorGrid.Interval = dMajor;
            chtMain.ChartAreas[0].AxisX.MinorGrid.Interval = dMinor;
        }

        /// <summary>
        /// Sets the Y grid. The minor interval is half of the major interval.
        /// </summary>
        private void SetChartAxisYInterval(double dShowMax, double dShowMin)
        {

            double dMajor = double.NaN;
            double dMinor = double.NaN;
            GetPlotInterval(dShowMax, dShowMin, false, ref dMajor, ref dMinor);

            chtMain.ChartAreas[0].AxisY.MajorGrid.Interval = dMajor;
            chtMain.ChartAreas[0].AxisY.MinorGrid.Interval = dMinor;
        }


        /// <summary>
        /// Starts from the interval given by getIntervalMaxMin and multiplies it by 10 until the
        /// span holds no more than 20 major steps. For example, with a span of 0..500 and a start
        /// of 1: 500 steps becomes 50 at 10, then 5 at 100, so major is 100. Minor is then 20 for X
        /// or 50 for Y.
        /// </summary>
        private void GetPlotInterval(double dShowMax, double dShowMin, bool bAxisX, ref double retMajor, ref double retMinor)
        {
            retMajor = Double.NaN;
            retMinor = Double.NaN;

            double dInterval = clsCommonUtil.getIntervalMaxMin(dShowMax, dShowMin);

            bool next = true;
            while (next)
            {
                // Number of major steps the current interval gives across the span.
                double dVal = (dShowMax - dShowMin) / dInterval;
                if (dVal > 20)
                {
                    dInterval *= 10;
                }
                else
                {
                    next = false;
                }
            }

            retMajor = dInterval;
            if (bAxisX)
            {
                // X gets five minor steps per major step and Y gets two.
                retMinor = dInterval / 5;
            }
            else
            {
                retMinor = dInterval / 2;
            }
        }


        /// <summary>
        /// Places one label at each multiple of the major interval between min and max. The int
        /// cast cuts toward zero. For example, min -0.25 with interval 0.1 gives iStt = -2, and max
        /// 0.47 gives iEnd = 4, so there are seven labels from -0.2 to 0.4. In double-log mode min
        /// and max are log10 values, so the labels show exponents.
        /// </summary>
        private void SetChtXLavel(double min, double max)
        {
            //Clear the Custom Labels
            chtMain.ChartAreas[0].AxisX.CustomLabels.Clear();

            //CustumLabel作成
            CustomLabel cLabel = null;
            double dInterval = chtMain.ChartAreas[0].AxisX.MajorGrid.Interval;

            // Returns early when checkDoubleValueEnable rejects the interval. The axis is then
            // left with no custom labels, because they were cleared above.
            if (!clsCommonUtil.checkDoubleValueEnable(dInterval)) return;

            int iStt = (int)(min / dInterval);
            int iEnd = (int)(max / dInterval);

            // The number of decimal places in the label text comes from the interval, through
            // getDecimalPlaceToValue with its absolute value taken.
            var sFmt = clsCommonUtil.getFormatToString(Math.Abs(clsCommonUtil.getDecimalPlaceToValue(dInterval)));

            for (int i = 0; i <= iEnd - iStt; i++)
            {
                // Each position is found by multiplying the interval by the index instead of
                // adding the interval again and again, so rounding error does not build up along
                // the axis.
                double pos = dInterval * (i + iStt);
                cLabel = new CustomLabel();
                cLabel.Text = pos.ToString(sFmt);
                // The label spans half an interval on each side of its position, which centres the
                // text under the grid line.
                cLabel.FromPosition = pos - (dInterval / 2.0);
                cLabel.ToPosition = pos + (dInterval / 2.0);
                cLabel.RowIndex = 0;
                cLabel.LabelMark = LabelMarkStyle.None;
                chtMain.ChartAreas[0].AxisX.CustomLabels.Add(cLabel);
            }
        }


        /// <summary>
        /// Same method as the X labels, but for the Y axis. Its limits come straight from
        /// PLT_SHOW_VAL_MIN/MAX.Y with no log conversion.
        /// </summary>
        private void SetChtYLavel(double min, double max)
        {
            //Clear the Custom Labels
            chtMain.ChartAreas[0].AxisY.CustomLabels.Clear();

            //CustumLabel作成
            CustomLabel cLabel = null;
            double dInterval = chtMain.ChartAreas[0].AxisY.MajorGrid.Interval;

            if (!clsCommonUtil.checkDoubleValueEnable(dInterval)) return;
            
            int iStt = (int)(min / dInterval);
            int iEnd = (int)(max / dInterval);

            var sFmt = clsCommonUtil.getFormatToString(Math.Abs(clsCommonUtil.getDecimalPlaceToValue(dInterval)));

            for (int i = 0; i <= iEnd - iStt; i++)
            {
                double pos = dInterval * (i + iStt);
                cLabel = new CustomLabel();
                cLabel.Text = pos.ToString(sFmt);
                cLabel.FromPosition = pos - (dInterval / 2.0);
                cLabel.ToPosition = pos + (dInterval / 2.0);
                cLabel.RowIndex = 0;
                cLabel.LabelMark = LabelMarkStyle.None;
                chtMain.ChartAreas[0].AxisY.CustomLabels.Add(cLabel);
            }
        }

        #endregion

        #region Plot Utility

        /// <summary>
        /// Rebuilds the chart while drawing is suspended. DrawPlot writes the full data extent to
        /// the axes, and SetScaleArea then replaces it with the shown range. Swapping the two calls
        /// would lose the shown range.
        /// </summary>
        public void UpdatePlot()
        {
            pnlAction_Show(true);

            clsGuiUtil.BeginUpdate(chtMain);
            DrawPlot();
            SetScaleArea();
            clsGuiUtil.EndUpdate(chtMain);

            pnlAction_Show(false);

            Refresh();
        }


        /// <summary>
        /// Clears all series, including Guinier lines, and rebuilds one series for each enabled
        /// entry. With an empty list it returns at once, leaving the chart empty and
        /// PLT_ALL_VAL_MIN/MAX unchanged. The axis limits come from GetDataMinMax, are rounded, and
        /// are saved as floats in PLT_ALL_VAL_MIN/MAX.
        /// </summary>
        public void DrawPlot()
        {
            chtMain.Series.Clear();

            if (m_arrAnalysisList.Count == 0)
            {
                return;
            }

            try
            {
                //View type
                string strLabel = "";
                // The double-log title drops the unit and uses "Log" plus the X label. Free mode
                // matches no case below, so its title stays empty.
                if (m_bDoubleLog)
                {
                    strLabel = "Log" + m_sChartLabelX;
                }
                else
                {
                    switch (m_cAnaFrmData.emClass)
                    {
                        case emAnaPltMode.Log:
                        case emAnaPltMode.Kratky:
                        case emAnaPltMode.Guinier:
                            {
                                strLabel = m_sChartLabelX + m_sChartLabelXUnit;
                                break;
                            }
                        // The N-Kratky label already ends in "Rg" from GetChartLabel, and no unit
                        // is appended.
                        case emAnaPltMode.N_Kratky:
                            strLabel = m_sChartLabelX;
                            break;
                    }
                }

                //Axis label
                chtMain.ChartAreas[0].AxisX.Title = strLabel;
                chtMain.ChartAreas[0].AxisY.Title = m_sChartLabelY;

                for (int i = 0; i < m_arrAnalysisList.Count; i++)
                {
                    if (m_arrAnalysisList[i].bEnable)
                    {
                        // The list index is passed on so that GetSeriesData can read the Rg and I0
                        // for N-Kratky from the same index in m_arrAnaGuiResult.
                        Series advSeries = GetSeriesData(i, m_cAnaFrmData.emClass, m_emPltType, m_bPltMark);
                        chtMain.Series.Add(advSeries);
                    }
                }

                double dXMin = 0;
                double dXMax = 0;
                double dYMin = 0;
                double dYMax = 0;
                GetDataMinMax(m_cAnaFrmData.emClass, ref dXMin, ref dXMax, ref dYMin, ref dYMax);

                // Rounds to _cOutput.DigitRange. The minimums pass 2 and the maximums pass 1 as
                // the last argument of getRoundNumeric.
                double dAllXMin = clsCommonUtil.getRoundNumeric(dXMin, _cOutput.DigitRange, 2);
                double dAllYMin = clsCommonUtil.getRoundNumeric(dYMin, _cOutput.DigitRange, 2);
                double dAllXMax = clsCommonUtil.getRoundNumeric(dXMax, _cOutput.DigitRange, 1);
                double dAllYMax = clsCommonUtil.getRoundNumeric(dYMax, _cOutput.DigitRange, 1);

                chtMain.ChartAreas[0].AxisX.Minimum = dAllXMin;
                chtMain.ChartAreas[0].AxisX.Maximum = dAllXMax;
                chtMain.ChartAreas[0].AxisY.Minimum = dAllYMin;
                chtMain.ChartAreas[0].AxisY.Maximum = dAllYMax;

                chtMain.ChartAreas[0].AxisY.Crossing = chtMain.ChartAreas[0].AxisY.Minimum;

                // Saves the full data extent as PointF, so the values keep only float precision.
                PLT_ALL_VAL_MIN = new PointF((float)dAllXMin, (float)dAllYMin);
                PLT_ALL_VAL_MAX = new PointF((float)dAllXMax, (float)dAllYMax);
            }
            catch (System.Exception ex)
            {
                // Any exception is shown as a message. Series added before the failure stay on the
                // chart.
                clsCommonUtil.showMsg(ex.Message);
            }
        }

        /// <summary>
        /// Works only in Guinier mode. It removes the old fit lines first, so calling it again does
        /// not stack them. Each result with LineEnable gets a two-point line from LineFromPos to
        /// LineToPos, and only when a data series for its file is on the chart.
        /// </summary>
        public void DrawGuinierLine()
        {
            if (m_arrAnalysisList.Count == 0)
            {
                return;
            }

            if (!m_cAnaFrmData.emClass.Equals(emAnaPltMode.Guinier))
            {
                return;
            }

            ClearSeriesGuiLine();

            try
            {
                for (int i = 0; i < m_arrAnaGuiResult.Count; i++)
                {
                    if (m_arrAnaGuiResult[i].LineEnable)
                    {
                        string guiLineLegend = clsCommonUtil.getFilePathWithoutExtension(m_arrAnaGuiResult[i].FileName);

                        // idx ends equal to Series.Count when no series name matches.
                        int idx = 0;
                        // The path is escaped so every character of the file name, such as
                        // backslashes, dots or brackets, is literal in the regex.
                        string sChkParam = Regex.Escape(guiLineLegend) + ".*";

                        for (int j = 0; j < chtMain.Series.Count; j++)
                        {
                            // Series are named with the full file name including its extension.
                            // The pattern is the name without the extension followed by ".*", and
                            // IsMatch is not anchored, so the name may match anywhere in the
                            // series name.
                            if (Regex.IsMatch(chtMain.Series[j].Name, sChkParam))
                            {
                                break;
                            }
                            idx++;
                        }

                        // A file with no series, for example one that is disabled and skipped by
                        // DrawPlot, gets no fit line.
                        if (idx < chtMain.Series.Count)
                        {
                            // ClearSeriesGuiLine and GetChtPointData pick out fit lines by this
                            // suffix.
                            guiLineLegend += "_GuiLine";

                            Series advGuiSeries = new Series(guiLineLegend);
                            advGuiSeries.Points.AddXY(m_arrAnaGuiResult[i].LineFromPos.X, m_arrAnaGuiResult[i].LineFromPos.Y);
                            advGuiSeries.Points.AddXY(m_arrAnaGuiResult[i].LineToPos.X, m_arrAnaGuiResult[i].LineToPos.Y);
                            advGuiSeries.Color = Color.FromArgb(170, 0, 51);
                            advGuiSeries.ChartType = SeriesChartType.Line;
                            advGuiSeries.BorderWidth = 2;
                            chtMain.Series.Add(advGuiSeries);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                clsCommonUtil.showMsg(ex.Message);
            }
        }

        /// <summary>
        /// Walks the series backwards so that RemoveAt does not shift series that have not been
        /// checked yet.
        /// </summary>
        private void ClearSeriesGuiLine()
        {
            for (int i = chtMain.Series.Count - 1; i >= 0; i--)
            {
 
                if (Regex.IsMatch(chtMain.Series[i].Name, "_GuiLine$"))
                {
                    chtMain.Series.RemoveAt(i);
                }
            }
        }


        /// <summary>
        /// With reset set, it clears PLOT_ZOOM and calls SetChartZoomReset without applying the
        /// shown range. Otherwise it applies PLT_SHOW_VAL_MIN/MAX and marks the plot as zoomed.
        /// </summary>
        private void DrawScaleArea(bool reset = false)
        {
            if (reset)
            {
                PLOT_ZOOM = false;
                SetChartZoomReset();
                return;
            }

            SetScaleArea();
            PLOT_ZOOM = true;
        }

        /// <summary>
        /// Builds the axis labels from the sOutputType of the first entry, so the list must not be
        /// empty. The lazy regex takes the first bracketed part. For example, "Q [1/nm]" gives the
        /// label "Q" and the unit " [1/nm]". With no bracket, strLabelXPure stays empty, so the
        /// label becomes "Q" and m_sChartLabelXUnit keeps its earlier value.
        /// </summary>
        private void GetChartLabel()
        {
            string strLabelX = "";
            string strLabelY = "";

            strLabelX = m_arrAnalysisList[0].sOutputType;

            //Regexオブジェクトを作成
            Regex reg = new Regex(@"\[.+?\]", RegexOptions.IgnoreCase);
            Match m = reg.Match(strLabelX);

            string strLabelXPure = "";
            if (m.Success)
            {
                strLabelXPure = strLabelX.Replace(m.Value, "").Trim();
                m_sChartLabelXUnit = " " + m.Value;
            }

            if (strLabelXPure.Length == 0)
            {
                strLabelX = "Q";
            }
            else
            {
                strLabelX = strLabelXPure;
            }

            // Worked results for the X label "Q": Guinier gives "Q^2" and "LnI", and Kratky gives
            // "I * Q^2". N-Kratky gives "QRg" and "I / I0 * (QRg)^2". Free changes nothing, so the
            // Y label is empty.
            switch (m_cAnaFrmData.emClass)
            {
                case emAnaPltMode.Free:
                    break;
                case emAnaPltMode.Guinier:
                    strLabelX += "^2";
                    strLabelY = "LnI";
                    break;
                case emAnaPltMode.Log:
                    strLabelY = "LogI";
                    break;
                case emAnaPltMode.Kratky:
                    strLabelY = "I * " + strLabelX + "^2";
                    break;
                case emAnaPltMode.N_Kratky:
                    strLabelX += "Rg";
                    strLabelY = "I / I0 * (" + strLabelX + ")^2";
                    break;
            }

            m_sChartLabelX = strLabelX;
            m_sChartLabelY = strLabelY;
        }


        private Series GetSeriesData(int idx, emAnaPltMode emCls, SeriesChartType emType, bool bMark)
        {
            Series advSeries = new Series(m_arrAnalysisList[idx].sFileName);

            double dX = 0.0;
            double dY = 0.0;

            for (int i = 0; i < m_arrAnalysisList[idx].cShowData.arrData.Count; i++)
            {
                switch (emCls)
                {
                    case emAnaPltMode.Log:
                        // !(dI > 0) also rejects NaN, which a plain dI <= 0 test would let
                        // through.
                        if (!(m_arrAnalysisList[idx].cShowData.arrData[i].dI > 0)) continue;
                        if (m_bDoubleLog)
                        {
                            // Double-log X uses dLogFirst, which fits the log10 axis limits set in
                            // SetScaleArea.
                            dX = m_arrAnalysisList[idx].cShowData.arrData[i].dLogFirst;
                        }
                        else
                        {
                            dX = m_arrAnalysisList[idx].cShowData.arrData[i].dFirst;
                        }
                        dY = m_arrAnalysisList[idx].cShowData.arrData[i].dLogI;
                        if (!clsCommonUtil.checkDoubleValueEnable(dY)) continue;
                        advSeries.Points.AddXY(dX, dY);
                        break;
                    case emAnaPltMode.Kratky:
                        dX = m_arrAnalysisList[idx].cShowData.arrData[i].dFirst;
                        dY = m_arrAnalysisList[idx].cShowData.arrData[i].dIQ2;
                        advSeries.Points.AddXY(dX, dY);
                        break;
                    case emAnaPltMode.Guinier:
                        if (!(m_arrAnalysisList[idx].cShowData.arrData[i].dI > 0)) continue;
                        dX = m_arrAnalysisList[idx].cShowData.arrData[i].dFirstSq;
                        dY = m_arrAnalysisList[idx].cShowData.arrData[i].dLnI;
                        if (!clsCommonUtil.checkDoubleValueEnable(dY)) continue;
                        advSeries.Points.AddXY(dX, dY);

                        break;
                    case emAnaPltMode.N_Kratky:
                        // N-Kratky scales each point by the same-index Rg and divides by I0; a
                        // failed fit or an I0 of zero gives non-finite values, which are dropped.
                        dX = m_arrAnalysisList[idx].cShowData.arrData[i].dFirst * m_arrAnaGuiResult[idx].Rg;
                        // Worked example: Q = 0.1 and Rg = 20 give x = 2. dIQ2 = 0.5 times Rg² =
                        // 400 gives 200, and dividing by I0 = 100 gives y = 2. This needs an entry
                        // in m_arrAnaGuiResult at idx.
                        dY = m_arrAnalysisList[idx].cShowData.arrData[i].dIQ2 * Math.Pow(m_arrAnaGuiResult[idx].Rg, 2);
                        dY = dY / m_arrAnaGuiResult[idx].I0;
                        if (!clsCommonUtil.checkDoubleValueEnable(dX) || !clsCommonUtil.checkDoubleValueEnable(dY)) continue;
                        advSeries.Points.AddXY(dX, dY);
                        break;
                }
            }

            // An iColor of -1 gives Color.Empty from GetPlotColor.
            advSeries.Color = GetPlotColor(m_arrAnalysisList[idx].iColor);

            //FastLineモード
            if (m_arrAnalysisList[idx].cShowData.arrData.Count > 500)
            {
                if (emType.Equals(SeriesChartType.Line) && !bMark)
                {
                    emType = SeriesChartType.FastLine;
                }
                else if (emType.Equals(SeriesChartType.Point))
                {
                    emType = SeriesChartType.FastPoint;
                }
            }

            advSeries.ChartType = emType;
            advSeries.BorderWidth = 2;

            if (bMark)
            {
                advSeries.MarkerStyle = MarkerStyle.Circle;
            }
            else
            {
                advSeries.MarkerStyle = MarkerStyle.None;
            }
            advSeries.MarkerSize = 6;

            return advSeries;
        }

        /// <summary>
        /// -1 means no colour has been assigned yet and gives Color.Empty. Other indexes wrap
        /// around the table length. For example, 12 with a 10-entry table gives entry 2.
        /// </summary>
        public System.Drawing.Color GetPlotColor(int idx)
        {
            System.Drawing.Color ret = Color.Empty;

            if(idx != -1)
            {
                clsColorInfo cInfo = _cColorTable.getColorInfo(idx % _cColorTable.m_arrColorIndex.Length);
                ret = Color.FromArgb(cInfo.Alpha, cInfo.R, cInfo.G, cInfo.B);
            }
            return ret;
        }

        /// <summary>
        /// Hit-tests a pixel position and shows the file, X and Y of the data point found there. If
        /// the hit is not a data point, the labels are reset to DEF_STR. A point on a Guinier line
        /// returns before the labels are written, so they keep their earlier text.
        /// </summary>
        private void GetChtPointData(int iPosX, int iPosY)
        {
            HitTestResult advHitRes = null;
            String strFile = DEF_STR;
            string strX = DEF_STR;
            string strY = DEF_STR;

            try
            {
                advHitRes = chtMain.HitTest(iPosX, iPosY, true);
                if (advHitRes.ChartElementType == ChartElementType.DataPoint)
                {
                    if (Regex.IsMatch(advHitRes.Series.Name, "_GuiLine$"))
                    {
                        return;
                    }

                    int iIdx = advHitRes.PointIndex;
                    // PointIndex selects the point within the series that was hit.
                    DataPoint chtPoint = advHitRes.Series.Points[iIdx];

                    strFile = advHitRes.Series.Name;
                    strX = chtPoint.XValue.ToString();
                    strY = chtPoint.YValues[0].ToString();
                }
            }
            catch (System.Exception ex)
            {
                clsCommonUtil.showMsg(ex.Message);
            }
            finally
            {
                advHitRes = null;
            }

            lblPltFile.Text = strFile;
            lblPltX.Text = strX;
            lblPltY.Text = strY;
        }

        /// <summary>
        /// Accepts a file only when its extension equals the dat entry of SAVE_FILE_EXTENSION.
        /// Otherwise it returns false with a two-line message that includes the path.
        /// </summary>
        private bool CheckEntryDat(string file, ref string retErr)
        {
            retErr = "";
            bool bRet = true;

            //File check
            if (!clsCommonUtil.getFileExtension(file).Equals(FORM_MAIN.SAVE_FILE_EXTENSION[(int)emSAnalysisFileOutputMode.dat]))
            {
                retErr += " - Not a dat file.\r\n";
                retErr += "  [" + file + "]\r\n";
                bRet = false;
            }

            return bRet;
        }


        /// <summary>
        /// Loads the sorted files one by one until AnalysisMaxPlot entries are reached. A file
        /// whose name is already in the list replaces that entry in place. A new file is appended
        /// with a two-digit sId and no colour. In Guinier and N-Kratky a matching fit result is
        /// also stored at the same position in m_arrAnaGuiResult. If any file loaded, it then
        /// refreshes the result grid, the frame file list, the colours and the file grid.
        /// </summary>
        private void EntryAnaFileList(string[] arrFile)
        {
            String strErr = "";
            String strErrNotDat = "";
            bool bUpdatePlt = false;
            int count = 0;

            List<String> adLogFile = new List<string>();

            List<string> sortFiles = new List<string>();
            //first sort
            if (!clsCommonUtil.sortList(arrFile, ref sortFiles, ref strErr))
            {
                clsCommonUtil.showMsg(strErr);
                return;
            }

            SetStatuslbl("dat file loading...");
            tsProgress_Set(sortFiles.Count, 0);
            tsProgress_Visible(true);

            foreach (string file in sortFiles.ToArray())
            {
                // The limit is checked before each file. Its message survives because the loop
                // stops before strErr is cleared again, and the remaining files are not loaded.
                if(m_arrAnalysisList.Count >= _cConfPrc.SYSTEM_INFO.AnalysisMaxPlot)
                {
                    strErr = "- The number of the selected file exceeds the maximum value.(MAX: " + _cConfPrc.SYSTEM_INFO.AnalysisMaxPlot.ToString() + ")\r\n";
                    break;
                }

                // Cleared per file so only the last file's error survives the loop into the final
                // summary message; a refused non-dat file's message is kept in strErrNotDat.
                strErr = "";

                //File check
                if (CheckEntryDat(file, ref strErr))
                {
                    clsAnalysisInfo anaInfo = new clsAnalysisInfo();
                    clsAnaGuiResult anaAutorg = new clsAnaGuiResult();
                    anaInfo.bEnable = true;
                    anaInfo.sFileName = file;
                    anaInfo.cOrgData.dFactor = 1.0;
                    anaInfo.cOrgData.dConc = 1.0;


                    // Tries tab, two spaces, one space and then comma as the separator, and stops
                    // at the first one that gives rows. A loader call that returns false ends the
                    // chain at once with bLoadRes still false. Only a true result with zero rows
                    // moves on to the next separator.
                    bool bLoadRes = false;
                    strErr = "";

                    // The same anaInfo and anaAutorg objects are passed by ref to every attempt.
                    if (clsDatUtil.LoadDatLnAnalysisToSAngler(file, "\t", m_cAnaFrmData.emClass, ref anaInfo, ref anaAutorg, ref strErr))
                    {
                        if (anaInfo.cOrgData.arrData.Count > 0)
                        {
                            bLoadRes = true;
                        }
                        else
                        {
                            //Backward Compatible
                            //Space
                            strErr = "";
                            if (clsDatUtil.LoadDatLnAnalysisToSAngler(file, "  ", m_cAnaFrmData.emClass, ref anaInfo, ref anaAutorg, ref strErr))
                            {
                                if (anaInfo.cOrgData.arrData.Count > 0)
                                {
                                    bLoadRes = true;
                                }
                                else
                                {
                                    //Single Space
                                    strErr = "";
                                    if (clsDatUtil.LoadDatLnAnalysisToSAngler(file, " ", m_cAnaFrmData.emClass, ref anaInfo, ref anaAutorg, ref strErr))
                                    {
                                        if (anaInfo.cOrgData.arrData.Count > 0)
                                        {
                                            bLoadRes = true;
                                        }
                                        else
                                        {
                                            //Comma
                                            strErr = "";
                                            if (clsDatUtil.LoadDatLnAnalysisToSAngler(file, ",", m_cAnaFrmData.emClass, ref anaInfo, ref anaAutorg, ref strErr))
                                            {
                                                if (anaInfo.cOrgData.arrData.Count > 0)
                                                {
                                                    bLoadRes = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // A failed load shows its message straight away, inside the loop, once for
                    // each file.
                    if (bLoadRes)
                    {
                        ////エラーなし
                        anaInfo.emClass = m_cAnaFrmData.emClass;

                        //新規登録の場合、初期のStdをセットする
                        if (m_arrAnalysisList.Count == 0)
                        {
                            // The first file loaded into an empty list becomes the standard.
                            anaInfo.bStd = true;
                        }

                        //存在しない場合追加
                        _cAnaPlt.AddFileToFrmInfo(anaInfo.sFileName, ref m_cAnaFrmData);

                        //Guinier Log
                        if (anaInfo.emClass.Equals(emAnaPltMode.Guinier))
                        {
                            anaAutorg.FileName = anaInfo.sFileName;
                        }

                        //Check duplication
                        int iChkIdx = CheckDuplicateData(file);
                        // A duplicate is an exact, case-sensitive match on the full path stored in
                        // sFileName.
                        if (iChkIdx >= 0)
                        {
                            //Duplicate
                            //Overwrite
                            anaInfo.sId = m_arrAnalysisList[iChkIdx].sId;
                            anaInfo.bStd = m_arrAnalysisList[iChkIdx].bStd;
                            m_arrAnalysisList.RemoveAt(iChkIdx);
                            // Remove and Insert at the same index keep the list order, and with it
                            // the colour index and the grid row.
                            m_arrAnalysisList.Insert(iChkIdx, anaInfo);

                            if (anaInfo.emClass.Equals(emAnaPltMode.Guinier) || anaInfo.emClass.Equals(emAnaPltMode.N_Kratky))
                            {
                                // Reuses the Id at the same index, which relies on
                                // m_arrAnaGuiResult being aligned with m_arrAnalysisList.
                                anaAutorg.Id = m_arrAnaGuiResult[iChkIdx].Id;

                                //N-Kratky　is set Rg, I0 table 
                                if (anaInfo.emClass.Equals(emAnaPltMode.N_Kratky)) GetGuiResultUpdate(anaInfo, _emNkratkyAutorg, ref anaAutorg);

                                m_arrAnaGuiResult.RemoveAt(iChkIdx);
                                m_arrAnaGuiResult.Insert(iChkIdx, anaAutorg);
                            }

                        }
                        else
                        {
                            //New Data, Set Id
                            anaInfo.sId = m_arrAnalysisList.Count.ToString("00");
                            // -1 leaves the entry uncoloured until the colours are reassigned
                            // after the loop.
                            anaInfo.iColor = -1;
                            m_arrAnalysisList.Add(anaInfo);

                            if (anaInfo.emClass.Equals(emAnaPltMode.Guinier) || anaInfo.emClass.Equals(emAnaPltMode.N_Kratky))
                            {
                                anaAutorg.Id = anaInfo.sId;

                                //N-Kratky　is set Rg, I0 table 
                                if (anaInfo.emClass.Equals(emAnaPltMode.N_Kratky)) GetGuiResultUpdate(anaInfo, _emNkratkyAutorg, ref anaAutorg);
                                    // This Add runs in both Guinier and N-Kratky mode. Only the
                                    // GetGuiResultUpdate call above it depends on the mode.
                                    m_arrAnaGuiResult.Add(anaAutorg);
                            }
                        }

                        bUpdatePlt = true;

                        adLogFile.Add(anaInfo.sFileName);
                    }
                    else
                    {
                        clsCommonUtil.showMsg(strErr);
                    }
                }
                else
                {
                    strErrNotDat += strErr;
                    strErr = "";
                }

                count++;
                tsProgress_Update(count);
            }

            //Data Range
            UpdateDataRange();

            tsProgress_Update(tsProgress.Maximum);
            tsProgress_Visible(false);

            SetStatusDone();

            // The non-dat messages come first, then whatever remains in strErr, which is the limit
            // message or the last file's error.
            strErr = strErrNotDat + strErr;
            if (strErr.Length > 0)
            {
                strErr = "File load was failed.\r\n\r\n" + strErr;
                clsCommonUtil.showMsg(strErr);
            }

            if (bUpdatePlt)
            {
                //データグリッドの更新
                if (m_cAnaFrmData.emClass.Equals(emAnaPltMode.Guinier) || m_cAnaFrmData.emClass.Equals(emAnaPltMode.N_Kratky))
                {
                    pnlGuiResult_SetDataAll(sbvGuiResult.Value);
                    sbvGuiResult_SetMaximum();
                }

                _cAnaPlt.UpdateArrAnaListInfo(m_cAnaFrmData);
                //Plot List
                FORM_MAIN.UpdateAnaPltList();

                //Update color table
                clsColorInfo SET_COLOR01 = new clsColorInfo(255, 0xee, 0, 0);
                 // Rebuilds the colour table for the frame's file count, starting at 0xee red.
                 // Each entry's colour is then set to its list index wrapped by the table length.
                 _cColorTable.createColorTable(m_cAnaFrmData.arrFile.Count, 0, SET_COLOR01);

                for (int i = 0; i < m_arrAnalysisList.Count; i++)
                {
                    m_arrAnalysisList[i].iColor = (i % _cColorTable.m_arrColorIndex.Length);
                }

                //画面表示
                dgPltFileList.CellValueChanged -= new DataGridViewCellEventHandler(dgPltFileList_CellValueChanged);
                dgPltFileList_Set();
                dgPltFileList.CellValueChanged += new DataGridViewCellEventHandler(dgPltFileList_CellValueChanged);

                //Log
                List<string> sLines = new List<string>();
                SetAddFileLog(adLogFile, ref sLines);
            }
        }


        /// <summary>
        /// Runs the fit chosen by emAutorg. Any other value returns false without running a fit. On
        /// success it also works out cSRgLimit from the fit's X² range and Rg.
        /// </summary>
        private bool GetGuiResultUpdate(clsAnalysisInfo cAna, emAutorgAppIndex emAutorg, ref clsAnaGuiResult retResult)
        {
            bool bFlg = false;

            switch (emAutorg)
            {
                case emAutorgAppIndex.Autorg:
                    bFlg = AutorgOne(cAna, ref retResult);
                    break;
                case emAutorgAppIndex.Autorg_talvitec:
                    bFlg = AutorgTalvitecOne(cAna, ref retResult);
                    break;
            }

            if (bFlg)
            {
                GetSRgLimit(cAna, retResult.cRangeXsq, retResult.Rg, ref retResult.cSRgLimit);
            }
            return bFlg;
        }

        /// <summary>
        /// Update Sequl
        /// </summary>
        private void UpdateDataRange()
        {
            // Collects every distinct X value, using exact equality, across all entries' cOrgData
            // and sorts them. For example, {0.1, 0.2} and {0.2, 0.3} give {0.1, 0.2, 0.3}. In Free
            // mode every value is 0.0, so the result is a single 0. In N-Kratky mode the values
            // are Q·Rg, read through m_arrAnaGuiResult[i].
            m_arrDataRange = null;
            List<double> arrList = new List<double>();

            //Roop all file
            int iFileCnt = m_arrAnalysisList.Count;
            for (int i = 0; i < iFileCnt; i++)
            {
                //Roop all iten
                int iDataNum = m_arrAnalysisList[i].cOrgData.arrData.Count;
                for (int j = 0; j < iDataNum; j++)
                {
                    double dRet = 0.0;
                    switch (m_cAnaFrmData.emClass)
                    {
                        case emAnaPltMode.Guinier:
                            dRet = m_arrAnalysisList[i].cOrgData.arrData[j].dFirstSq;
                            break;
                        case emAnaPltMode.Log:
                        case emAnaPltMode.Kratky:
                            dRet = m_arrAnalysisList[i].cOrgData.arrData[j].dFirst;
                            break;
                        case emAnaPltMode.N_Kratky:
                            dRet = m_arrAnalysisList[i].cOrgData.arrData[j].dFirst;//Q
                            dRet *= m_arrAnaGuiResult[i].Rg;//q = Q * Rg
                            break;
                    }

                    //Is not duplicated previously entered values
                    if (Array.IndexOf(arrList.ToArray(), dRet) < 0)
                    {
                        arrList.Add(dRet);
                    }
                }
            }

            m_arrDataRange = arrList.ToArray();
            Array.Sort(m_arrDataRange);
        }

        private bool CheckDataCount()
        {
            // Returns true if at least one entry is enabled. An empty list gives false.
            bool bRes = false;
            if(m_arrAnalysisList.Count == 0)
            {
                bRes = false;
            }

            for(int i = 0; i < m_arrAnalysisList.Count; i++)
            {
                if (m_arrAnalysisList[i].bEnable)
                {
                    bRes = true;
                    break;
                }
            }

            return bRes;
        }

        private int GetDataCount()
        {
            // Counts the enabled entries. An empty list gives 0.
            int iRes = 0;
            if (m_arrAnalysisList.Count > 0)
            {
                for (int i = 0; i < m_arrAnalysisList.Count; i++)
                {
                    if (m_arrAnalysisList[i].bEnable) iRes++;
                }
            }
            return iRes;
        }

        /// <summary>
        /// 現在表示されているメッセージを取得
        /// </summary>
        /// <returns></returns>
        private string GetMsgOnttpBtn()
        {
            // While the right-side panel is shown, the text offers to hide it, and otherwise it
            // offers to show it.
            string sRet = "";

            if (m_bShowRight)
            {
                sRet = "Hide the information";
            }
            else
            {
                sRet = "Display the information";
            }

            return sRet;
        }

        //In contrast with the file name
        private int CheckDuplicateData(string sFile)
        {
            // Returns the index of the first entry whose sFileName equals sFile exactly, or -1
            // when there is none.
            int iRetIdx = -1;

            List<int> arrUpd = m_arrAnalysisList
            .Select((item, index) => new { Item = item, Index = index })
            .Where(ano => ano.Item.sFileName == sFile)
            .Select(ano => ano.Index)
            .ToList();

            if (arrUpd.Count == 0)
            {
                iRetIdx = -1;
            }
            else
            {
                if (arrUpd[0] < 0)
                {
                    iRetIdx = -1;
                }
                else
                {
                    iRetIdx = arrUpd[0];
                }
            }

            return iRetIdx;
        }

        private Bitmap GetSampleBmp(int color)
        {
            // Builds a 15 by 10 colour swatch on white. An unassigned index of -1 gives
            // Color.Empty.
            Bitmap bmp = clsCommonUtil.getSampleBitmap(Color.White, GetPlotColor(color), 15, 10);
            return bmp;
        }

        /// <summary>
        /// StdのIndexを求める
        /// </summary>
        /// <returns></returns>
        private int GetStdIdxToDgPltFileList()
        {
            // Returns the first entry that is both enabled and marked as the standard, or -1 when
            // no entry is enabled or the standard is disabled.
            int iRet = -1;

            if (CheckDataCount())
            {
                for (int k = 0; k < m_arrAnalysisList.Count; k++)
                {
                    if (m_arrAnalysisList[k].bEnable && m_arrAnalysisList[k].bStd)
                    {
                        iRet = k;
                        break;
                    }
                }
            }

            return iRet;
        }
        #endregion
    }
}
