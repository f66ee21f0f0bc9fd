/*
 * Drives a Log-mode plot window through its private handlers and checks how the chart follows the
 * scale boxes, the double-log and drawing options, the mouse read-out and the information panel.
 * xUnit builds a new instance for each test, so every test starts from its own window holding
 * a.dat (Rg 20) and b.dat (Rg 30), 60 points each over Q 0.002 to 0.12.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using SAngler;
using Xunit;

namespace Program.Tests
{
    public class PlotViewTests
    {
        private readonly string m_sDir = TestData.NewDir();
        private readonly fmAnaPlt m_fm = new fmMain().OpenAnaPlt(emAnaPltMode.Log);
        private Chart Cht { get { return Win.Get<Chart>(m_fm, "chtMain"); } }

        public PlotViewTests()
        {
            // The file array is wrapped in an object array so reflection passes it as the single
            // string[] argument; passed bare, the covariant string[] would be spread into two
            // separate arguments.
            Win.Call(m_fm, "LoadDatFiles", new object[] { new[] { TestData.WriteGuinier(m_sDir, "a.dat", 20), TestData.WriteGuinier(m_sDir, "b.dat", 30) } });
        }

        private void SetBoxes(params string[] values)
        {
            // Values go in this order, X min, X max, Y min, Y max, and at least four must be given
            // or the loop indexes past the array.
            string[] names = { "txtXMin", "txtXMax", "txtYMin", "txtYMax" };
            for (int i = 0; i < 4; i++) Win.Get<TextBox>(m_fm, names[i]).Text = values[i];
        }

        [Fact]
        public void ScaleArea_AppliesTheBoxes_KeepsThemAcrossRedraws_RefusesText_AndResets()
        {
            Axis x = Cht.ChartAreas[0].AxisX, y = Cht.ChartAreas[0].AxisY;
            double xMax = x.Maximum;
            SetBoxes("0.05", "0.1", "-1", "2");
            Win.Call(m_fm, "btnScaleApply_Click", null, EventArgs.Empty);
            // Unticking the first file forces a redraw down to one series; the asserts below check
            // that the applied limits survive it.
            Win.Get<DataGridView>(m_fm, "dgPltFileList")[0, 0].Value = false;
            // X limits are rounded to six places before comparing, while the whole-number Y limits
            // are compared exactly.
            Assert.Equal(new[] { 0.05, 0.1, -1, 2 }, new[] { Math.Round(x.Minimum, 6), Math.Round(x.Maximum, 6), y.Minimum, y.Maximum });
            Assert.Equal(1, Cht.Series.Count);

            // Text in X max raises a message box, which MsgCloser closes and records; the X
            // maximum must stay at the 0.1 applied before.
            using (var msg = new MsgCloser())
            {
                SetBoxes("0.05", "abc", "-1", "2");
                Win.Call(m_fm, "btnScaleApply_Click", null, EventArgs.Empty);
                Assert.Contains("Please enter numbers", msg.All);
                Assert.Equal(0.1, Math.Round(x.Maximum, 6));
            }

            Win.Call(m_fm, "btnScaleReset_Click", null, EventArgs.Empty);
            Assert.Equal(xMax, x.Maximum);
            Assert.Equal(((float)x.Maximum).ToString(), Win.Get<TextBox>(m_fm, "txtXMax").Text);
        }

        [Fact]
        public void DoubleLog_PutsLogQOnTheXAxis()
        {
            Win.Get<CheckBox>(m_fm, "chkDoubleLog").Checked = true;
            Assert.Equal("LogQ", Cht.ChartAreas[0].AxisX.Title);
            // The first point sits at Q 0.002, so in double-log mode its X becomes log10(0.002),
            // about -2.699; the axis minimum only matches to five places.
            Assert.Equal(Math.Log10(0.002), Cht.Series[0].Points[0].XValue, 9);
            Assert.Equal(Math.Log10(0.002), Cht.ChartAreas[0].AxisX.Minimum, 5);
        }

        [Fact]
        public void PointsAndMarkers_ChangeTheDrawing()
        {
            Win.Get<RadioButton>(m_fm, "rdoPoint").Checked = true;
            Win.Get<CheckBox>(m_fm, "chkMark").Checked = true;
            Assert.All(Cht.Series, s => Assert.Equal(SeriesChartType.Point, s.ChartType));
            Assert.All(Cht.Series, s => Assert.Equal(MarkerStyle.Circle, s.MarkerStyle));
        }

        [Fact]
        public void MouseOnAPoint_ShowsItsFileAndValues_AndOffItTheDefault()
        {
            Point? hit = null;
            // Scans every second pixel until a hit test lands on a data point; if none is found,
            // hit stays null and hit.Value below throws.
            for (int px = 0; px < Cht.Width && hit == null; px += 2)
                for (int py = 0; py < Cht.Height && hit == null; py += 2)
                    if (Cht.HitTest(px, py, true).ChartElementType == ChartElementType.DataPoint) hit = new Point(px, py);
            HitTestResult res = Cht.HitTest(hit.Value.X, hit.Value.Y, true);

            Win.Call(m_fm, "chtMain_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, hit.Value.X, hit.Value.Y, 0));
            Assert.Equal(res.Series.Name, Win.Get<Label>(m_fm, "lblPltFile").Text);
            Assert.Equal(res.Series.Points[res.PointIndex].XValue.ToString(), Win.Get<Label>(m_fm, "lblPltX").Text);

            Win.Call(m_fm, "chtMain_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, 1, 1, 0));
            Assert.Equal("-", Win.Get<Label>(m_fm, "lblPltFile").Text);
        }

        [Fact]
        public void InformationButton_HidesAndShowsThePanel_WithTheMatchingTooltip()
        {
            Button btn = Win.Get<Button>(m_fm, "btnShowRight");
            ToolTip ttp = Win.Get<ToolTip>(m_fm, "ttpMain");
            Panel pnl = Win.Get<Panel>(m_fm, "pnlRight");
            // The tooltip names what the next click does: hide while the panel shows, display once
            // it is hidden.
            Assert.Equal("Hide the information", ttp.GetToolTip(btn));
            Win.Call(m_fm, "btnShowRight_Click", null, EventArgs.Empty);
            Assert.False(pnl.Visible);
            Assert.Equal("Display the information", ttp.GetToolTip(btn));
            Win.Call(m_fm, "btnShowRight_Click", null, EventArgs.Empty);
            Assert.True(pnl.Visible);
        }
    }
}
