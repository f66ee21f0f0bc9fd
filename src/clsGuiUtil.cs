/*
 * Suspends and resumes a control's layout logic in pairs; EndUpdate also invalidates the control
 * so it repaints after the batched changes.
 */
using System.Windows.Forms;

namespace clsImgAggrPrj
{
    /// <summary>
    /// 画面関連のユーティリティ
    /// </summary>
    public static class clsGuiUtil
    {
        /// <summary>
        /// コントロールの描画を止める
        /// </summary>
        public static void BeginUpdate(Control c)
        {
            c.SuspendLayout();
        }

        /// <summary>
        /// コントロールの描画を再開して再描画する
        /// </summary>
        public static void EndUpdate(Control c)
        {
            c.ResumeLayout();
            c.Invalidate();
        }
    }
}
