/*
 * Writes scattering analysis results (Log, Guinier, Kratky and N_Kratky plot data, Guinier fit
 * results and residuals) to Shift_JIS text files, and saves a snapshot of a control as an image
 * file. Each public writer clears ErrMsg and ErrTrace, then builds a path from the folder, a base
 * file name, an optional suffix from GetFileClass and the analysislog entry of
 * SAVE_FILE_EXTENSION. It creates the folder when it is missing and writes '#' header lines
 * followed by tab-separated rows. OutputCollectAnalysisData and OutputIndivAnalysisData build
 * their column legend and label line with GetOutputLabelDescription and GetOutputLabel. Their rows
 * come from GetOutputDataLineCollectFile or GetOutputDataLineOneFile, which must emit values in
 * the same column order as those labels. Every writer catches its exceptions and returns false,
 * leaving the message and stack trace in ErrMsg and ErrTrace until the next call clears them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using clsCommonUtil = clsImgAggrPrj.clsCommonUtil;
using clsConfigProcess = clsImgAggrPrj.clsConfigProcess;

namespace SAngler
{
    /// <summary>
    /// 出力関連のクラス
    /// </summary>
    public class clsAnalysisOutput
    {
        #region Const

        /// <summary>
        /// ログプロット用のゼロ化出力値
        /// </summary>
        private const string OUTPUT_LOGLN_NEGATIVE = "0";

        /// <summary>
        /// ギニエ近似非線形を示す文字列
        /// </summary>
        private const string OUTPUT_GUINIER_NOTLINE = "0";

        /// <summary>
        /// ギニエ解析していない場合の出力文字列
        /// </summary>
        private const string OUTPUT_GUINIER_RESULT_NON = "";

        /// <summary>
        /// フォームの横幅
        /// </summary>
        private const int FORM_WIDTH = 1280;

        /// <summary>
        /// フォームの高さ
        /// </summary>
        private const int FORM_HEIGHT = 720;

        /// <summary>
        /// レポートバーUpdate時間（ms）
        /// </summary>
        private const int TOTALMEMORY_UPDATE = 3000;

        #endregion Const

        #region パブリック変数

        /// <summary>
        /// 出力エラーの文字列
        /// </summary>
        public string ErrMsg { get; private set; } = "";

        /// <summary>
        /// 出力エラー時のスタックトレース
        /// </summary>
        public string ErrTrace { get; private set; } = "";

        /// <summary>
        /// ギニエ・クラトキープロットのファイル出力時の項目名文字列の取り出し
        /// </summary>
        private readonly string[] ARR_OUTPUT_FILE_CLASS = new string[]
        {
            "_log", "_gui", "_kra", "_nkra"
        };

        /// <summary>
        /// ギニエ・クラト・ガウスプロットのファイル出力時の項目名文字列の取り出し（個別ファイル出力）
        /// </summary>
        private readonly string[] OUTPUT_INDIV_LABEL = new string[]
        {
            "X, I, SigI, X1, LogI, LogI_Sig, X_nm, I_nm, SigI_nm, X1_nm, LogI_nm, LogI_Sig_nm", // Log
            "X, I, SigI, X_sqd, LnI, LnI_Sig, X_nm, I_nm, SigI_nm, X_sqd_nm, LnI_nm, LnI_Sig_nm", // Guinier
            "X, I, SigI, X1, I*Q2, I*Q^2_Sig, X_nm, I_nm, SigI_nm, X1_nm, I*Q^2_nm, I*Q^2_Sig_nm", // Kratky
            "X, I, SigI, QRg, I/I0*(QRg)^2, I/I0*(QRg)^2_Sig, X_nm, I_nm, SigI_nm, QRg_nm, I/I0*(QRg)^2_nm, I/I0*(QRg)^2_Sig_nm", // N-Kratky
        };

        /// <summary>
        /// 解析ファイル出力時に付与する拡張子
        /// </summary>
        public string[] SAVE_FILE_EXTENSION;

        /// <summary>
        /// 補正値の有効桁数
        /// </summary>
        public int DigitConcFactor { get { return DIGIT_CONC_FACTOR; } }

        /// <summary>
        /// Rg/I0の有効桁数
        /// </summary>
        public int DigitRange { get { return DIGIT_RANGE; } }

        /// <summary>
        /// リミットの有効桁数
        /// </summary>
        public int DigitSrgLimit { get { return DIGIT_SRGLIMIT; } }

        /// <summary>
        /// Rgの有効桁数
        /// </summary>
        public int DigitRg { get { return DIGIT_RG; } }

        /// <summary>
        /// I0の有効桁数
        /// </summary>
        public int DigitI0 { get { return DIGIT_I0; } }

        /// <summary>
        /// 補正値の有効桁数 （定数）
        /// </summary>
        private const int DIGIT_CONC_FACTOR = 7;

        /// <summary>
        /// Rg/I0の有効桁数 （定数）
        /// </summary>
        private const int DIGIT_RANGE = 8;

        /// <summary>
        /// リミットの有効桁数 （定数）
        /// </summary>
        private const int DIGIT_SRGLIMIT = 2;

        /// <summary>
        /// Rgの有効桁数 （定数）
        /// </summary>
        private const int DIGIT_RG = 2;

        /// <summary>
        /// I0の有効桁数 （定数）
        /// </summary>
        private const int DIGIT_I0 = 5;

        #endregion パブリック変数

        #region Privateメンバ

        /// <summary>
        /// 設定情報
        /// </summary>
        private clsConfigProcess _cConfPrc;

        /// <summary>
        /// アプリケーションパス
        /// </summary>
        private string m_sApplication = "";

        /// <summary>
        /// バージョン情報
        /// </summary>
        private string m_sVersion = "";

        /// <summary>
        /// デバッグ状態
        /// </summary>
        private bool m_bDebug;

        #endregion Privateメンバ

        //===========================================================
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cConf">設定情報</param>
        /// <param name="sAppName">アプリケーション名</param>
        /// <param name="sVersion">バージョン</param>
        /// <param name="arrSaveFileExtension">ファイル出力時の拡張子</param>
        /// <param name="bDebug">デバッグフラグ</param>
        public clsAnalysisOutput(clsConfigProcess cConf, string sAppName, string sVersion, string[] arrSaveFileExtension, bool bDebug = false)
        {
            // Stores the arguments for later calls. The extension array is assigned by reference,
            // not copied, and every writer indexes it with emSAnalysisFileOutputMode.analysislog,
            // so it must have at least that many entries.
            _cConfPrc = cConf;
            m_sApplication = sAppName;
            m_sVersion = sVersion;
            m_bDebug = bDebug;
            SAVE_FILE_EXTENSION = arrSaveFileExtension;
        }
        /// <summary>
        /// デストラクタ
        /// </summary>
        ~clsAnalysisOutput()
        {
            // Only drops the configuration reference. Every writer opens and closes its own
            // StreamWriter within the call, so no file stays open between calls.
            _cConfPrc = null;
        }

        #endregion コンストラクタ

        #region public 解析データ出力

        /// <summary>
        /// ギニエ解析の残差出力クラス
        ///   - 出力ファイルの作成
        ///   - 解析情報の出力
        /// </summary>
        /// <param name="sOutputFile">残差出力ファイル名</param>
        /// <param name="cData">各解析クラス</param>
        /// <param name="sFile">ファイル名</param>
        /// <returns>true:正常 false:異常 ※エラー詳細はErrMSg取得から</returns>
        public bool OutputGuinierResidualError(
            string sOutputFile,
            clsAnaGuiResult cData,
            string sFile
            )
        {
            // Stays false unless the last line was written, so any exception, or a failed folder
            // creation in the other writers, ends in a false return.
            bool bRtn = false;

            // Both error fields are cleared on entry, so after a call they describe only that
            // call's failure and are empty on success.
            ErrMsg = "";
            ErrTrace = "";

            // Declared outside the try so the finally block can close it. If the constructor
            // throws, for example on an invalid path, it stays null and the finally block skips
            // closing.
            System.IO.StreamWriter m_File = null;

            try
            {
                string strLine = "";

                // 出力ファイルオープン
                m_File = new System.IO.StreamWriter(sOutputFile, false, System.Text.Encoding.GetEncoding("shift_jis")); ;

                // ヘッダーの作成
                //   -- 日付とアプリ名とバージョン
                m_File.WriteLine("# Date: {0}",
                                clsCommonUtil.getDate("yyyy/MM/dd", "HH:mm:ss"));
                m_File.WriteLine("# {0} Version: {1}",
                                m_sApplication, m_sVersion);
                m_File.WriteLine("# Type: Guinier Residual Error");
                // emAutorg is formatted through {0}, so the enum's member name is written,
                // followed by the analysis version string.
                m_File.WriteLine("# Guinier analysis: {0} {1}",
                                cData.emAutorg, cData.AutorgVersion);
                m_File.WriteLine("# File: {0}",
                                sFile);

                //   -- Guinier解析情報
                m_File.WriteLine("# Q^2Start: {0:0.00000000}",
                                cData.cRangeXsq.Min);
                // Unlike the checks in OutputIndivAnalysisData, none of these header values is
                // tested for NaN here, so an unset range or result is written as the current
                // culture's NaN symbol.
                m_File.WriteLine("# Q^2Last: {0:0.000000000}",
                                cData.cRangeXsq.Max);
                m_File.WriteLine("# QStart: {0:0.000000000}",
                                cData.cRangeX.Min);
                m_File.WriteLine("# QLast: {0:0.000000000}",
                                cData.cRangeX.Max);
                m_File.WriteLine("# QRgLimitMin: {0:0.00}",
                                cData.cSRgLimit.Min);
                m_File.WriteLine("# QRgLimitMax: {0:0.00}",
                                cData.cSRgLimit.Max);
                m_File.WriteLine("# Conc: {0:0.0000000}",
                                cData.Conc);
                // Rg gets two decimals and its error a two-decimal mantissa in scientific form.
                // For example, Rg 23.456 with DRg 0.01234 gives '# Rg: 23.46 (1.23E-2)'.
                m_File.WriteLine("# Rg: {0:0.00} ({1:0.00E+0})",
                                cData.Rg,
                                cData.DRg);
                m_File.WriteLine("# I0: {0:0.00000} ({1:0.00E+0})",
                                cData.I0,
                                cData.DI0);
                m_File.WriteLine("# I0/Conc: {0:0.00000} ({1:0.00E+0})",
                                cData.I0PerC,
                                cData.DI0PerC);
                m_File.WriteLine("# Quality: {0:0.00}",
                                cData.Quality);
                m_File.WriteLine("# Aggregated: {0}",
                                cData.Aggregated);

                // The '##' lines separate the run information from the column legend and the data
                // block that follows.
                m_File.WriteLine("##");
                m_File.WriteLine("# 1st. Column: Q^2");
                m_File.WriteLine("# 2nd. Column: Residual error");
                m_File.WriteLine("##");

                // データ内容数
                strLine = string.Format("# Number of DATA: {0}",
                                cData.ResidualError.Count);
                // The count line tells a reader how many rows follow. It uses the same
                // ResidualError count that bounds the loop below, so the two always agree.
                m_File.WriteLine(strLine);

                // データ内容
                for (int iCnt = 0; iCnt < cData.ResidualError.Count; iCnt++)
                {
                    // Each row is the squared X value and its residual, joined by a tab. Both use
                    // default formatting in the current culture rather than the fixed decimals
                    // used in the header.
                    strLine = string.Format("{0}\t{1}",
                                cData.ResidualError[iCnt].Xsq,
                                cData.ResidualError[iCnt].ResidualError);

                    m_File.WriteLine(strLine);
                }

                // Set only after the final row. If an exception occurs partway, the file still
                // holds the lines written so far, because Close in finally flushes them, and the
                // method returns false.
                bRtn = true;
            }
            catch (Exception ex)
            {
                // Only the message and stack trace are kept; the exception is not rethrown, so
                // callers must check the return value.
                ErrMsg = ex.Message;
                ErrTrace = ex.StackTrace;
            }
            finally
            {
                // ファイルクローズ
                if (m_File != null)
                {
                    // Close flushes the buffered lines to disk; nulling the local variable has no
                    // effect outside this method.
                    m_File.Close();
                    m_File.Dispose();
                    m_File = null;
                }
            }

            return bRtn;
        }

        /// <summary>
        /// ギニエ解析のガイニエ出力クラス
        ///   - 出力ファイルの作成
        ///   - 出力フォルダの作成
        /// </summary>
        /// <param name="sPath">出力フォルダ名</param>
        /// <param name="cData">各解析クラス</param>
        /// <returns>true:正常 false:異常 ※エラー詳細はErrMSg取得から</returns>
        public bool OutputCollectGuinierResult(
            string sPath,
            clsAnaOutput cData
            )
        {
            bool bRtn = false;

            ErrMsg = "";
            ErrTrace = "";

            // Receives the reason from createDirectory when the output folder cannot be made.
            string strErrMsg = "";
            string strFile = "";

            System.IO.StreamWriter m_File = null;

            try
            {
                string strLine = "";
                emAnaPltMode emOutMode;

                // Reading arrList[0] needs at least one entry. An empty list throws here, before
                // any file is opened, and the method returns false.
                emOutMode = cData.arrList[0].emClass;

                // 出力フォルダのチェック
                strFile = clsCommonUtil.chkPathEnd(sPath);

                // The output path is the checked folder string, then the collect file's name
                // without extension, then the Guinier suffix and the analysislog extension.
                strFile += clsCommonUtil.getFileNameWithoutExtension(cData.sCollectFile);
                // The Guinier suffix keeps this file apart from the collect analysis file, which
                // takes the collect name with no suffix.
                strFile += GetFileClass(emAnaPltMode.Guinier) + SAVE_FILE_EXTENSION[(int)emSAnalysisFileOutputMode.analysislog];

                // 出力フォルダが存在ない場合は新規作成
                if (!clsCommonUtil.chkDirExists(sPath))
                {
                    // The folder is created only when it is missing. If creation fails, the method
                    // returns false with the helper's message and an empty ErrTrace, and no file
                    // is created.
                    if (!clsCommonUtil.createDirectory(sPath, ref strErrMsg))
                    {
                        ErrMsg = strErrMsg;
                        return bRtn;
                    }
                }

                // 出力ファイルオープン
                m_File = new System.IO.StreamWriter(strFile, false, System.Text.Encoding.GetEncoding("shift_jis")); ;

                // ヘッダーの作成
                //   -- 日付とアプリ名とバージョン
                m_File.WriteLine("# Date: {0}",
                                clsCommonUtil.getDate("yyyy/MM/dd", "HH:mm:ss"));
                m_File.WriteLine("# " + m_sApplication + " Version: " + m_sVersion);
                m_File.WriteLine("# Type: Guinier Result");
                //   -- Guinier解析情報
                m_File.WriteLine("# Guinier analysis: " + cData.arrResult[0].emAutorg + " " + cData.arrResult[0].AutorgVersion);

                // ファイル群の取得
                m_File.WriteLine("# No.\tFile");
                // Writes one header line per result, numbered from 1 through getDisitNumPadding
                // with '0' and width 3. File names come from arrList at the same index, so arrList
                // needs at least as many entries as arrResult.
                for (int iCnt = 0; iCnt < cData.arrResult.Count; iCnt++)
                {
                    strLine = "# " + clsCommonUtil.getDisitNumPadding((iCnt + 1).ToString(), "0", 3);
                    strLine += "\t" + cData.arrList[iCnt].sFileName;
                    m_File.WriteLine(strLine);
                }

                m_File.WriteLine("##");
                // The row count is taken from arrResult, the same list the data loop below walks.
                strLine = "# Number of DATA: " + cData.arrResult.Count.ToString();
                m_File.WriteLine(strLine);
                // These sixteen tab-separated names must stay in the same order as the sixteen
                // format arguments of each row below; adding a column means changing both.
                strLine = "# No.\tQ^2Start\tQ^2Last\tQStart\tQLast\tQRgLimitMin\tQRgLimitMax\tConc\tRg\tdRg\tI0\tdI0\tI0/Conc\tdI0/Conc\tQuality\tAggregated";
                m_File.WriteLine(strLine);

                // データ内容
                for (int iCnt = 0; iCnt < cData.arrResult.Count; iCnt++)
                {
                    // データ群の取得
                    strLine = string.Format("{0:000}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}",
                        iCnt + 1,
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].cRangeXsq.Min, "", clsCommonUtil.getFormatToString(this.DigitRange)),
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].cRangeXsq.Max, "", clsCommonUtil.getFormatToString(this.DigitRange)),
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].cRangeX.Min, "", clsCommonUtil.getFormatToString(this.DigitRange)),
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].cRangeX.Max, "", clsCommonUtil.getFormatToString(this.DigitRange)),
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].cSRgLimit.Min, "", clsCommonUtil.getFormatToString(this.DigitSrgLimit)),
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].cSRgLimit.Max, "", clsCommonUtil.getFormatToString(this.DigitSrgLimit)),
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].Conc, "", clsCommonUtil.getFormatToString(this.DigitConcFactor)),
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].Rg, "", clsCommonUtil.getFormatToString(this.DigitRg)),
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].DRg, "", "0.00E+0"),
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].I0, "", clsCommonUtil.getFormatToString(this.DigitI0)),
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].DI0, "", "0.00E+0"),
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].I0PerC, "", clsCommonUtil.getFormatToString(this.DigitI0)),
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].DI0PerC, "", "0.00E+0"),
                        clsCommonUtil.getStrNumericDouble(cData.arrResult[iCnt].Quality, "", "0.00"),
                        cData.arrResult[iCnt].Aggregated);

                    // Each row holds the 1-based number padded to three digits. Ranges, limits,
                    // Conc, Rg, I0 and I0/Conc go through getStrNumericDouble with the format
                    // getFormatToString builds from the matching digit count: 8 for ranges, 2 for
                    // the QRg limits and Rg, 7 for Conc, 5 for I0 values. Errors use '0.00E+0' and
                    // Aggregated uses default formatting.
                    m_File.WriteLine(strLine);
                }

                // Reached only after every result row is written, so a throw from an index or
                // format call above leaves a partial file and a false return.
                bRtn = true;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                ErrTrace = ex.StackTrace;
            }
            finally
            {
                // ファイルクローズ
                if (m_File != null)
                {
                    m_File.Close();
                    m_File.Dispose();
                    m_File = null;
                }
            }

            return bRtn;
        }

        /// <summary>
        /// XYプロット、ログプロット、クラトキープロット、ギニエプロット、N-Kratkyプロットにおいて、出力データ生成後にスレッドで動作する処理。集約ファイルの出力。
        ///   - 集約ファイルにデータを出力する
        ///   - 出力時点での解析状態に応じたヘッダーを出力内容に追加する
        /// </summary>
        /// <param name="sPath">出力先のファイルの格納先パス</param>
        /// <param name="emState">データの解析状態</param>
        /// <param name="cData">出力するデータの格納クラス</param>
        /// <returns>true:出力成功 false:出力失敗 ※エラー詳細はErrMSgで取得可能</returns>
        public bool OutputCollectAnalysisData(
            string sPath,
            emStdState emState,
            clsAnaOutput cData
            )
        {
            // Stays false until every data row is written; the folder-creation path returns it
            // directly.
            bool bRtn = false;

            ErrMsg = "";
            ErrTrace = "";

            string strErrMsg = "";
            string strFile = "";

            System.IO.StreamWriter m_File = null;

            try
            {
                string strLine = "";
                string strHeader = "";
                emAnaPltMode emOutMode;

                // The first entry's emClass decides the header, the label layout and the row
                // layout for every file. The other entries' emClass values matter only when
                // choosing their LineEnable flag below.
                emOutMode = cData.arrList[0].emClass;

                // 出力フォルダのチェック
                strFile = clsCommonUtil.chkPathEnd(sPath);

                // No plot suffix is added here, so this file takes the collect file's base name
                // plus the analysislog extension, while the Guinier result file adds the Guinier
                // suffix.
                strFile += clsCommonUtil.getFileNameWithoutExtension(cData.sCollectFile);
                strFile += SAVE_FILE_EXTENSION[(int)emSAnalysisFileOutputMode.analysislog];

                // 出力フォルダが存在ない場合は新規作成
                if (!clsCommonUtil.chkDirExists(sPath))
                {
                    // As in the other writers, an existing folder is used as is. A creation
                    // failure returns false with the helper's message, before the file is touched.
                    if (!clsCommonUtil.createDirectory(sPath, ref strErrMsg))
                    {
                        ErrMsg = strErrMsg;
                        return bRtn;
                    }
                }

                // 出力ファイルオープン
                m_File = new System.IO.StreamWriter(strFile, false, System.Text.Encoding.GetEncoding("shift_jis")); ;

                // ヘッダーの作成
                //   -- 日付とアプリ名とバージョン
                m_File.WriteLine("# Date: {0}",
                                clsCommonUtil.getDate("yyyy/MM/dd", "HH:mm:ss"));
                m_File.WriteLine("# {0} Version: {1}",
                                m_sApplication, m_sVersion);
                m_File.WriteLine("# Type: Analysis Log");

                //   -- プロット情報
                m_File.WriteLine("# Plot Type: {0}",
                                cData.arrList[0].emClass);
                m_File.WriteLine("# X axis OutputType: {0}",
                                cData.arrList[0].sOutputType);

                //   -- 標準試料による解析状況
                strLine = GetStateNameStandard(emState);
                // GetStateNameStandard turns the standard-sample state into text; states it does
                // not map are written as 'None'.
                m_File.WriteLine("# Analysis status: {0}",
                                strLine);

                m_File.WriteLine("##");

                //   -- Guinier解析時のみ有効
                if (cData.arrList[0].emClass.Equals(emAnaPltMode.Guinier))
                {
                    //   -- Guinier解析情報
                    m_File.WriteLine("# Guinier analysis: {0} {1}", cData.arrResult[0].emAutorg, cData.arrResult[0].AutorgVersion);                    
                }

                // ファイル名の取得
                m_File.WriteLine("# No.\tFile\tFactor\tConc");
                // Lists each file with a two-digit number, its name, and its factor and
                // concentration, both formatted with the pattern built from DigitConcFactor (7).
                for (int jj = 0; jj < cData.arrList.Count; jj++)
                {
                    strHeader = string.Format("# {0:00}\t{1}\t{2}\t{3}",
                        jj + 1,
                        cData.arrList[jj].sFileName,
                        cData.arrList[jj].cShowData.dFactor.ToString(clsCommonUtil.getFormatToString(this.DigitConcFactor)),
                        cData.arrList[jj].cShowData.dConc.ToString(clsCommonUtil.getFormatToString(this.DigitConcFactor)));
                    m_File.WriteLine(strHeader);
                }

                // The description below is given NaN as the factor. Because NaN == 1 is false, the
                // '_nm' note is always kept in the collect file, where some files may be
                // normalized and others not.
                m_File.WriteLine("##");

                // 出力するX軸、Y軸の意味の取得
                strHeader = GetOutputLabelDescription(cData.arrList[0].emClass, double.NaN);

                // X軸、Y軸の意味書き込み
                m_File.WriteLine(strHeader);

                m_File.WriteLine("##");

                // 出力データ項目ラベルの取得

                // フラグ情報の作成
                double[] dFactor = new double[cData.arrList.Count];
                // One slot per file carries that file's factor and line flag to GetOutputLabel.
                // The factor lets it drop the '_nm' columns of files whose factor is exactly 1;
                // the flag lets it add LineX/LineY for Guinier files with a fitted line.
                bool[] bLine = new bool[cData.arrList.Count];
                for (int jj = 0; jj < cData.arrList.Count; jj++)
                {
                    bool bTemp = false;
                    if (cData.arrList[jj].emClass.Equals(emAnaPltMode.Guinier)
                        || cData.arrList[jj].emClass.Equals(emAnaPltMode.N_Kratky))
                    {
                        // Only Guinier and N_Kratky entries read LineEnable from arrResult at the
                        // same index, so arrResult needs an entry for each such file; other modes
                        // keep false.
                        bTemp = cData.arrResult[jj].LineEnable;
                    }
                    bLine[jj] = bTemp;
                    // The factor comes from cShowData, the same field the row builder tests, so
                    // each file's label block and value block agree on whether normalized columns
                    // appear.
                    dFactor[jj] = cData.arrList[jj].cShowData.dFactor;
                }

                // With more than one entry, each label gets the file number as a suffix, so
                // columns from different files can be told apart in one line.
                strHeader = GetOutputLabel(cData.arrList[0].emClass, dFactor, bLine, cData.arrList.Count);
                // 出力データ項目ラベル（データ番号後置加算式）
                m_File.WriteLine(strHeader);

                // 出力データ内容
                for (int jj = 0; jj < cData.arrList[0].cShowData.arrData.Count; jj++)
                {
                    // データ群の取得
                    strLine = GetOutputDataLineCollectFile(jj, cData.arrList[0].emClass, cData.arrList.ToArray(), cData.arrResult.ToArray());
                    // The row count comes from the first file's cShowData. Every other file is
                    // read at the same index in cOrgData, and in cShowData when its normalized
                    // columns are written, so all files need at least as many points. Otherwise
                    // the row build throws and the method returns false with a partial file.
                    m_File.WriteLine(strLine);
                }

                // 正常終了
                bRtn = true;
            }
            catch (Exception ex)
            {
                // The exception is absorbed; the caller learns of it only through the false return
                // and the two error properties.
                ErrMsg = ex.Message;
                ErrTrace = ex.StackTrace;
            }
            finally
            {
                // ファイルクローズ
                if (m_File != null)
                {
                    m_File.Close();
                    m_File.Dispose();
                    m_File = null;                    
                }
            }
            return bRtn;
        }

        /// <summary>
        /// XYプロット、ログプロット、クラトキープロット、ギニエプロット、N-Kratkyプロットにおいて、出力データ生成後にスレッドで動作する処理。ファイル個別出力の出力。
        ///   - 出力するファイルの種類はLog,Guinier,Kratky,N-Kratkyの場合、ログ解析の情報もあわせて出力に記入する。
        /// </summary>
        /// <param name="sPath">出力先のファイルの格納先パス</param>
        /// <param name="emState">データの解析状態</param>
        /// <param name="cData">出力するデータの格納クラス（Log,Guinier,Kratky,N-Kratky）</param>
        /// <returns>true:出力成功 false:出力失敗 ※エラー詳細はErrMSgで取得可能</returns>
        public bool OutputIndivAnalysisData(
            string sPath,
            emStdState emState,
            clsAnalysisInfo cData,
            clsAnaGuiResult cResult
            )
        {
            bool bRtn = false;

            ErrMsg = "";
            ErrTrace = "";

            string strErrMsg = "";
            string strFile = "";

            System.IO.StreamWriter m_File = null;

            try
            {
                string strLine = "";
                string strHeader = "";
                string strPostFile = "";

                // One-element arrays let the single file use the same GetOutputLabel signature as
                // the collect writer. A file count of 1 means no '_01' style suffix is added.
                double[] dFactor = new double[1] { 0 };
                bool[] bLine = new bool[1] { false };

                // 出力フォルダのチェック
                strFile = clsCommonUtil.chkPathEnd(sPath);

                // ファイルクラスごとの後置文字列を取得する
                if ((int)cData.emClass >= 0)
                {
                    // The suffix is skipped for a negative plot mode, as in GetFileClass.
                    // Otherwise the file's base name gets the ARR_OUTPUT_FILE_CLASS entry for its
                    // mode before the extension, so the outputs of different plot modes from one
                    // source file do not overwrite each other.
                    strPostFile = GetFileClass(cData.emClass);
                }

                strFile += clsCommonUtil.getFileNameWithoutExtension(cData.sFileName);
                strFile += strPostFile + SAVE_FILE_EXTENSION[(int)emSAnalysisFileOutputMode.analysislog];

                // 出力フォルダが存在ない場合は新規作成
                if (!clsCommonUtil.chkDirExists(sPath))
                {
                    // Reset right before the helper call so any message it returns belongs to this
                    // attempt only.
                    strErrMsg = "";
                    if (!clsCommonUtil.createDirectory(sPath, ref strErrMsg))
                    {
                        ErrMsg = strErrMsg;
                        return bRtn;
                    }
                }

                // 出力ファイルオープン
                m_File = new System.IO.StreamWriter(strFile, false, System.Text.Encoding.GetEncoding("shift_jis")); ;

                // ヘッダーの作成
                //   -- 日付とアプリ名とバージョン
                m_File.WriteLine("# Date: {0}",
                                clsCommonUtil.getDate("yyyy/MM/dd", "HH:mm:ss"));
                m_File.WriteLine("# {0} Version: {1}",
                                m_sApplication, m_sVersion);
                m_File.WriteLine("# Type: Analysis Log");
                //   -- プロット情報
                m_File.WriteLine("# Plot Type: {0}",
                                cData.emClass);
                m_File.WriteLine("# X axis OutputType: {0}",
                                cData.sOutputType);
                //   -- 標準試料による解析状況
                strLine = GetStateNameStandard(emState);
                m_File.WriteLine("# Analysis status: {0}",
                                strLine);

                //   -- Guinier解析時のみ有効
                if (cData.emClass.Equals(emAnaPltMode.Guinier) || cData.emClass.Equals(emAnaPltMode.N_Kratky))
                {
                    //   -- Guinier解析情報
                    m_File.WriteLine("# Guinier analysis: {0} {1}", cResult.emAutorg, cResult.AutorgVersion);
                }

                // ファイル名の取得
                m_File.WriteLine("# File: {0}", cData.sFileName);
                // The factor is kept because the description, the labels and every data row
                // compare it with exactly 1 to decide whether the normalized '_nm' columns appear.
                dFactor[0] = cData.cShowData.dFactor;
                // 補正値
                m_File.WriteLine("# Factor: {0}", cData.cShowData.dFactor.ToString(clsCommonUtil.getFormatToString(this.DigitConcFactor)));
                // 濃度
                m_File.WriteLine("# Conc: {0}", cData.cShowData.dConc.ToString(clsCommonUtil.getFormatToString(this.DigitConcFactor)));

                m_File.WriteLine("##");

                // 各解析情報を出力
                if (cData.emClass.Equals(emAnaPltMode.Guinier) || cData.emClass.Equals(emAnaPltMode.N_Kratky))
                {
                    // For Guinier and N_Kratky, cResult is read without a null check, so those
                    // modes need a result object. Each value or pair below is written only when
                    // none of its members is NaN, so a partly analysed result prints just the
                    // known lines.
                    bool bNeed = false;
                    // Guinier解析情報
                    if (!double.IsNaN(cResult.cRangeXsq.Min)
                        && !double.IsNaN(cResult.cRangeXsq.Max))
                    {
                        // The Q² start uses eight decimals and the Q² end nine, as in the residual
                        // file header.
                        m_File.WriteLine("# Q^2Start: {0:0.00000000}",
                                        cResult.cRangeXsq.Min);
                        m_File.WriteLine("# Q^2Last: {0:0.000000000}",
                                        cResult.cRangeXsq.Max);

                        bNeed = true;
                    }

                    if (!double.IsNaN(cResult.cRangeX.Min)
                        && !double.IsNaN(cResult.cRangeX.Max))
                    {
                        m_File.WriteLine("# QStart: {0:0.000000000}",
                                        cResult.cRangeX.Min);
                        m_File.WriteLine("# QLast: {0:0.000000000}",
                                        cResult.cRangeX.Max);
                        bNeed = true;
                    }

                    if (!double.IsNaN(cResult.cSRgLimit.Min)
                        && !double.IsNaN(cResult.cSRgLimit.Max))
                    {
                        m_File.WriteLine("# QRgLimitMin: {0:0.00}",
                                        cResult.cSRgLimit.Min);
                        m_File.WriteLine("# QRgLimitMax: {0:0.00}",
                                        cResult.cSRgLimit.Max);

                        bNeed = true;
                    }

                    // Rg and its error are written together only when both are known; a known Rg
                    // with an unknown DRg prints nothing.
                    if (!double.IsNaN(cResult.Rg)
                        && !double.IsNaN(cResult.DRg))
                    {
                        m_File.WriteLine("# Rg: {0:0.00} ({1:0.00E+0})",
                                        cResult.Rg,
                                        cResult.DRg);

                        bNeed = true;
                    }
                    if (!double.IsNaN(cResult.I0)
                        && !double.IsNaN(cResult.DI0))
                    {
                        m_File.WriteLine("# I0: {0:0.00000} ({1:0.00E+0})",
                                        cResult.I0,
                                        cResult.DI0);

                        bNeed = true;
                    }
                    if (!double.IsNaN(cResult.I0PerC)
                        && !double.IsNaN(cResult.DI0PerC))
                    {
                        m_File.WriteLine("# I0/Conc: {0:0.00000} ({1:0.00E+0})",
                                        cResult.I0PerC,
                                        cResult.DI0PerC);
                        bNeed = true;
                    }
                    if (!double.IsNaN(cResult.Quality))
                    {
                        m_File.WriteLine("# Quality: {0:0.00}",
                                        cResult.Quality);
                        bNeed = true;
                    }
                    if (!double.IsNaN(cResult.Aggregated))
                    {
                        m_File.WriteLine("# Aggregated: {0}",
                                        cResult.Aggregated);
                        bNeed = true;
                    }

                    // The closing separator is written only if at least one result line was
                    // printed, so an unanalysed file gets no empty section.
                    if (bNeed)
                    {
                        m_File.WriteLine("##");
                    }
                }

                // 出力するX軸、Y軸の意味の取得
                strHeader = GetOutputLabelDescription(cData.emClass, dFactor[0]);

                // X軸、Y軸の意味書き込み
                m_File.WriteLine(strHeader);

                // 出力データ項目ラベルの取得

                // フラグ情報の作成
                bLine[0] = false;

                // 解析情報の結果を取得する - プロット種類がGuinierの場合は結果を取得
                if (cData.emClass.Equals(emAnaPltMode.Guinier) || cData.emClass.Equals(emAnaPltMode.N_Kratky))
                {
                    // N_Kratky also takes LineEnable here, but GetOutputLabel adds LineX/LineY
                    // only for Guinier, so for N_Kratky the flag does not change the labels.
                    bLine[0] = cResult.LineEnable;
                }

                // Example: a Guinier file with factor 1 and a fitted line gets the tab-separated
                // label line '# X I SigI X_sqd LnI LnI_Sig LineX LineY', with no '_nm' columns and
                // no file number.
                strHeader = GetOutputLabel(cData.emClass, dFactor, bLine, 1);

                // 出力データ項目ラベル
                m_File.WriteLine(strHeader);

                // 出力データ内容
                for (int jj = 0; jj < cData.cShowData.arrData.Count; jj++)
                {
                    // データ群の取得
                    strLine = GetOutputDataLineOneFile(jj, cData.emClass, dFactor[0], cData.cOrgData, cData.cShowData, cResult);

                    // Line columns are added only for Guinier with an enabled fit, matching the
                    // LineX/LineY labels. The row at index emAnaLineMode.Start carries the fit's
                    // start point, the row at End its end point, and every other row carries '0'
                    // for both.
                    if (cData.emClass.Equals(emAnaPltMode.Guinier))
                    {
                        string strX = OUTPUT_GUINIER_NOTLINE;
                        string strY = OUTPUT_GUINIER_NOTLINE;

                        // 結果の取得 - 直線近似が存在した場合
                        if (cResult != null
                            && cResult.LineEnable)
                        {
                            // 直線近似の始点終点分ループ
                            if (jj == (int)emAnaLineMode.Start)
                            {
                                // Endpoint coordinates use default ToString formatting, unlike the
                                // fixed decimals used for the header values.
                                strX = cResult.LineFromPos.X.ToString();
                                strY = cResult.LineFromPos.Y.ToString();
                            }
                            else if (jj == (int)emAnaLineMode.End)
                            {
                                strX = cResult.LineToPos.X.ToString();
                                strY = cResult.LineToPos.Y.ToString();
                            }

                            // ファイル出力用文字列にタブをつけて直線近似情報を追記する
                            strLine += "\t" + strX + "\t" + strY;
                        }                        
                    }


                    // Without a fit, the Guinier row ends after its raw and normalized values,
                    // which matches a label line that has no LineX/LineY.
                    m_File.WriteLine(strLine);
                }

                // 正常終了
                bRtn = true;
            }
            catch (Exception ex)
            {
                // Any exception while writing ends here, and the file keeps the lines already
                // written once finally closes it.
                ErrMsg = ex.Message;
                ErrTrace = ex.StackTrace;

                bRtn = false;
            }
            finally
            {
                // ファイルクローズ
                if (m_File != null)
                {
                    m_File.Close();
                    m_File.Dispose();
                    m_File = null;
                }
            }

            return bRtn;
        }

        #endregion public 解析データ出力

        #region private 解析データ出力群

        /// <summary>
        /// 出力するヘッダー部分の記述を取得
        /// </summary>
        /// <param name="emCls">プロットモード</param>
        /// <param name="dFactor">Factor値</param>
        /// <returns>ヘッダー部分の文字列</returns>
        private string GetOutputLabelDescription(emAnaPltMode emCls, double dFactor)
        {
            string strOut = "";
            string strX1 = "";
            string strSgm = "";
            string strNmz = "";

            // プロットの種類の値を取得（ログプロット、クラトキープロットはX1があるので補足項目を追記）
            if (emCls.Equals(emAnaPltMode.Log)
                || emCls.Equals(emAnaPltMode.Kratky))
            {
                // Log and Kratky rows repeat X as a fourth column, so the first legend line reads
                // 'X, X1' for those modes and just 'X' for the others.
                strX1 = ", X1";
                if (emCls.Equals(emAnaPltMode.Log))
                {
                    strSgm += "# LogI: The Common logarithm of \"I\".\r\n";
                    strSgm += "# LogI_Sig: Standard deviation value of \"LogI\".\r\n";
                }
                else if (emCls.Equals(emAnaPltMode.Kratky))
                {
                    strSgm += "# I*Q2: I * X^2.\r\n";
                    strSgm += "# I*Q2_Sig: Standard deviation value of \"I*Q2\".\r\n";
                }
            }
            else if (emCls.Equals(emAnaPltMode.Guinier))
            {
                // Guinier describes the squared X column and the natural-log intensity, plus a
                // 'Line' entry for the fit columns that may follow each file's values.
                strSgm += "# X_sqd: The value of the X axis squared value.\r\n";
                strSgm += "# LnI: The natural logarithm of \"I\".\r\n";
                strSgm += "# LnI_Sig: Standard deviation value of \"LnI\".\r\n";
                // ギニエ解析後に表示される直線近似に関する追加項目
                strSgm += "# Line: The result of Guinier analysis.\r\n";
            }
            else if (emCls.Equals(emAnaPltMode.N_Kratky))
            {
                // N_Kratky describes X scaled by Rg and intensity scaled by Rg squared over I0,
                // the values the row builders compute from the Guinier result.
                strSgm += "# QRg: X * Rg.\r\n";
                strSgm += "# I/I0*QRg2: I / I0 * (X*Rg)^2.\r\n";
                strSgm += "# I/I0*QRg2_Sig: Standard deviation value of \"I/I0*QRg2\".\r\n";
            }

            // 正規化値の説明（補正値が1の場合は不要）
            strNmz = "# * \"_nm\" means the Normalized values.\r\n";
            // The note is replaced by '##' only when the factor is valid and exactly 1, the case
            // where no '_nm' columns are written. NaN, as passed by the collect writer, fails the
            // equality and keeps the note.
            if (clsCommonUtil.checkDoubleValueEnable(dFactor) && (dFactor == 1))
            {
                strNmz = "##";
            }

            // 出力の仕方 - 共通とその他は別
            strOut += string.Format("# X{0}: X-axis values.\r\n", strX1);
            strOut += "# I: Scattering intensity.\r\n";
            strOut += "# SigI: Standard deviation value of \"I\".\r\n";
            strOut += strSgm;
            strOut += strNmz;
            return strOut;
        }

        /// <summary>
        /// 出力するデータ項目の説明文字列のラベルの取得
        /// </summary>
        /// <param name="emCls">クラス</param>
        /// <param name="dFactor">Factor値</param>
        /// <param name="iFileMax">ファイル数</param>
        /// <returns>ラベル名</returns>
        private string GetOutputLabel(emAnaPltMode emCls, double[] dFactor, bool[] bLine, int iFileMax)
        {
            string strOutLabel = "";

            // プロットの種類の値を取得
            int iCls = ((int)emCls);

            string[] arrLine = new string[] { "LineX", "LineY" };

            // A negative plot mode yields an empty label string. Otherwise the OUTPUT_INDIV_LABEL
            // row at the enum's integer value is used, so that table's order must follow
            // emAnaPltMode's numbering.
            if (iCls >= 0)
            {
                strOutLabel = "# ";
                // プロットの数だけ差込み
                for (int ii = 0; ii < iFileMax; ii++)
                {
                    string strFileCnt = "";

                    // トータルプロット数が2以上の場合は付与するファイル番号を生成
                    if (iFileMax > 1)
                    {
                        // With more than one file, every label gets '_' and the 1-based file
                        // number padded to two digits, such as 'I_02' for the second file; a
                        // single file gets no suffix.
                        strFileCnt = "_" + clsCommonUtil.getDisitNumPadding((ii + 1).ToString(), "0", 2);
                    }

                    // ラベルづくりは項目ごとに ','で分割
                    string[] arrOrgLabel = OUTPUT_INDIV_LABEL[iCls].Split(',');
                    // Each table row holds twelve names. Indexes 0 to 5 are the raw columns and 6
                    // to 11 the '_nm' columns, which the row builders emit only when the factor is
                    // not 1. dFactor and bLine must each hold at least iFileMax entries.
                    for (int jj = 0; jj < arrOrgLabel.Length; jj++)
                    {
                        bool bOutLabel = true;

                        // Factorの値が無い(1)場合は、正規化列を表示しない
                        if (dFactor[ii] == 1 && jj >= 6)
                            bOutLabel = false;

                        // 表示する場合は "XXXXX_01"のように後ろにファイル連番文字列を追記    タブ区切りで改行しない
                        if (bOutLabel)
                        {
                            // A tab goes before every label except the very first, so the line
                            // starts with '# X' and has no stray separator.
                            if (ii > 0 || jj > 0)
                                strOutLabel += "\t";
                            strOutLabel += arrOrgLabel[jj].Trim() + strFileCnt;
                        }
                    }

                    // 出力先がGuinierの場合で直線近似が引かれている場合は直線近似の項目も記載
                    if (emCls.Equals(emAnaPltMode.Guinier))
                    {
                        // LineX/LineY follow the file's own columns and come before the next
                        // file's, matching the row builders, which append line values right after
                        // each file's values.
                        if (bLine[ii])
                        {
                            for (int kk = 0; kk < arrLine.Length; kk++)
                            {
                                strOutLabel += "\t" + arrLine[kk].Trim() + strFileCnt;
                            }

                        }
                    }

                }
            }

            // Example: two Guinier files with factors 1 and 0.5, only the first fitted, give '#
            // X_01 … LnI_Sig_01 LineX_01 LineY_01 X_02 … LnI_Sig_02 X_nm_02 … LnI_Sig_nm_02',
            // tab-separated.
            return strOutLabel;
        }

        /// <summary>
        /// 出力するデータ項目の値の取得 - 単体ファイル存在時
        /// </summary>
        /// <param name="iIdx">出力データ位置</param>
        /// <param name="emCls">クラス</param>
        /// <param name="dFactor">Factor値</param>
        /// <param name="cOrg">解析用データ</param>
        /// <param name="cShow">プロット用データ</param>
        /// <param name="cResult">ギニエ解析情報</param>
        /// <returns>出力データ文字列</returns>
        private string GetOutputDataLineOneFile(int iIdx, emAnaPltMode emCls, double dFactor, clsAnalysisData cOrg, clsAnalysisData cShow, clsAnaGuiResult cResult = null)
        {
            // Produces one tab-separated row at point iIdx: six values from cOrg, then six from
            // cShow only when the factor is not exactly 1, in the label order. A mode with no case
            // here returns an empty string.
            string strRtn = "";

            switch (emCls)
            {
                case emAnaPltMode.Log:
                    // Log repeats X as the X1 column and passes the log values through
                    // getStrNumericDouble with OUTPUT_LOGLN_NEGATIVE as the second argument; the
                    // other values use default formatting.
                    strRtn = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                        cOrg.arrData[iIdx].dFirst,
                                        cOrg.arrData[iIdx].dI,
                                        cOrg.arrData[iIdx].dSigma,
                                        cOrg.arrData[iIdx].dFirst,
                                        clsCommonUtil.getStrNumericDouble(cOrg.arrData[iIdx].dLogI, OUTPUT_LOGLN_NEGATIVE),
                                        clsCommonUtil.getStrNumericDouble(cOrg.arrData[iIdx].dLogSigma, OUTPUT_LOGLN_NEGATIVE));
                    // The comparison is exact, so any factor other than 1, even one very close to
                    // it, adds the six normalized columns.
                    if (dFactor != 1)
                    {
                        // Norm値が存在する場合はつなげる
                        strRtn += string.Format("\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                            cShow.arrData[iIdx].dFirst,
                            cShow.arrData[iIdx].dI,
                            cShow.arrData[iIdx].dSigma,
                            cShow.arrData[iIdx].dFirst,
                            clsCommonUtil.getStrNumericDouble(cShow.arrData[iIdx].dLogI, OUTPUT_LOGLN_NEGATIVE),
                            clsCommonUtil.getStrNumericDouble(cShow.arrData[iIdx].dLogSigma, OUTPUT_LOGLN_NEGATIVE));
                    }
                    break;

                case emAnaPltMode.Kratky:
                    // Kratky writes the stored I·Q² value and its error directly, without
                    // getStrNumericDouble.
                    strRtn = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                        cOrg.arrData[iIdx].dFirst,
                                        cOrg.arrData[iIdx].dI,
                                        cOrg.arrData[iIdx].dSigma,
                                        cOrg.arrData[iIdx].dFirst,
                                        cOrg.arrData[iIdx].dIQ2,
                                        cOrg.arrData[iIdx].dIQ2Sigma);
                    if (dFactor != 1)
                    {
                        // Norm値が存在する場合はつなげる
                        strRtn += string.Format("\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                            cShow.arrData[iIdx].dFirst,
                            cShow.arrData[iIdx].dI,
                            cShow.arrData[iIdx].dSigma,
                            cShow.arrData[iIdx].dFirst,
                            cShow.arrData[iIdx].dIQ2,
                            cShow.arrData[iIdx].dIQ2Sigma);
                    }
                    break;

                case emAnaPltMode.Guinier:
                    // Guinier writes the squared X and the natural-log values; any fit line
                    // columns are added by the caller, not here.
                    strRtn = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                        cOrg.arrData[iIdx].dFirst,
                                        cOrg.arrData[iIdx].dI,
                                        cOrg.arrData[iIdx].dSigma,
                                        cOrg.arrData[iIdx].dFirstSq,
                                        clsCommonUtil.getStrNumericDouble(cOrg.arrData[iIdx].dLnI, OUTPUT_LOGLN_NEGATIVE),
                                        clsCommonUtil.getStrNumericDouble(cOrg.arrData[iIdx].dLnSigma, OUTPUT_LOGLN_NEGATIVE));
                    
                    if (dFactor != 1)
                    {
                        // Norm値が存在する場合はつなげる
                        strRtn += string.Format("\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                            cShow.arrData[iIdx].dFirst,
                            cShow.arrData[iIdx].dI,
                            cShow.arrData[iIdx].dSigma,
                            cShow.arrData[iIdx].dFirstSq,
                            clsCommonUtil.getStrNumericDouble(cShow.arrData[iIdx].dLnI, OUTPUT_LOGLN_NEGATIVE),
                            clsCommonUtil.getStrNumericDouble(cShow.arrData[iIdx].dLnSigma, OUTPUT_LOGLN_NEGATIVE));
                    }
                    break;

                case emAnaPltMode.N_Kratky:
                    // N_Kratky derives columns from cResult: QRg = X·Rg and I·Q²·Rg²/I0. For
                    // example, X 0.1, Rg 20, I·Q² 0.5 and I0 100 give QRg 2 and 0.5·400/100 = 2.
                    // cResult must not be null here, and an I0 of 0 makes the double division give
                    // infinity or NaN, which is written as is.
                    strRtn = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                        cOrg.arrData[iIdx].dFirst,
                                        cOrg.arrData[iIdx].dI,
                                        cOrg.arrData[iIdx].dSigma,
                                        cOrg.arrData[iIdx].dFirst * cResult.Rg,
                                        cOrg.arrData[iIdx].dIQ2 * Math.Pow(cResult.Rg, 2) / cResult.I0,
                                        cOrg.arrData[iIdx].dIQ2Sigma * Math.Pow(cResult.Rg, 2) / cResult.I0);
                    if (dFactor != 1)
                    {
                        // Norm値が存在する場合はつなげる
                        strRtn += string.Format("\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                            cShow.arrData[iIdx].dFirst,
                            cShow.arrData[iIdx].dI,
                            cShow.arrData[iIdx].dSigma,
                            cShow.arrData[iIdx].dFirst * cResult.Rg,
                            cShow.arrData[iIdx].dIQ2 * Math.Pow(cResult.Rg, 2) / cResult.I0,
                            cShow.arrData[iIdx].dIQ2Sigma * Math.Pow(cResult.Rg, 2) / cResult.I0);
                    }
                    break;
            }

            return strRtn;
        }

        /// <summary>
        /// 出力するデータ項目の値の取得 - 集約ファイル存在時
        /// </summary>
        /// <param name="iIdx">出力データ位置</param>
        /// <param name="emCls">クラス</param>
        /// <param name="cDatas">各解析クラス情報</param>
        /// <param name="cResults">各解析結果情報</param>
        /// <returns></returns>
        private string GetOutputDataLineCollectFile(int iIdx, emAnaPltMode emCls, clsAnalysisInfo[] cDatas, clsAnaGuiResult[] cResults)
        {
            // Builds one row at point iIdx covering every file in order. Each file contributes six
            // raw values, six normalized values when its own factor is not exactly 1, and two line
            // values for fitted Guinier files, matching the per-file label blocks from
            // GetOutputLabel.
            string strRtn = "";

            switch (emCls)
            {
                case emAnaPltMode.Log:
                    for (int ii = 0; ii < cDatas.Length; ii++)
                    {
                        // The tab goes before each file after the first, because every file's
                        // block starts without one.
                        if (ii > 0)
                            strRtn += "\t";

                        strRtn += string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                        cDatas[ii].cOrgData.arrData[iIdx].dFirst,
                                        cDatas[ii].cOrgData.arrData[iIdx].dI,
                                        cDatas[ii].cOrgData.arrData[iIdx].dSigma,
                                        cDatas[ii].cOrgData.arrData[iIdx].dFirst,
                                        clsCommonUtil.getStrNumericDouble(cDatas[ii].cOrgData.arrData[iIdx].dLogI, OUTPUT_LOGLN_NEGATIVE),
                                        clsCommonUtil.getStrNumericDouble(cDatas[ii].cOrgData.arrData[iIdx].dLogSigma, OUTPUT_LOGLN_NEGATIVE));

                        // 補正値がない場合は、するっとスルー
                        if (cDatas[ii].cShowData.dFactor != 1)
                        {
                            // Norm値が存在する場合はつなげる
                            strRtn += string.Format("\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                cDatas[ii].cShowData.arrData[iIdx].dFirst,
                                cDatas[ii].cShowData.arrData[iIdx].dI,
                                cDatas[ii].cShowData.arrData[iIdx].dSigma,
                                cDatas[ii].cShowData.arrData[iIdx].dFirst,
                                clsCommonUtil.getStrNumericDouble(cDatas[ii].cShowData.arrData[iIdx].dLogI, OUTPUT_LOGLN_NEGATIVE),
                                clsCommonUtil.getStrNumericDouble(cDatas[ii].cShowData.arrData[iIdx].dLogSigma, OUTPUT_LOGLN_NEGATIVE));
                        }
                    }
                    break;

                case emAnaPltMode.Kratky:
                    for (int ii = 0; ii < cDatas.Length; ii++)
                    {
                        if (ii > 0)
                            strRtn += "\t";

                        strRtn += string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                            cDatas[ii].cOrgData.arrData[iIdx].dFirst,
                                            cDatas[ii].cOrgData.arrData[iIdx].dI,
                                            cDatas[ii].cOrgData.arrData[iIdx].dSigma,
                                            cDatas[ii].cOrgData.arrData[iIdx].dFirst,
                                            cDatas[ii].cOrgData.arrData[iIdx].dIQ2,
                                            cDatas[ii].cOrgData.arrData[iIdx].dIQ2Sigma);

                        // 補正値がない場合は、するっとスルー
                        if (cDatas[ii].cShowData.dFactor != 1)
                        {
                            // Norm値が存在する場合はつなげる
                            strRtn += string.Format("\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                cDatas[ii].cShowData.arrData[iIdx].dFirst,
                                cDatas[ii].cShowData.arrData[iIdx].dI,
                                cDatas[ii].cShowData.arrData[iIdx].dSigma,
                                cDatas[ii].cShowData.arrData[iIdx].dFirst,
                                cDatas[ii].cShowData.arrData[iIdx].dIQ2,
                                cDatas[ii].cShowData.arrData[iIdx].dIQ2Sigma);
                        }
                    }
                    break;

                case emAnaPltMode.Guinier:
                    for (int ii = 0; ii < cDatas.Length; ii++)
                    {
                        // Line values start as '0' and are replaced only on the rows whose index
                        // equals emAnaLineMode.Start or End, which carry the fit's start and end
                        // points.
                        string strX = OUTPUT_GUINIER_NOTLINE;
                        string strY = OUTPUT_GUINIER_NOTLINE;

                        if (ii > 0)
                            strRtn += "\t";

                        strRtn += string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                            cDatas[ii].cOrgData.arrData[iIdx].dFirst,
                                            cDatas[ii].cOrgData.arrData[iIdx].dI,
                                            cDatas[ii].cOrgData.arrData[iIdx].dSigma,
                                            cDatas[ii].cOrgData.arrData[iIdx].dFirstSq,
                                            clsCommonUtil.getStrNumericDouble(cDatas[ii].cOrgData.arrData[iIdx].dLnI, OUTPUT_LOGLN_NEGATIVE),
                                            clsCommonUtil.getStrNumericDouble(cDatas[ii].cOrgData.arrData[iIdx].dLnSigma, OUTPUT_LOGLN_NEGATIVE));

                        // 補正値がない場合は、するっとスルー
                        if (cDatas[ii].cShowData.dFactor != 1)
                        {
                            // Norm値が存在する場合はつなげる
                            strRtn += string.Format("\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                cDatas[ii].cShowData.arrData[iIdx].dFirst,
                                cDatas[ii].cShowData.arrData[iIdx].dI,
                                cDatas[ii].cShowData.arrData[iIdx].dSigma,
                                cDatas[ii].cShowData.arrData[iIdx].dFirstSq,
                                clsCommonUtil.getStrNumericDouble(cDatas[ii].cShowData.arrData[iIdx].dLnI, OUTPUT_LOGLN_NEGATIVE),
                                clsCommonUtil.getStrNumericDouble(cDatas[ii].cShowData.arrData[iIdx].dLnSigma, OUTPUT_LOGLN_NEGATIVE));

                        }
                        // cResults is read for every Guinier file, so it needs an entry per file.
                        // Files without a fit add no line columns, just as their labels have no
                        // LineX/LineY.
                        if (cResults[ii].LineEnable)
                        {
                            if (iIdx == (int)emAnaLineMode.Start)
                            {
                                strX = cResults[ii].LineFromPos.X.ToString();
                                strY = cResults[ii].LineFromPos.Y.ToString();
                            }
                            else if (iIdx == (int)emAnaLineMode.End)
                            {
                                strX = cResults[ii].LineToPos.X.ToString();
                                strY = cResults[ii].LineToPos.Y.ToString();
                            }

                            strRtn += string.Format("\t{0}\t{1}", strX, strY);
                        }
                    }
                    break;

                case emAnaPltMode.N_Kratky:
                    for (int ii = 0; ii < cDatas.Length; ii++)
                    {
                        if (ii > 0)
                            strRtn += "\t";

                        // Each file is scaled with its own Rg and I0 from cResults at the same
                        // index, so the N_Kratky columns of different files can differ in scale.
                        strRtn += string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                        cDatas[ii].cOrgData.arrData[iIdx].dFirst,
                                        cDatas[ii].cOrgData.arrData[iIdx].dI,
                                        cDatas[ii].cOrgData.arrData[iIdx].dSigma,
                                        cDatas[ii].cOrgData.arrData[iIdx].dFirst * cResults[ii].Rg,
                                        cDatas[ii].cOrgData.arrData[iIdx].dIQ2 * Math.Pow(cResults[ii].Rg, 2) / cResults[ii].I0,
                                        cDatas[ii].cOrgData.arrData[iIdx].dIQ2Sigma * Math.Pow(cResults[ii].Rg, 2) / cResults[ii].I0);

                        // 補正値がない場合は、するっとスルー
                        if (cDatas[ii].cShowData.dFactor != 1)
                        {
                            // Norm値が存在する場合はつなげる
                            strRtn += string.Format("\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                                cDatas[ii].cShowData.arrData[iIdx].dFirst,
                                cDatas[ii].cShowData.arrData[iIdx].dI,
                                cDatas[ii].cShowData.arrData[iIdx].dSigma,
                                cDatas[ii].cShowData.arrData[iIdx].dFirst * cResults[ii].Rg,
                                cDatas[ii].cShowData.arrData[iIdx].dIQ2 * Math.Pow(cResults[ii].Rg, 2) / cResults[ii].I0,
                                cDatas[ii].cShowData.arrData[iIdx].dIQ2Sigma * Math.Pow(cResults[ii].Rg, 2) / cResults[ii].I0);
                        }

                    }
                    break;
            }

            return strRtn;
        }

        #endregion private 解析データ出力群

        #region privateその他出力に関わる情報出力群

        /// <summary>
        /// 管理画面表示Chartを画像ファイルとして保存する
        /// </summary>
        /// <param name="c">キャプチャするControl</param>
        /// <param name="bmpInfo">キャプチャ画面に付加する情報</param>
        /// <param name="iSpace">情報の付加位置</param>
        /// <param name="file">保存先のファイルパス</param>
        public void SaveControlImage(Control c, Bitmap bmpInfo, int iSpace, string file)
        {
            //形式によってSaveするファイル形式を変える
            int iControlSizeX = c.Size.Width;
            int iControlSizeY = c.Size.Height;
            int iTotalX = 0;
            int iTotalY = 0;
            // JPEG is the default, so any extension other than .png or .bmp is saved as JPEG, and
            // so is .jpg.
            System.Drawing.Imaging.ImageFormat imgFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
            string ext = clsCommonUtil.getFileExtension(file);
            switch (ext)
            {
                case ".jpg":
                    imgFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
                    break;
                case ".png":
                    imgFormat = System.Drawing.Imaging.ImageFormat.Png;
                    break;
                case ".bmp":
                    imgFormat = System.Drawing.Imaging.ImageFormat.Bmp;
                    break;
            }

            // The control renders itself into a new bitmap at its full Size through DrawToBitmap.
            Bitmap bmp = new Bitmap(iControlSizeX, iControlSizeY);

            // 指定したコントロールの絵を書く
            c.DrawToBitmap(bmp, new Rectangle(0, 0, iControlSizeX, iControlSizeY));

            // 書く絵の大きさを計算
            iTotalX = bmp.Width;
            // Canvas sizing example: a control of 800×600 and an info image of 1000×100 give a
            // 1000×715 canvas, wide enough for the wider image and tall enough for both plus a
            // 15-pixel gap.
            iTotalY = bmp.Height;
            if (bmpInfo != null)
            {
                if (iTotalX < bmpInfo.Width) { iTotalX = bmpInfo.Width; }
                iTotalY += bmpInfo.Height + 15;
            }

            // 保存用画像の生成
            Bitmap bmpTotal = new Bitmap(iTotalX, iTotalY);

            // 絵を書く場所
            int iPosY = 0;

            // Graphicsオブジェクトのインスタンスを取得し、画像に描く
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmpTotal))
            {
                g.InterpolationMode =
           System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                //背景を白色で塗りつぶす
                g.FillRectangle(System.Drawing.Brushes.White, 0, 0,
                    iTotalX, iTotalY);
                // 追加情報を描く
                if (bmpInfo != null)
                {
                    // iSpace 0 puts the info at the top and moves the chart down by its height
                    // plus 10, leaving 5 spare pixels at the bottom. iSpace 1 puts the info 15
                    // pixels below the chart. Any other value draws no info, though the canvas was
                    // already enlarged.
                    if (iSpace == 0)
                    {
                        // 上部設置
                        g.DrawImage(bmpInfo, 0, iPosY, bmpInfo.Width, bmpInfo.Height);
                        iPosY = bmpInfo.Height + 10;
                    }
                    else if (iSpace == 1)
                    {
                        // 下部設置
                        g.DrawImage(bmpInfo, 0, (bmp.Height + 15), bmpInfo.Width, bmpInfo.Height);
                        iPosY = 0;
                    }
                }

                // コントロール絵を書く、大きさも設定
                g.DrawImage(bmp, 0, iPosY, iControlSizeX, iControlSizeY);
            }

            // The finally block releases the bitmaps even if Save throws. With no catch here, the
            // exception still reaches the caller.
            try
            {
                // 画像を保存する
                bmpTotal.Save(file, imgFormat);
            }
            finally
            {
                // メモリ解放
                bmp.Dispose();
                bmpTotal.Dispose();
                bmp = null;
                bmpTotal = null;
                // bmpInfo is disposed here too, so the caller hands it over and must not use it
                // after this call.
                if (bmpInfo != null) { bmpInfo.Dispose();
                    bmpInfo = null;
                }
            }
        }

        /// <summary>
        /// プロット種類からグラフ出力文字列を取得する
        /// </summary>
        /// <param name="emClass">プロットモード</param>
        /// <returns>プロット種類の文字列</returns>
        public string GetFileClass(emAnaPltMode emClass)
        {
            // Maps a plot mode to its file-name suffix by the enum's integer value. Negative
            // values give an empty suffix, and a value beyond the four entries throws
            // IndexOutOfRangeException.
            string strRtn = "";

            if ((int)emClass >= 0)
            {
                strRtn = ARR_OUTPUT_FILE_CLASS[(int)emClass];
            }

            return strRtn;
        }

        /// <summary>
        /// プロット種類から、標準試料にどのように解析されたか、の値を取得する
        /// </summary>
        /// <param name="emState">標準試料の解析状態</param>
        /// <returns>表示する文字列</returns>
        private string GetStateNameStandard(emStdState emState)
        {
            // Scale, CNorm and Factor get their own labels; any other state is written as 'None'.
            string strRtn = "None";

            switch (emState)
            {
                case emStdState.Scale:
                    strRtn = "Scale";
                    break;
                case emStdState.CNorm:
                    strRtn = "Concentration";
                    break;
                case emStdState.Factor:
                    strRtn = "Factor";
                    break;
            }

            return strRtn;
        }

        #endregion privateその他出力に関わる情報出力群
    }
}
