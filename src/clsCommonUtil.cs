/*
 * Stateless helpers shared by the forms: date-time text, path and folder handling, ordinal sorting
 * of selected files, number formatting and rounding, axis interval estimation, message boxes and
 * color swatch bitmaps. Number formatting and interval estimation share one finite-number test;
 * the other methods stand alone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace clsImgAggrPrj
{
    /// <summary>
    /// 共通ユーティリティ
    /// </summary>
    public static class clsCommonUtil
    {
        #region 日付・パス

        /// <summary>
        /// 現在の日付と時刻の文字列を取得する
        /// </summary>
        /// <param name="sDateFormat">日付の書式</param>
        /// <param name="sTimeFormat">時刻の書式</param>
        /// <returns>"日付 時刻"</returns>
        public static string getDate(string sDateFormat, string sTimeFormat)
        {
            DateTime dtNow = DateTime.Now;
            // Both parts come from one DateTime.Now reading, so date and time cannot straddle
            // midnight.
            return dtNow.ToString(sDateFormat) + " " + dtNow.ToString(sTimeFormat);
        }

        /// <summary>
        /// パスの末尾に区切り文字を付ける
        /// </summary>
        /// <param name="sPath">パス</param>
        /// <returns>区切り文字で終わるパス</returns>
        public static string chkPathEnd(string sPath)
        {
            // Only the primary separator is checked, so a path ending in the alternate separator
            // gets one appended.
            if (!sPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                sPath += Path.DirectorySeparatorChar;
            }
            return sPath;
        }

        /// <summary>
        /// 拡張子なしのファイル名を取得する
        /// </summary>
        public static string getFileNameWithoutExtension(string sFile)
        {
            return Path.GetFileNameWithoutExtension(sFile);
        }

        /// <summary>
        /// 拡張子なしのファイルパス（フォルダ＋ファイル名）を取得する
        /// </summary>
        public static string getFilePathWithoutExtension(string sFile)
        {
            // e.g. "C:\d\x.dat" gives "C:\d\x"; a bare file name gives just the name without
            // extension.
            return Path.Combine(Path.GetDirectoryName(sFile), Path.GetFileNameWithoutExtension(sFile));
        }

        /// <summary>
        /// 拡張子（ドット付き、表記そのまま）を取得する
        /// </summary>
        public static string getFileExtension(string sFile)
        {
            return Path.GetExtension(sFile);
        }

        /// <summary>
        /// フォルダの存在確認
        /// </summary>
        public static bool chkDirExists(string sPath)
        {
            return Directory.Exists(sPath);
        }

        /// <summary>
        /// フォルダを作成する
        /// </summary>
        /// <param name="sPath">フォルダ</param>
        /// <param name="retErr">エラー内容</param>
        /// <returns>true:成功 false:失敗</returns>
        public static bool createDirectory(string sPath, ref string retErr)
        {
            try
            {
                // Also creates missing parent folders and succeeds if the folder already exists.
                Directory.CreateDirectory(sPath);
                return true;
            }
            catch (Exception ex)
            {
                // Failure is reported through retErr instead of thrown; retErr is untouched on
                // success.
                retErr = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// ファイル名の昇順に並べる
        /// </summary>
        /// <param name="arrFile">ファイル群</param>
        /// <param name="retSorted">並べ替えたファイル群</param>
        /// <param name="retErr">エラー内容</param>
        /// <returns>true:成功 false:ファイルなし</returns>
        public static bool sortList(string[] arrFile, ref List<string> retSorted, ref string retErr)
        {
            // retSorted is left unchanged when there is nothing to sort.
            if (arrFile == null || arrFile.Length == 0)
            {
                retErr = "No file is selected.";
                return false;
            }
            // Ordinal order compares character codes, so uppercase sorts before lowercase and
            // "file10" before "file2".
            retSorted = arrFile.OrderBy(s => s, StringComparer.Ordinal).ToList();
            return true;
        }

        #endregion 日付・パス

        #region 数値

        /// <summary>
        /// 数値文字列を指定の文字で左詰めする（"1","0",3 → "001"）
        /// </summary>
        public static string getDisitNumPadding(string sNum, string sPad, int iDigit)
        {
            // Only the first character of sPad is used, and a string already iDigit long or longer
            // comes back unchanged.
            return sNum.PadLeft(iDigit, sPad[0]);
        }

        /// <summary>
        /// 数値を文字列にする（NaN・無限大は指定の文字列）
        /// </summary>
        /// <param name="dVal">数値</param>
        /// <param name="sNotEnable">NaN・無限大のときの文字列</param>
        /// <param name="sFormat">書式（省略時は既定）</param>
        public static string getStrNumericDouble(double dVal, string sNotEnable, string sFormat = null)
        {
            if (!checkDoubleValueEnable(dVal))
            {
                return sNotEnable;
            }
            // Without a format, the current culture's default formatting applies.
            return (sFormat == null) ? dVal.ToString() : dVal.ToString(sFormat);
        }

        /// <summary>
        /// 小数桁数から書式文字列を作る（2 → "0.00"、0 → "0"）
        /// </summary>
        public static string getFormatToString(int iDigit)
        {
            return (iDigit > 0) ? "0." + new string('0', iDigit) : "0";
        }

        /// <summary>
        /// 有限の数値かどうか
        /// </summary>
        public static bool checkDoubleValueEnable(double dVal)
        {
            return !double.IsNaN(dVal) && !double.IsInfinity(dVal);
        }

        /// <summary>
        /// 指定の小数桁で丸める
        /// </summary>
        /// <param name="dVal">数値</param>
        /// <param name="iDigit">小数桁数</param>
        /// <param name="iMode">1:切り上げ 2:切り捨て 0:四捨五入</param>
        public static double getRoundNumeric(double dVal, int iDigit, int iMode)
        {
            // Ceiling and floor act on the scaled value; e.g. 1.231 with 2 digits gives 1.24 in
            // mode 1 and 1.23 in mode 2.
            double dScale = Math.Pow(10, iDigit);
            switch (iMode)
            {
                case 1:
                    return Math.Ceiling(dVal * dScale) / dScale;
                case 2:
                    return Math.Floor(dVal * dScale) / dScale;
                default:
                    // Any other mode rounds half away from zero, e.g. 2.5 with 0 digits gives 3
                    // and -2.5 gives -3; here iDigit must be 0 to 15.
                    return Math.Round(dVal, iDigit, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// 最大値と最小値の幅より2桁小さい10のべき乗（幅500 → 1）
        /// </summary>
        /// <returns>間隔（幅が正でないときはNaN）</returns>
        public static double getIntervalMaxMin(double dMax, double dMin)
        {
            double dSpan = dMax - dMin;
            // The negated comparison also rejects a NaN span, since NaN > 0 is false.
            if (!(dSpan > 0) || !checkDoubleValueEnable(dSpan))
            {
                return double.NaN;
            }
            // e.g. span 500: log10 about 2.7, floor 2, so 10^0 = 1; span 0.05: log10 about -1.3,
            // floor -2, so 10^-4.
            return Math.Pow(10, Math.Floor(Math.Log10(dSpan)) - 2);
        }

        /// <summary>
        /// 1未満の値の先頭桁の指数（0.01 → -2、1以上は0）
        /// </summary>
        public static int getDecimalPlaceToValue(double dVal)
        {
            double dAbs = Math.Abs(dVal);
            // Zero is excluded because its logarithm is negative infinity.
            if (dAbs >= 1 || dAbs == 0)
            {
                return 0;
            }
            // The 1e-9 nudge keeps an exact power of ten from dropping an exponent when its
            // logarithm lands just below the integer; e.g. 0.05 gives -1.3, floor -2.
            return (int)Math.Floor(Math.Log10(dAbs) + 1e-9);
        }

        #endregion 数値

        #region 画面

        /// <summary>
        /// メッセージを表示する
        /// </summary>
        public static void showMsg(string sMsg)
        {
            MessageBox.Show(sMsg, Application.ProductName);
        }

        /// <summary>
        /// 色見本の画像を作る
        /// </summary>
        /// <param name="colBack">背景色</param>
        /// <param name="colFore">見本の色</param>
        /// <param name="iWidth">幅</param>
        /// <param name="iHeight">高さ</param>
        public static Bitmap getSampleBitmap(Color colBack, Color colFore, int iWidth, int iHeight)
        {
            // The caller owns and must dispose the returned Bitmap; the graphics and brush are
            // disposed here.
            Bitmap bmp = new Bitmap(iWidth, iHeight);
            using (Graphics g = Graphics.FromImage(bmp))
            using (SolidBrush brFore = new SolidBrush(colFore))
            {
                g.Clear(colBack);
                // Leaves a one-pixel background border; e.g. 20×12 fills an 18×10 rectangle at
                // (1,1).
                g.FillRectangle(brFore, 1, 1, iWidth - 2, iHeight - 2);
            }
            return bmp;
        }

        #endregion 画面
    }
}
