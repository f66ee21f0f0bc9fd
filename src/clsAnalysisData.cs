using System;
using System.Collections.Generic;
using System.Drawing;

namespace SAngler
{
    /// <summary>
    /// 解析データの1点（Q, I, Sigma）と各プロット用の値
    /// </summary>
    public class clsAnalysisPoint
    {
        /// <summary>
        /// X値（Q）
        /// </summary>
        public double dFirst;

        /// <summary>
        /// 散乱強度
        /// </summary>
        public double dI;

        /// <summary>
        /// 散乱強度の標準偏差
        /// </summary>
        public double dSigma;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dQ">X値</param>
        /// <param name="dInt">散乱強度</param>
        /// <param name="dSig">標準偏差</param>
        public clsAnalysisPoint(double dQ, double dInt, double dSig)
        {
            dFirst = dQ;
            dI = dInt;
            dSigma = dSig;
        }

        /// <summary>log10 Q</summary>
        public double dLogFirst { get { return Math.Log10(dFirst); } }

        /// <summary>log10 I</summary>
        public double dLogI { get { return Math.Log10(dI); } }

        /// <summary>log10 Iの標準偏差</summary>
        public double dLogSigma { get { return dSigma / (dI * Math.Log(10)); } }

        /// <summary>Q^2</summary>
        public double dFirstSq { get { return dFirst * dFirst; } }

        /// <summary>ln I</summary>
        public double dLnI { get { return Math.Log(dI); } }

        /// <summary>ln Iの標準偏差</summary>
        public double dLnSigma { get { return dSigma / dI; } }

        /// <summary>I * Q^2</summary>
        public double dIQ2 { get { return dI * dFirstSq; } }

        /// <summary>I * Q^2の標準偏差</summary>
        public double dIQ2Sigma { get { return dSigma * dFirstSq; } }
    }

    /// <summary>
    /// 1ファイル分の解析データ
    /// </summary>
    public class clsAnalysisData
    {
        /// <summary>
        /// 補正値
        /// </summary>
        public double dFactor = 1.0;

        /// <summary>
        /// 濃度
        /// </summary>
        public double dConc = 1.0;

        /// <summary>
        /// データ点群
        /// </summary>
        public List<clsAnalysisPoint> arrData = new List<clsAnalysisPoint>();
    }

    /// <summary>
    /// プロットするファイルの情報
    /// </summary>
    public class clsAnalysisInfo
    {
        /// <summary>表示フラグ</summary>
        public bool bEnable;

        /// <summary>ファイル名</summary>
        public string sFileName = "";

        /// <summary>プロットモード</summary>
        public emAnaPltMode emClass = emAnaPltMode.Free;

        /// <summary>X軸の出力種類</summary>
        public string sOutputType = "";

        /// <summary>読込データ</summary>
        public clsAnalysisData cOrgData = new clsAnalysisData();

        /// <summary>表示データ</summary>
        public clsAnalysisData cShowData = new clsAnalysisData();

        /// <summary>標準試料フラグ</summary>
        public bool bStd;

        /// <summary>ID</summary>
        public string sId = "";

        /// <summary>色テーブルの位置</summary>
        public int iColor = -1;
    }

    /// <summary>
    /// 範囲（未設定はNaN）
    /// </summary>
    public class clsRange
    {
        /// <summary>最小値</summary>
        public double Min = double.NaN;

        /// <summary>最大値</summary>
        public double Max = double.NaN;
    }

    /// <summary>
    /// ギニエ解析の残差1点
    /// </summary>
    public class clsResidualItem
    {
        /// <summary>Q^2</summary>
        public double Xsq;

        /// <summary>残差（ln I - 近似値）</summary>
        public double ResidualError;
    }

    /// <summary>
    /// ギニエ解析結果
    /// </summary>
    public class clsAnaGuiResult
    {
        /// <summary>ID</summary>
        public string Id = "";

        /// <summary>ファイル名</summary>
        public string FileName = "";

        /// <summary>解析アプリケーション</summary>
        public emAutorgAppIndex emAutorg = emAutorgAppIndex.Autorg;

        /// <summary>解析アプリケーションのバージョン</summary>
        public string AutorgVersion = "";

        /// <summary>解析範囲（Q）</summary>
        public clsRange cRangeX = new clsRange();

        /// <summary>解析範囲（Q^2）</summary>
        public clsRange cRangeXsq = new clsRange();

        /// <summary>QRgリミット</summary>
        public clsRange cSRgLimit = new clsRange();

        /// <summary>濃度</summary>
        public double Conc = double.NaN;

        /// <summary>Rg</summary>
        public double Rg = double.NaN;

        /// <summary>Rgの誤差</summary>
        public double DRg = double.NaN;

        /// <summary>I0</summary>
        public double I0 = double.NaN;

        /// <summary>I0の誤差</summary>
        public double DI0 = double.NaN;

        /// <summary>I0/濃度</summary>
        public double I0PerC = double.NaN;

        /// <summary>I0/濃度の誤差</summary>
        public double DI0PerC = double.NaN;

        /// <summary>解析品質</summary>
        public double Quality = double.NaN;

        /// <summary>凝集判定</summary>
        public double Aggregated = double.NaN;

        /// <summary>直線近似の有無</summary>
        public bool LineEnable;

        /// <summary>直線近似の始点（Q^2, ln I）</summary>
        public PointF LineFromPos;

        /// <summary>直線近似の終点（Q^2, ln I）</summary>
        public PointF LineToPos;

        /// <summary>残差</summary>
        public List<clsResidualItem> ResidualError = new List<clsResidualItem>();
    }

    /// <summary>
    /// 出力するデータ群
    /// </summary>
    public class clsAnaOutput
    {
        /// <summary>ファイル情報</summary>
        public List<clsAnalysisInfo> arrList = new List<clsAnalysisInfo>();

        /// <summary>ギニエ解析結果</summary>
        public List<clsAnaGuiResult> arrResult = new List<clsAnaGuiResult>();

        /// <summary>集約ファイル名</summary>
        public string sCollectFile = "";
    }
}
