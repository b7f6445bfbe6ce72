/*
 * Fills the combo box with the standard genres followed by library genres, skipping empty names
 * and repeats, while keeping whatever text was shown.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ジャンル選択コンボボックス
    /// </summary>
    public class IxdavoGenreComboBox : ComboBox
    {
        /// <summary>
        /// 標準ジャンルと追加ジャンルで一覧を作る（重複は除く）
        /// </summary>
        /// <param name="genreList">標準ジャンル</param>
        /// <param name="addGenreNameList">追加ジャンル（ライブラリにあるジャンル）</param>
        public void InitializeGenreList(List<string> genreList, List<string> addGenreNameList)
        {
            // The text is saved and restored because clearing Items can reset it.
            string text = Text;
            BeginUpdate();
            Items.Clear();
            // genreList must not be null, unlike addGenreNameList.
            List<string> all = new List<string>(genreList);
            if (addGenreNameList != null)
            {
                all.AddRange(addGenreNameList);
            }
            foreach (string genre in all)
            {
                // Items.Contains compares strings case-sensitively, so "Rock" and "rock" both
                // appear.
                if (!string.IsNullOrEmpty(genre) && !Items.Contains(genre))
                {
                    Items.Add(genre);
                }
            }
            EndUpdate();
            Text = text;
        }
    }
}
