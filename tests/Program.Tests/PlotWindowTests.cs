/*
 * Opens plot windows in each analysis mode from one main window, loads generated .dat files and
 * checks the curves, axis titles and limits, refused files and the list the main window keeps of
 * its plot windows. Open pairs OpenAnaPlt with a reflective call to LoadDatFiles. Steps that
 * expect message boxes run inside MsgCloser, which closes each box and keeps its text for the
 * assertions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using SAngler;
using Xunit;

namespace Program.Tests
{
    public class PlotWindowTests
    {
        private readonly string m_sDir = TestData.NewDir();
        private readonly fmMain m_fmMain = new fmMain();

        private fmAnaPlt Open(emAnaPltMode mode, params string[] files)
        {
            fmAnaPlt fm = m_fmMain.OpenAnaPlt(mode);
            // files goes inside an object array so the whole string[] reaches LoadDatFiles as its
            // one parameter.
            Win.Call(fm, "LoadDatFiles", new object[] { files });
            return fm;
        }

        private static Chart Chart(fmAnaPlt fm)
        {
            return Win.Get<Chart>(fm, "chtMain");
        }

        [Fact]
        public void LogWindow_LoadsTabSpaceAndCommaFiles_AndDrawsThemWithTitlesLabelsAndColours()
        {
            string[] files =
            {
                TestData.WriteGuinier(m_sDir, "a.dat", 20, sep: "\t"),
                TestData.WriteGuinier(m_sDir, "b.dat", 30, sep: " "),
                TestData.WriteGuinier(m_sDir, "c.dat", 40, sep: ","),
            };
            // Any message box from the three loads would be recorded here; the empty text shows
            // none appeared, so tab, space and comma all parsed.
            using (var msg = new MsgCloser())
            {
                fmAnaPlt fm = Open(emAnaPltMode.Log, files);
                Chart cht = Chart(fm);

                Assert.Equal("", msg.All);
                Assert.Equal(3, cht.Series.Count);
                Assert.All(cht.Series, s => Assert.Equal(60, s.Points.Count));
                Assert.Equal(3, cht.Series.Select(s => s.Color).Distinct().Count());
                Assert.Equal("Q", cht.ChartAreas[0].AxisX.Title);
                Assert.Equal("LogI", cht.ChartAreas[0].AxisY.Title);
                // The axes show all the data (kept as float), labelled at the major interval
                Axis x = cht.ChartAreas[0].AxisX, y = cht.ChartAreas[0].AxisY;
                // The tolerances allow for limits held as float. On Y, series 0 (Rg 20) decays
                // least and series 2 (Rg 40) most, so they bound all three curves.
                Assert.True(x.Minimum <= 0.002 + 1e-7 && x.Maximum >= 0.12 - 1e-7, x.Minimum + " " + x.Maximum);
                Assert.True(y.Maximum >= cht.Series[0].Points.Max(p => p.YValues[0]) - 1e-6 && y.Minimum <= cht.Series[2].Points.Min(p => p.YValues[0]) + 1e-6, y.Minimum + " " + y.Maximum);
                Assert.Contains("0.10", cht.ChartAreas[0].AxisX.CustomLabels.Select(l => l.Text));
                Assert.Contains("2", cht.ChartAreas[0].AxisY.CustomLabels.Select(l => l.Text));

                // The loader writes AddFile.log next to the test binaries; a line ends with a tab,
                // the mode name, a tab and the file path.
                string[] log = File.ReadAllLines(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "AddFile.log"));
                Assert.Contains(log, l => l.EndsWith("\tLog\t" + files[2]));

                ListBox lst = Win.Get<ListBox>(m_fmMain, "lstAnaPlt");
                // The main window lists each open plot window by mode and file names, and drops
                // the entry when that window closes.
                Assert.Equal("Log: a.dat, b.dat, c.dat", lst.Items[0]);
                fm.Close();
                Assert.Empty(lst.Items);

                // Closing the main window closes the plot windows still open
                m_fmMain.Show();
                fmAnaPlt fmOpen = Open(emAnaPltMode.Log, files[0]);
                m_fmMain.Close();
                Assert.True(fmOpen.IsDisposed);
            }
        }

        [Fact]
        public void EachModeWindow_PlotsItsOwnAxes()
        {
            string file = TestData.WriteGuinier(m_sDir, "a.dat", 30);
            fmAnaPlt gui = Open(emAnaPltMode.Guinier, file);
            Assert.Equal("Q^2", Chart(gui).ChartAreas[0].AxisX.Title);
            Assert.Equal(0.002 * 0.002, Chart(gui).Series[0].Points[0].XValue, 12);

            fmAnaPlt kra = Open(emAnaPltMode.Kratky, file);
            Assert.Equal("I * Q^2", Chart(kra).ChartAreas[0].AxisY.Title);

            // N-Kratky: I/I0*(QRg)^2 against QRg, from the Autorg stand-in's Rg and I0
            fmAnaPlt nkr = Open(emAnaPltMode.N_Kratky, file);
            // The fit is read from the window's private result list; the data were made with Rg 30
            // and I0 1000, so the fit must land near those.
            clsAnaGuiResult res = Win.Get<List<clsAnaGuiResult>>(nkr, "m_arrAnaGuiResult")[0];
            Assert.InRange(res.Rg, 29.5, 30.5);
            Assert.InRange(res.I0, 990, 1010);
            DataPoint pt = Chart(nkr).Series[0].Points[10];
            // Point 10 is the eleventh, at Q = 0.002 × 11 = 0.022; with Rg 30 and I0 1000, I ≈
            // 864.8, X = Q·Rg ≈ 0.66 and Y ≈ 864.8 × 0.000484 × 900 / 1000 ≈ 0.377.
            double q = 0.022, i = 1000 * System.Math.Exp(-q * q * 900 / 3);
            Assert.Equal(q * res.Rg, pt.XValue, 9);
            Assert.Equal(i * q * q * res.Rg * res.Rg / res.I0, pt.YValues[0], 6);
            Assert.Equal("QRg", Chart(nkr).ChartAreas[0].AxisX.Title);
            Assert.Equal("I / I0 * (QRg)^2", Chart(nkr).ChartAreas[0].AxisY.Title);

            // A file whose analysis fails (3 points) draws nothing, shows "-" and keeps the X axis
            string bad = Path.Combine(m_sDir, "bad.dat");
            File.WriteAllText(bad, "0.01\t5\t1\n0.02\t4\t1\n0.03\t3\t1\n");
            using (var msg = new MsgCloser())
            {
                // Loaded under MsgCloser so the failure's message box cannot block the test.
                Win.Call(nkr, "LoadDatFiles", new object[] { new[] { bad } });
            }
            Axis x = Chart(nkr).ChartAreas[0].AxisX;
            // The axis still spans a.dat's QRg, up to 0.12 × 30 = 3.6, so the failed file leaves
            // the limits unchanged.
            Assert.InRange(x.Minimum, 0, 0.1);
            Assert.InRange(x.Maximum, 3.5, 4);
            Assert.NotEmpty(x.CustomLabels);
            Assert.Empty(Chart(nkr).Series[1].Points);
            // Single requires exactly one result row to mention bad.dat, and its text must contain
            // a spaced dash.
            string row = Win.Get<Panel>(nkr, "pnlGuiResult").Controls.Cast<Control>().Select(c => c.Text).Single(t => t.Contains("bad.dat"));
            Assert.Contains(" - ", row);
        }

        [Fact]
        public void Load_RefusesNonDatAndDataless_StopsAtMaxPlot_AndReplacesAReloadedFile()
        {
            string txt = Path.Combine(m_sDir, "x.txt");
            File.WriteAllText(txt, "0.1\t1\t1\n");
            // Twenty-one files, f00 to f20, of ten points each with Rg 20 to 40: one more than the
            // limit of 20 named in the message.
            var files = Enumerable.Range(0, 21).Select(k => TestData.WriteGuinier(m_sDir, "f" + k.ToString("00") + ".dat", 20 + k, n: 10)).ToArray();
            using (var msg = new MsgCloser())
            {
                fmAnaPlt fm = Open(emAnaPltMode.Log, txt);
                Assert.Contains("Not a dat file", msg.All);
                Assert.Empty(Chart(fm).Series);

                // A .dat file without data lines is named; a good file chosen with it still loads
                string empty = Path.Combine(m_sDir, "e.dat");
                File.WriteAllText(empty, "# header only\n");
                Win.Call(fm, "LoadDatFiles", new object[] { new[] { empty, files[0] } });
                Assert.Contains(" - No data.\r\n  [" + empty + "]", msg.All);
                Assert.Single(Chart(fm).Series);

                msg.Messages.Clear();
                Win.Call(fm, "LoadDatFiles", new object[] { files });
                Assert.Contains("exceeds the maximum value.(MAX: 20)", msg.All);
                Assert.Equal(20, Chart(fm).Series.Count);
            }

            // Loading a file again replaces it in place
            fmAnaPlt fm2 = Open(emAnaPltMode.Log, files[0], files[1]);
            // files[0] is rewritten with two points and loaded again; the counts 2 then 10 show it
            // kept the first slot rather than being appended.
            File.WriteAllText(files[0], "0.01\t5\t1\n0.02\t4\t1\n");
            Win.Call(fm2, "LoadDatFiles", new object[] { new[] { files[0] } });
            Assert.Equal(new[] { 2, 10 }, Chart(fm2).Series.Select(s => s.Points.Count));
        }

        [Fact]
        public void UntickingAFile_HidesItsCurve()
        {
            fmAnaPlt fm = Open(emAnaPltMode.Guinier, TestData.WriteGuinier(m_sDir, "a.dat", 20), TestData.WriteGuinier(m_sDir, "b.dat", 30));
            DataGridView dg = Win.Get<DataGridView>(fm, "dgPltFileList");
            // Unticking row 0 removes a.dat's series, named by its full path, from the chart and
            // clears that entry's bEnable flag.
            dg[0, 0].Value = false;
            Assert.Equal(new[] { Path.Combine(m_sDir, "b.dat") }, Chart(fm).Series.Select(s => s.Name));
            Assert.False(Win.Get<List<clsAnalysisInfo>>(fm, "m_arrAnalysisList")[0].bEnable);
        }
    }
}
