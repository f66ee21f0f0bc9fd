/*
 * Builds a table of plot colors by rotating the hue of one base color in equal steps while keeping
 * its saturation, lightness and alpha, then hands colors out by index. createColorTable must run
 * before getColorInfo, since the table starts empty.
 */
using System;
using System.Drawing;

namespace clsImgAggrPrj
{
    /// <summary>
    /// 色情報（ARGB）
    /// </summary>
    public class clsColorInfo
    {
        /// <summary>透明度</summary>
        public int Alpha;

        /// <summary>赤</summary>
        public int R;

        /// <summary>緑</summary>
        public int G;

        /// <summary>青</summary>
        public int B;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public clsColorInfo(int iAlpha, int iR, int iG, int iB)
        {
            Alpha = iAlpha;
            R = iR;
            G = iG;
            B = iB;
        }
    }

    /// <summary>
    /// プロット色のテーブル
    /// </summary>
    public class clsColorTable
    {
        /// <summary>
        /// 色テーブル
        /// </summary>
        public clsColorInfo[] m_arrColorIndex = new clsColorInfo[0];

        /// <summary>
        /// 基準色から色相を均等にずらした色テーブルを作る
        /// </summary>
        /// <param name="iCount">色数</param>
        /// <param name="iStart">開始位置（色相のずらし数）</param>
        /// <param name="cBase">基準色</param>
        public void createColorTable(int iCount, int iStart, clsColorInfo cBase)
        {
            Color colBase = Color.FromArgb(cBase.Alpha, cBase.R, cBase.G, cBase.B);
            float fSat = colBase.GetSaturation();
            float fLight = colBase.GetBrightness();

            // At least one entry is made, so a count of zero or less gives a one-color table.
            m_arrColorIndex = new clsColorInfo[Math.Max(1, iCount)];
            for (int i = 0; i < m_arrColorIndex.Length; i++)
            {
                // Each step is 360/count degrees and iStart shifts the start; e.g. count 4, start
                // 1 and base hue 0 give hues 90, 180, 270, 0.
                double dHue = (colBase.GetHue() + 360.0 * (i + iStart) / m_arrColorIndex.Length) % 360.0;
                // HSL → RGB
                double dC = (1 - Math.Abs(2 * fLight - 1)) * fSat;
                double dX = dC * (1 - Math.Abs((dHue / 60.0) % 2 - 1));
                double dM = fLight - dC / 2;
                double[] arrRgb;
                // The integer part of hue/60 picks one of six 60-degree sectors; hue stays below
                // 360, so the default branch covers sector 5.
                switch ((int)(dHue / 60.0))
                {
                    case 0: arrRgb = new[] { dC, dX, 0 }; break;
                    case 1: arrRgb = new[] { dX, dC, 0 }; break;
                    case 2: arrRgb = new[] { 0, dC, dX }; break;
                    case 3: arrRgb = new[] { 0, dX, dC }; break;
                    case 4: arrRgb = new[] { dX, 0, dC }; break;
                    default: arrRgb = new[] { dC, 0, dX }; break;
                }
                // Each channel is offset by dM and scaled to 0–255 with rounding.
                m_arrColorIndex[i] = new clsColorInfo(cBase.Alpha,
                    (int)Math.Round((arrRgb[0] + dM) * 255), (int)Math.Round((arrRgb[1] + dM) * 255), (int)Math.Round((arrRgb[2] + dM) * 255));
            }
        }

        /// <summary>
        /// 色情報を取得する
        /// </summary>
        /// <param name="iIdx">テーブルの位置</param>
        public clsColorInfo getColorInfo(int iIdx)
        {
            // An index outside 0 to count-1 throws IndexOutOfRangeException.
            return m_arrColorIndex[iIdx];
        }
    }
}
