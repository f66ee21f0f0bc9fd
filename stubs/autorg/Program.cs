// Stand-in for the external Autorg programs (Autorg and Autorg_talvitec), which can't be had on
// this machine. It does a real Guinier fit of the .dat file it is given:
//   autorg.exe <file.dat>
// prints its name and version, then "Rg,RgError,I0,I0Error,First,Last,Quality,Aggregated"
// (First and Last 1-based), and exits 0; on failure the reason goes to standard error, exit 1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace AutorgStandIn
{
    /// <summary>
    /// Guinier analysis of a .dat file.
    /// </summary>
    public static class Program
    {
        /// <summary>Fewest points of a fitted range.</summary>
        private const int MIN_POINTS = 6;

        /// <summary>Largest Q * Rg at the end of the range.</summary>
        private const double QRG_LIMIT = 1.3;

        /// <summary>Name and version printed on the first line.</summary>
        private const string VERSION = "autorg stand-in 1.0";

        /// <summary>
        /// Entry point.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: autorg.exe <file.dat>");
                return 1;
            }

            List<double[]> arrPoint = new List<double[]>();
            try
            {
                foreach (string strLine in File.ReadAllLines(args[0]))
                {
                    if (strLine.TrimStart().StartsWith("#")) continue;
                    string[] arrPart = strLine.Split(new[] { '\t', ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    double[] arrVal = new double[3];
                    int iCnt = 0;
                    while (iCnt < 3 && iCnt < arrPart.Length
                        && double.TryParse(arrPart[iCnt], NumberStyles.Float, CultureInfo.InvariantCulture, out arrVal[iCnt]))
                    {
                        iCnt++;
                    }
                    if (iCnt == 3) arrPoint.Add(arrVal);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Cannot read the file: " + ex.Message);
                return 1;
            }

            string strResult = Fit(arrPoint);
            if (strResult == null)
            {
                Console.Error.WriteLine("No Guinier range was found (" + arrPoint.Count + " points).");
                return 1;
            }
            Console.WriteLine(VERSION);
            Console.WriteLine(strResult);
            return 0;
        }

        /// <summary>
        /// Weighted least squares of ln I against Q^2 over every run of consecutive points with
        /// I > 0; the valid run that starts at the lowest Q wins, and from that start the longest
        /// (ties: the smaller reduced chi-square).
        /// </summary>
        /// <returns>The result line, or null when no run is valid.</returns>
        private static string Fit(List<double[]> arrPoint)
        {
            int n = arrPoint.Count;
            // Prefix sums of w, wx, wy, wxx, wxy, wyy and of the points with I <= 0
            double[,] sum = new double[n + 1, 7];
            for (int i = 0; i < n; i++)
            {
                double q = arrPoint[i][0], val = arrPoint[i][1], sig = arrPoint[i][2];
                double x = q * q, y = Math.Log(val), w = (sig > 0) ? Math.Pow(val / sig, 2) : 1;
                double[] term = (val > 0) ? new[] { w, w * x, w * y, w * x * x, w * x * y, w * y * y, 0 } : new double[] { 0, 0, 0, 0, 0, 0, 1 };
                for (int k = 0; k < 7; k++) sum[i + 1, k] = sum[i, k] + term[k];
            }

            int iBestFirst = -1, iBestLast = -1;
            double dBestChi = double.MaxValue, dA = 0, dB = 0, dVarA = 0, dVarB = 0, dR2 = 0;
            for (int s = 0; s < n; s++)
            {
                for (int e = s + MIN_POINTS - 1; e < n; e++)
                {
                    double[] S = new double[7];
                    for (int k = 0; k < 7; k++) S[k] = sum[e + 1, k] - sum[s, k];
                    if (S[6] > 0) break;

                    double det = S[0] * S[3] - S[1] * S[1];
                    if (!(det > 0)) continue;
                    double b = (S[0] * S[4] - S[1] * S[2]) / det;
                    double a = (S[3] * S[2] - S[1] * S[4]) / det;
                    if (!(b < 0) || arrPoint[e][0] * Math.Sqrt(-3 * b) > QRG_LIMIT) continue;

                    double chi = S[5] - 2 * a * S[2] - 2 * b * S[4] + a * a * S[0] + 2 * a * b * S[1] + b * b * S[3];
                    double chiRed = Math.Max(chi, 0) / (e - s + 1 - 2);
                    int iLen = e - s, iBestLen = iBestLast - iBestFirst;
                    if (iBestFirst < 0 || iLen > iBestLen || (iLen == iBestLen && chiRed < dBestChi))
                    {
                        iBestFirst = s;
                        iBestLast = e;
                        dBestChi = chiRed;
                        dA = a;
                        dB = b;
                        dVarA = S[3] / det * chiRed;
                        dVarB = S[0] / det * chiRed;
                        double ssTot = S[5] - S[2] * S[2] / S[0];
                        dR2 = (ssTot > 0) ? Math.Max(0, Math.Min(1, 1 - chi / ssTot)) : 1;
                    }
                }
                if (iBestFirst >= 0) break;
            }
            if (iBestFirst < 0) return null;

            double rg = Math.Sqrt(-3 * dB);
            double i0 = Math.Exp(dA);

            // Aggregated: the points before the range lie on average more than 3 sigma above the line
            double dDev = 0;
            int iDevCnt = 0;
            for (int i = 0; i < iBestFirst; i++)
            {
                double q = arrPoint[i][0], val = arrPoint[i][1], sig = arrPoint[i][2];
                if (!(val > 0)) continue;
                dDev += (Math.Log(val) - (dA + dB * q * q)) / ((sig > 0) ? sig / val : 1);
                iDevCnt++;
            }
            int iAggregated = (iDevCnt > 0 && dDev / iDevCnt > 3) ? 1 : 0;

            return string.Format(CultureInfo.InvariantCulture, "{0:R},{1:R},{2:R},{3:R},{4},{5},{6:R},{7}",
                rg, 1.5 * Math.Sqrt(dVarB) / rg, i0, i0 * Math.Sqrt(dVarA), iBestFirst + 1, iBestLast + 1, dR2, iAggregated);
        }
    }
}
