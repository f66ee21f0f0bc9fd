/*
 * Enables visual styles, selects GDI text rendering as the default for controls, then runs the
 * message loop until the fmMain window closes.
 */
using System;
using System.Windows.Forms;

namespace SAngler
{
    /// <summary>
    /// アプリケーションの開始
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// メインエントリポイント
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new fmMain());
        }
    }
}
