using System;
using System.Globalization;
using System.IO;
using System.Text;
using SAngler;

namespace Program.Tests
{
    /// <summary>
    /// Writes .dat files for the tests and loads them through the program's loader.
    /// </summary>
    internal static class TestData
    {
        /// <summary>A new empty folder under the temp folder.</summary>
        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "prgtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Writes a Guinier curve I = I0 exp(-(Q Rg)^2 / 3) of n points, sigma 1% of I.</summary>
        public static string WriteGuinier(string dir, string name, double rg, double i0 = 1000, string sep = "\t", int n = 60)
        {
            var sb = new StringBuilder("# sample data\n");
            for (int i = 1; i <= n; i++)
            {
                double q = 0.002 * i;
                double val = i0 * Math.Exp(-q * q * rg * rg / 3);
                sb.AppendLine(string.Join(sep, new[] { q, val, val * 0.01 }.ToStrings()));
            }
            string file = Path.Combine(dir, name);
            File.WriteAllText(file, sb.ToString());
            return file;
        }

        private static string[] ToStrings(this double[] arr)
        {
            return Array.ConvertAll(arr, d => d.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>Loads a file with the program's loader, as the plot window does for a tab file.</summary>
        public static clsAnalysisInfo Load(string file, emAnaPltMode mode)
        {
            var info = new clsAnalysisInfo { bEnable = true, sFileName = file, emClass = mode };
            var res = new clsAnaGuiResult();
            string err = "";
            if (!clsDatUtil.LoadDatLnAnalysisToSAngler(file, "\t", mode, ref info, ref res, ref err))
                throw new InvalidOperationException(err);
            return info;
        }
    }
}
