/*
 * Parses a delimited text file of small-angle data into an analysis entry: lines starting with '#'
 * are skipped except the X axis output type header, and each line whose first three fields parse
 * as numbers becomes a Q, I, Sigma point. The points replace both the original and the displayed
 * data; a file with no points still returns true, with a note appended to the error text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SAngler
{
    /// <summary>
    /// datファイル関連のユーティリティ
    /// </summary>
    public static class clsDatUtil
    {
        /// <summary>
        /// 解析結果ファイルが書くX軸の出力種類ヘッダー
        /// </summary>
        private const string HEADER_OUTPUT_TYPE = "# X axis OutputType:";

        /// <summary>
        /// datファイルを読み込む
        ///   - '#'で始まる行はヘッダー
        ///   - 先頭が数値3つ（Q, I, Sigma）の行をデータとする
        /// </summary>
        /// <param name="sFile">ファイル名</param>
        /// <param name="sSeparator">区切り文字</param>
        /// <param name="emMode">プロットモード</param>
        /// <param name="retInfo">ファイル情報（読込データを置き換える）</param>
        /// <param name="retResult">ギニエ解析結果（そのまま）</param>
        /// <param name="retErr">エラー内容（データ0件の場合はその旨を追加する）</param>
        /// <returns>true:読込成功（データ0件を含む） false:読込失敗</returns>
        public static bool LoadDatLnAnalysisToSAngler(
            string sFile,
            string sSeparator,
            emAnaPltMode emMode,
            ref clsAnalysisInfo retInfo,
            ref clsAnaGuiResult retResult,
            ref string retErr)
        {
            string[] arrLine;
            try
            {
                arrLine = File.ReadAllLines(sFile);
            }
            catch (Exception ex)
            {
                // Messages are appended, so one error string can collect reports from many files.
                retErr += " - " + ex.Message + "\r\n";
                return false;
            }

            List<clsAnalysisPoint> arrData = new List<clsAnalysisPoint>();
            foreach (string strLine in arrLine)
            {
                // Leading spaces are ignored for the comment test, but the output type header is
                // recognized only at column zero.
                if (strLine.TrimStart().StartsWith("#"))
                {
                    if (strLine.StartsWith(HEADER_OUTPUT_TYPE))
                    {
                        retInfo.sOutputType = strLine.Substring(HEADER_OUTPUT_TYPE.Length).Trim();
                    }
                    continue;
                }

                // Empty fields are dropped, so runs of the separator count as one.
                string[] arrPart = strLine.Split(new string[] { sSeparator }, StringSplitOptions.RemoveEmptyEntries);
                double[] arrVal = new double[3];
                int iCnt = 0;
                for (; iCnt < 3 && iCnt < arrPart.Length; iCnt++)
                {
                    // Invariant culture always reads '.' as the decimal point; fields after the
                    // third are ignored, so "0.01 120 3 x" still yields a point.
                    if (!double.TryParse(arrPart[iCnt].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out arrVal[iCnt]))
                    {
                        break;
                    }
                }
                // iCnt reaches 3 only when all three fields parse; shorter or bad lines are
                // skipped.
                if (iCnt == 3)
                {
                    arrData.Add(new clsAnalysisPoint(arrVal[0], arrVal[1], arrVal[2]));
                }
            }

            if (arrData.Count == 0)
            {
                retErr += " - No data.\r\n";
                retErr += "  [" + sFile + "]\r\n";
            }

            // Original and shown data share one list object, so changing a point through either
            // changes both.
            retInfo.cOrgData.arrData = arrData;
            retInfo.cShowData.arrData = arrData;
            retInfo.cShowData.dFactor = retInfo.cOrgData.dFactor;
            retInfo.cShowData.dConc = retInfo.cOrgData.dConc;
            return true;
        }
    }
}
