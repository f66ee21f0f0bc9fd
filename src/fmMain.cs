/*
 * Shows a window whose buttons each open a new plot window in one of four modes and whose list
 * shows the plot windows the shared manager holds. Every plot window is given this form, the same
 * `_cAnaPlt` manager and the same `_cConfPrc` settings. Each button casts its index to
 * `emAnaPltMode`, so the labels' order must follow the enum's values 0 to 3. When this form
 * closes, it closes the plot windows first.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using clsImgAggrPrj;

namespace SAngler
{
    /// <summary>
    /// メイン画面：プロット画面を開き、開いている画面の一覧を表示する
    /// </summary>
    public class fmMain : Form
    {
        #region 変数

        /// <summary>
        /// ファイルの拡張子（読込datファイル、解析ファイル出力）
        /// </summary>
        public readonly string[] SAVE_FILE_EXTENSION = new string[] { ".dat", ".txt" };

        /// <summary>
        /// 設定情報
        /// </summary>
        private clsConfigProcess _cConfPrc;

        /// <summary>
        /// 開いているプロット画面の管理
        /// </summary>
        private clsAnaPlt _cAnaPlt = new clsAnaPlt();

        /// <summary>
        /// プロット画面の一覧
        /// </summary>
        private ListBox lstAnaPlt;

        #endregion 変数

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public fmMain()
        {
            // One settings object is made here and passed to every plot window this form opens.
            _cConfPrc = new clsConfigProcess();
            InitializeComponent();
            FormClosing += fmMain_FormClosing;
        }

        /// <summary>
        /// 画面の部品を作る
        /// </summary>
        private void InitializeComponent()
        {
            Text = Application.ProductName;
            ClientSize = new System.Drawing.Size(520, 300);

            FlowLayoutPanel pnlButton = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36 };
            string[] arrText = new string[] { "Log", "Guinier", "Kratky", "N-Kratky" };
            for (int i = 0; i < arrText.Length; i++)
            {
                emAnaPltMode emMode = (emAnaPltMode)i;
                Button btnMode = new Button { Text = arrText[i], Name = "btn" + emMode, Width = 110 };
                btnMode.Click += (s, e) => OpenAnaPlt(emMode);
                pnlButton.Controls.Add(btnMode);
            }

            lstAnaPlt = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            Controls.Add(lstAnaPlt);
            Controls.Add(pnlButton);
        }

        #endregion コンストラクタ

        #region プロット画面

        /// <summary>
        /// プロット画面を開く
        /// </summary>
        /// <param name="emMode">プロットモード</param>
        /// <returns>開いた画面</returns>
        public fmAnaPlt OpenAnaPlt(emAnaPltMode emMode)
        {
            // The list is rebuilt only after `Show`, so it reflects what the shared manager holds
            // once the window is up; the new window is returned so callers can drive it.
            fmAnaPlt fmPlt = new fmAnaPlt(this, _cAnaPlt, _cConfPrc, emMode);
            fmPlt.Show();
            UpdateAnaPltList();
            return fmPlt;
        }

        /// <summary>
        /// プロット画面の一覧を更新する
        /// </summary>
        public void UpdateAnaPltList()
        {
            // `BeginUpdate` and `EndUpdate` keep the list from repainting while it is emptied and
            // refilled.
            lstAnaPlt.BeginUpdate();
            lstAnaPlt.Items.Clear();
            foreach (clsAnaFrmInfo cInfo in _cAnaPlt.arrAnaListInfo)
            {
                // Underscores in the class name become hyphens, so a value named `X_Y` shows as
                // "X-Y"; only file names are listed, without their folders.
                lstAnaPlt.Items.Add(cInfo.emClass.ToString().Replace("_", "-") + ": " + string.Join(", ", cInfo.arrFile.Select(Path.GetFileName)));
            }
            lstAnaPlt.EndUpdate();
        }

        /// <summary>
        /// 終了時、開いているプロット画面を先に閉じる（Monoは残った画面を画面接続の終了後に破棄する）
        /// </summary>
        private void fmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // `ToList` takes a copy first, because each closed window leaves
            // `Application.OpenForms` while the loop runs.
            foreach (fmAnaPlt fmPlt in Application.OpenForms.OfType<fmAnaPlt>().ToList())
            {
                fmPlt.Close();
            }
        }

        #endregion プロット画面
    }
}
