/*
 * Tests that `clsAnalysisOutput` writes individual, collect, Guinier-result and residual files
 * with the expected headers, columns and values. It also tests that it returns false with an error
 * message on a bad folder or an empty list. Each test instance works in its own new folder.
 * `Result` builds one fixed Guinier result whose numbers appear, formatted, in the asserted lines.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using clsImgAggrPrj;
using SAngler;
using Xunit;

namespace Program.Tests
{
    public class AnalysisOutputTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a folder of its own.
        /// </summary>
        private readonly string m_sDir = TestData.NewDir();
        private readonly clsAnalysisOutput m_cOutput = new clsAnalysisOutput(new clsConfigProcess(), "App", "1.2", new[] { ".dat", ".txt" });

        /// <summary>
        /// Rg 30 with error 0.1 is expected to print as "30.00 (1.00E-1)"; I0 1000 with error 2 as
        /// "1000.00000" and "2.00E+0".
        /// </summary>
        private static clsAnaGuiResult Result(string id)
        {
            var r = new clsAnaGuiResult { Id = id, Rg = 30, DRg = 0.1, I0 = 1000, DI0 = 2, Quality = 0.99, Aggregated = 0, LineEnable = true,
                LineFromPos = new PointF(4e-6f, 6.9f), LineToPos = new PointF(1e-3f, 6.8f), AutorgVersion = "v1" };
            // The Q² range matches the X ends of the fit line, 4e-6 to 1e-3.
            r.cRangeXsq.Min = 4e-6; r.cRangeXsq.Max = 1e-3;
            r.ResidualError.Add(new clsResidualItem { Xsq = 4e-6, ResidualError = 0.5 });
            return r;
        }

        [Fact]
        public void IndivGuinierOutput_WritesHeaderLabelsValuesAndLine_AndReloads()
        {
            string dat = TestData.WriteGuinier(m_sDir, "s1.dat", 30);
            // Adds a row with I = 0 and a row that is not numeric, to check how each is handled on
            // load and output.
            File.AppendAllText(dat, "0.5\t0\t1\nnot a number line\n");
            var info = TestData.Load(dat, emAnaPltMode.Guinier);
            // The count is 61: the 60 generated rows plus the I = 0 row, with the text row
            // dropped.
            Assert.Equal(61, info.cOrgData.arrData.Count);

            // This nested folder does not exist yet, so the output has to create it.
            string outDir = Path.Combine(m_sDir, "out", "sub");
            Assert.True(m_cOutput.OutputIndivAnalysisData(outDir, emStdState.None, info, Result("00")), m_cOutput.ErrMsg);

            // The individual file is named after the data file, with "_gui" added and ".txt" as
            // the extension.
            string[] lines = File.ReadAllLines(Path.Combine(outDir, "s1_gui.txt"));
            Assert.Contains("# Plot Type: Guinier", lines);
            Assert.Contains("# Guinier analysis: Autorg v1", lines);
            Assert.Contains("# Rg: 30.00 (1.00E-1)", lines);
            Assert.Contains("# Analysis status: None", lines);
            Assert.Contains("# X\tI\tSigI\tX_sqd\tLnI\tLnI_Sig\tLineX\tLineY", lines);
            string[] first = lines.First(l => !l.StartsWith("#")).Split('\t');
            Assert.Equal(8, first.Length);
            // X_sqd is X squared, so the first X of 0.002 gives 4e-6.
            Assert.Equal(4e-6, double.Parse(first[3]), 9);
            Assert.Equal(System.Math.Log(first.Select(double.Parse).ElementAt(1)), double.Parse(first[4]), 6);
            // LineY is written as the float 6.9 formats, not as the double.
            Assert.Equal(((float)6.9).ToString(), first[7]);
            // Only the first two rows carry the line's from and to points; later rows hold "0" in
            // both line columns.
            string[] third = lines.Where(l => !l.StartsWith("#")).ElementAt(2).Split('\t');
            Assert.Equal(new[] { "0", "0" }, third.Skip(6));
            // I = 0: the logarithms are written as "0"
            Assert.EndsWith("\t0\t0\t0\t0", lines.Last());

            // The written file is read back by the loader, with its output type
            var again = TestData.Load(Path.Combine(outDir, "s1_gui.txt"), emAnaPltMode.Guinier);
            // Reading the written file back gives the same 61 rows, including the I = 0 row.
            Assert.Equal(61, again.cOrgData.arrData.Count);
        }

        [Fact]
        public void CollectLogOutput_JoinsFilesWithNumberedLabels()
        {
            var a = TestData.Load(TestData.WriteGuinier(m_sDir, "a.dat", 20), emAnaPltMode.Log);
            var b = TestData.Load(TestData.WriteGuinier(m_sDir, "b.dat", 40), emAnaPltMode.Log);
            // Only the first file's output type is set, and the collect header at 664 shows that
            // value.
            a.sOutputType = "Q [1/A]";
            var data = new clsAnaOutput { sCollectFile = Path.Combine(m_sDir, "all.txt") };
            data.arrList.AddRange(new[] { a, b });

            Assert.True(m_cOutput.OutputCollectAnalysisData(m_sDir, emStdState.Scale, data), m_cOutput.ErrMsg);

            string[] lines = File.ReadAllLines(Path.Combine(m_sDir, "all.txt"));
            Assert.Contains("# X axis OutputType: Q [1/A]", lines);
            Assert.Contains("# Analysis status: Scale", lines);
            Assert.Contains("# 02\t" + b.sFileName + "\t1.0000000\t1.0000000", lines);
            Assert.Contains("# X_01\tI_01\tSigI_01\tX1_01\tLogI_01\tLogI_Sig_01\tX_02\tI_02\tSigI_02\tX1_02\tLogI_02\tLogI_Sig_02", lines);
            var rows = lines.Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
            // Each generated file has 60 points, so the collect file has one row per point index.
            Assert.Equal(60, rows.Length);
            string[] row = rows[0].Split('\t');
            // There are 12 columns, six for each of the two files: `row[4]` is LogI_01 and
            // `row[7]` is I_02.
            Assert.Equal(12, row.Length);
            Assert.Equal(a.cOrgData.arrData[0].dLogI, double.Parse(row[4]), 9);
            Assert.Equal(b.cOrgData.arrData[0].dI, double.Parse(row[7]), 9);
        }

        [Fact]
        public void GuinierResultAndResidualOutput_WriteOneRowPerFile()
        {
            var a = TestData.Load(TestData.WriteGuinier(m_sDir, "a.dat", 20), emAnaPltMode.Guinier);
            // A bare file name is joined to the output folder passed to each call.
            var data = new clsAnaOutput { sCollectFile = "gui.txt" };
            data.arrList.Add(a);
            data.arrResult.Add(Result("00"));

            // The collect analysis file of the same name is kept
            Assert.True(m_cOutput.OutputCollectAnalysisData(m_sDir, emStdState.None, data), m_cOutput.ErrMsg);
            // The Guinier result goes to "gui_gui.txt", so the analysis file "gui.txt" written
            // just before is left as it was, as 687 checks.
            Assert.True(m_cOutput.OutputCollectGuinierResult(m_sDir, data), m_cOutput.ErrMsg);
            Assert.Contains("# Type: Analysis Log", File.ReadAllLines(Path.Combine(m_sDir, "gui.txt")));
            string[] lines = File.ReadAllLines(Path.Combine(m_sDir, "gui_gui.txt"));
            Assert.Contains("# 001\t" + a.sFileName, lines);
            Assert.Contains("# Number of DATA: 1", lines);
            // Row "001" holds the range 0.00000400 to 0.00100000, Rg 30.00 (1.00E-1), I0
            // 1000.00000 (2.00E+0), quality 0.99 and aggregated 0, with the other columns left
            // empty.
            Assert.Equal("001\t0.00000400\t0.00100000\t\t\t\t\t\t30.00\t1.00E-1\t1000.00000\t2.00E+0\t\t\t0.99\t0", lines.Last());

            string res = Path.Combine(m_sDir, "a_res.txt");
            Assert.True(m_cOutput.OutputGuinierResidualError(res, data.arrResult[0], a.sFileName), m_cOutput.ErrMsg);
            string[] resLines = File.ReadAllLines(res);
            Assert.Contains("# Type: Guinier Residual Error", resLines);
            Assert.Contains("# Number of DATA: 1", resLines);
            // A residual row is Q² in its default format, a tab, then the residual error.
            Assert.Equal((4e-6).ToString() + "\t0.5", resLines.Last());
        }

        [Fact]
        public void Output_ReturnsFalseWithErrMsg_OnBadFolderOrEmptyList()
        {
            // A plain file named "file" sits where a folder would be needed, so "file/sub" cannot
            // be created.
            string blocker = Path.Combine(m_sDir, "file");
            File.WriteAllText(blocker, "x");
            var info = TestData.Load(TestData.WriteGuinier(m_sDir, "a.dat", 20), emAnaPltMode.Log);
            Assert.False(m_cOutput.OutputIndivAnalysisData(Path.Combine(blocker, "sub"), emStdState.None, info, null));
            Assert.NotEqual("", m_cOutput.ErrMsg);

            // An output with no files fails, for both the collect analysis and the Guinier result.
            Assert.False(m_cOutput.OutputCollectAnalysisData(m_sDir, emStdState.None, new clsAnaOutput()));
            Assert.NotEqual("", m_cOutput.ErrMsg);
            Assert.False(m_cOutput.OutputCollectGuinierResult(m_sDir, new clsAnaOutput()));
            Assert.NotEqual("", m_cOutput.ErrMsg);
        }
    }
}
