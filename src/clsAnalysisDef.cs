namespace SAngler
{
    /// <summary>
    /// プロットモード（Log..N_Kratkyは出力ラベル配列のインデックス）
    /// </summary>
    public enum emAnaPltMode
    {
        Free = -1,
        Log,
        Guinier,
        Kratky,
        N_Kratky
    }

    /// <summary>
    /// 標準試料による解析状態
    /// </summary>
    public enum emStdState
    {
        None,
        Scale,
        CNorm,
        Factor
    }

    /// <summary>
    /// ギニエ解析に使うAutorgアプリケーション
    /// </summary>
    public enum emAutorgAppIndex
    {
        Autorg,
        Autorg_talvitec
    }

    /// <summary>
    /// 直線近似の始点・終点を持つデータ行
    /// </summary>
    public enum emAnaLineMode
    {
        Start,
        End
    }

    /// <summary>
    /// ファイル拡張子のインデックス
    /// </summary>
    public enum emSAnalysisFileOutputMode
    {
        dat,
        analysislog
    }
}
