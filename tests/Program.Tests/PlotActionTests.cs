/*
 * UI tests drive a Guinier `fmAnaPlt` through its private handlers and fields by reflection, using
 * `Win.Call` and `Win.Get`. `MsgCloser` gathers the shown messages, which the tests read through
 * `All` and `Messages`. `AnalysedGuinier` opens a window from a real `fmMain`, writes three
 * synthetic files with Rg 20, 30 and 40, loads them and runs the analysis. The tests cover that
 * window's fit results and lines, data and result output, image saving, and the message each
 * action gives on an empty window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using SAngler;
using Xunit;

namespace Program.Tests
{
    public class PlotActionTests
    {
        private readonly string m_sDir = TestData.NewDir();
        /// <summary>
        /// Every window in a test is opened through this main form, so all of them share its plot
        /// manager and settings.
        /// </summary>
        private readonly fmMain m_fmMain = new fmMain();

        /// <summary>A Guinier window with files of Rg 20, 30 and 40, analysed.</summary>
        private fmAnaPlt AnalysedGuinier()
        {
            fmAnaPlt fm = m_fmMain.OpenAnaPlt(emAnaPltMode.Guinier);
            // The files are named "rg20.dat", "rg30.dat" and "rg40.dat", and each holds data
            // generated with that Rg.
            string[] files = new[] { 20, 30, 40 }.Select(rg => TestData.WriteGuinier(m_sDir, "rg" + rg + ".dat", rg)).ToArray();
            Win.Call(fm, "LoadDatFiles", new object[] { files });
            Win.Call(fm, "btnAnalysis_Click", null, EventArgs.Empty);
            return fm;
        }

        [Fact]
        public void GuinierAnalysis_FillsResultRowsAndDrawsFitLines_AndNamesAFailedFile()
        {
            using (var msg = new MsgCloser())
            {
                fmAnaPlt fm = AnalysedGuinier();
                // An empty `All` means no message was shown during loading and analysis.
                Assert.Equal("", msg.All);
                var results = Win.Get<List<clsAnaGuiResult>>(fm, "m_arrAnaGuiResult");
                // Each fitted Rg rounds to the value the file was generated with, and Ids follow
                // load order as "00", "01" and "02".
                Assert.Equal(new[] { 20.0, 30.0, 40.0 }, results.Select(r => Math.Round(r.Rg)));
                Assert.Equal(new[] { "00", "01", "02" }, results.Select(r => r.Id));
                // The upper limit of each fit's Q·Rg range is expected to lie between 1.0 and 1.3.
                Assert.All(results, r => Assert.InRange(r.cSRgLimit.Max, 1.0, 1.3));

                string rows = string.Join("\n", Win.Get<Panel>(fm, "pnlGuiResult").Controls.Cast<Control>().Select(c => c.Text));
                Assert.Contains("rg30.dat", rows);
                Assert.Contains(results[1].Rg.ToString("0.00"), rows);

                Chart cht = Win.Get<Chart>(fm, "chtMain");
                // A fit line series is named with the data file's full path, minus the extension,
                // plus "_GuiLine".
                Series line = cht.Series.Single(s => s.Name == Path.Combine(m_sDir, "rg30_GuiLine"));
                Assert.Equal(results[1].LineToPos.Y, line.Points[1].YValues[0], 5);
                // There are six series: three of data and three fit lines.
                Assert.Equal(6, cht.Series.Count);

                // A file with too few points fails: it is named and keeps no line
                File.WriteAllText(Path.Combine(m_sDir, "rg30.dat"), "0.01\t5\t1\n0.02\t4\t1\n");
                Win.Call(fm, "LoadDatFiles", new object[] { new[] { Path.Combine(m_sDir, "rg30.dat") } });
                Win.Call(fm, "btnAnalysis_Click", null, EventArgs.Empty);
                Assert.Contains("rg30.dat", msg.All);
                // The same `results` list object is updated in place, so the earlier reference
                // shows the lost line.
                Assert.False(results[1].LineEnable);
                Assert.Equal(5, cht.Series.Count);

                // A file name with a regex character such as "(" gets its line
                Win.Call(fm, "LoadDatFiles", new object[] { new[] { TestData.WriteGuinier(m_sDir, "s(1.dat", 25) } });
                Win.Call(fm, "btnAnalysis_Click", null, EventArgs.Empty);
                Assert.Contains(cht.Series, s => s.Name == Path.Combine(m_sDir, "s(1_GuiLine"));
            }
        }

        [Fact]
        public void OutputData_WritesIndividualAndCollectFilesWithLineColumns()
        {
            using (var msg = new MsgCloser())
            {
                fmAnaPlt fm = AnalysedGuinier();
                string outDir = Path.Combine(m_sDir, "out");
                // `OutputAnalysisData` is given the collect file's path; the individual files land
                // in the same folder.
                Win.Call(fm, "OutputAnalysisData", Path.Combine(outDir, "all.txt"));
                Assert.Equal("", msg.All);

                string[] indiv = File.ReadAllLines(Path.Combine(outDir, "rg20_gui.txt"));
                Assert.Contains("# X\tI\tSigI\tX_sqd\tLnI\tLnI_Sig\tLineX\tLineY", indiv);
                // The fitted Rg may print just under or just over 20.
                Assert.Contains(indiv, l => l.StartsWith("# Rg: 20.0") || l.StartsWith("# Rg: 19.9"));
                string[] collect = File.ReadAllLines(Path.Combine(outDir, "all.txt"));
                Assert.Contains("# Plot Type: Guinier", collect);
                Assert.Contains(collect, l => l.StartsWith("# X_01\t") && l.EndsWith("\tLineX_03\tLineY_03"));
                // A data row has 24 columns: 8 for each of the three files.
                Assert.Equal(24, collect.First(l => l.Length > 0 && !l.StartsWith("#")).Split('\t').Length);
            }
        }

        [Fact]
        public void OutputGuinierResult_WritesCollectAndResidualFiles()
        {
            using (var msg = new MsgCloser())
            {
                fmAnaPlt fm = AnalysedGuinier();
                Win.Call(fm, "OutputGuinierResult", Path.Combine(m_sDir, "result.txt"));
                Assert.Equal("", msg.All);

                // "result.txt" becomes "result_gui.txt"; its last row is numbered "003" for the
                // third file.
                string[] lines = File.ReadAllLines(Path.Combine(m_sDir, "result_gui.txt"));
                Assert.Contains("# Number of DATA: 3", lines);
                Assert.StartsWith("003\t", lines.Last());
                string[] res = File.ReadAllLines(Path.Combine(m_sDir, "rg40_res.txt"));
                Assert.Contains("# File: " + Path.Combine(m_sDir, "rg40.dat"), res);
                // The synthetic data follow the Guinier line, so the residual stays within 0.05 of
                // zero.
                Assert.InRange(Math.Abs(double.Parse(res.Last().Split('\t')[1])), 0, 0.05);
            }
        }

        [Fact]
        public void SaveImage_WritesTheChartWithTheFileListBelow()
        {
            using (var msg = new MsgCloser())
            {
                fmAnaPlt fm = AnalysedGuinier();
                string png = Path.Combine(m_sDir, "chart.png");
                Win.Call(fm, "SaveChartImage", png);

                Chart cht = Win.Get<Chart>(fm, "chtMain");
                using (var bmp = new Bitmap(png))
                {
                    // The saved image must be taller than the chart by at least 15 plus three
                    // 20-pixel rows, room for the list of three files below the chart.
                    Assert.True(bmp.Height > cht.Height + 15 + 3 * 20);
                    // the red curve of the first file is in the chart part
                    bool bRed = false;
                    // Scans only the chart's own area for a strongly red pixel, meaning R over 200
                    // and G under 60.
                    for (int x = 0; x < cht.Width && !bRed; x++)
                        for (int y = 0; y < cht.Height && !bRed; y++)
                            bRed = bmp.GetPixel(x, y).R > 200 && bmp.GetPixel(x, y).G < 60;
                    Assert.True(bRed);
                }

                // A place that can't be written gives a message
                Win.Call(fm, "SaveChartImage", m_sDir);
                Assert.NotEmpty(msg.Messages);
            }
        }

        [Fact]
        public void EachAction_OnAnEmptyWindow_GivesItsMessage()
        {
            using (var msg = new MsgCloser())
            {
                fmAnaPlt fm = m_fmMain.OpenAnaPlt(emAnaPltMode.Guinier);
                foreach (string handler in new[] { "btnAnalysis_Click", "btnOutput_Click", "btnOutputGui_Click", "btnSaveImage_Click" })
                {
                    Win.Call(fm, handler, null, EventArgs.Empty);
                }
                // Each of the four actions on a window with no files gives "No file is shown."
                // exactly once.
                Assert.Equal(Enumerable.Repeat("No file is shown.", 4), msg.Messages);
            }
        }
    }
}
