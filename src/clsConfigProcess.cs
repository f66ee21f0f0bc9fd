/*
 * Reads the system settings once, in the clsConfigProcess constructor, by XML-deserializing
 * SystemConfig.xml from the program's base folder into clsSystemInfo. Any element the file omits
 * keeps its field default.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace clsImgAggrPrj
{
    /// <summary>
    /// システム設定
    /// </summary>
    public class clsSystemInfo
    {
        /// <summary>1つのプロット画面に表示できる最大ファイル数</summary>
        public int AnalysisMaxPlot = 20;

        /// <summary>Autorgのパス（プログラムと同じフォルダからの相対、または絶対パス）</summary>
        public string AutorgPath = "";

        /// <summary>Autorg_talvitecのパス（プログラムと同じフォルダからの相対、または絶対パス）</summary>
        public string AutorgTalvitecPath = "";
    }

    /// <summary>
    /// 設定ファイルの読込
    /// </summary>
    public class clsConfigProcess
    {
        /// <summary>
        /// 設定ファイル名（プログラムと同じフォルダ）
        /// </summary>
        public const string CONFIG_FILE = "SystemConfig.xml";

        /// <summary>
        /// システム設定
        /// </summary>
        public clsSystemInfo SYSTEM_INFO { get; private set; }

        /// <summary>
        /// コンストラクタ：設定ファイルを読み込む
        /// </summary>
        public clsConfigProcess()
        {
            // BaseDirectory is the folder the program runs from, not the current working
            // directory.
            string strFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CONFIG_FILE);
            // A missing or malformed file throws out of the constructor; nothing here catches it.
            using (StreamReader sr = new StreamReader(strFile))
            {
                SYSTEM_INFO = (clsSystemInfo)new XmlSerializer(typeof(clsSystemInfo)).Deserialize(sr);
            }
        }
    }
}
