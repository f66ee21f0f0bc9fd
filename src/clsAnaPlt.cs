/*
 * Keeps the list of open plot windows, each identified by a random 32-hex-digit GUID string and
 * holding its plot mode and the file names it shows. Entries are added or replaced by ID, files
 * are added to an entry without duplicates, and closed windows are dropped by ID.
 */
using System;
using System.Collections.Generic;

namespace SAngler
{
    /// <summary>
    /// プロット画面1つ分の情報
    /// </summary>
    public class clsAnaFrmInfo
    {
        /// <summary>ID</summary>
        public string sId = Guid.NewGuid().ToString("N");

        /// <summary>プロットモード</summary>
        public emAnaPltMode emClass = emAnaPltMode.Free;

        /// <summary>表示ファイル群</summary>
        public List<string> arrFile = new List<string>();
    }

    /// <summary>
    /// 開いているプロット画面の管理
    /// </summary>
    public class clsAnaPlt
    {
        /// <summary>
        /// 開いているプロット画面の情報
        /// </summary>
        public List<clsAnaFrmInfo> arrAnaListInfo = new List<clsAnaFrmInfo>();

        /// <summary>
        /// 画面情報にファイルを追加する（存在しない場合のみ）
        /// </summary>
        /// <param name="sFile">ファイル名</param>
        /// <param name="retFrmInfo">画面情報</param>
        public void AddFileToFrmInfo(string sFile, ref clsAnaFrmInfo retFrmInfo)
        {
            // Contains uses case-sensitive ordinal equality, so the same path with different
            // letter case is added as a second entry.
            if (!retFrmInfo.arrFile.Contains(sFile))
            {
                retFrmInfo.arrFile.Add(sFile);
            }
        }

        /// <summary>
        /// 画面情報を一覧に登録する（同じIDは置き換え）
        /// </summary>
        /// <param name="cFrmInfo">画面情報</param>
        public void UpdateArrAnaListInfo(clsAnaFrmInfo cFrmInfo)
        {
            // Replacing in place keeps the entry's position; an object with a new ID is appended
            // at the end.
            int iIdx = arrAnaListInfo.FindIndex(c => c.sId == cFrmInfo.sId);
            if (iIdx >= 0)
            {
                arrAnaListInfo[iIdx] = cFrmInfo;
            }
            else
            {
                arrAnaListInfo.Add(cFrmInfo);
            }
        }

        /// <summary>
        /// 閉じた画面を一覧から外す
        /// </summary>
        /// <param name="sId">画面情報のID</param>
        public void RemoveArrAnaListInfo(string sId)
        {
            // Removes every entry with that ID; an unknown ID leaves the list unchanged.
            arrAnaListInfo.RemoveAll(c => c.sId == sId);
        }
    }
}
