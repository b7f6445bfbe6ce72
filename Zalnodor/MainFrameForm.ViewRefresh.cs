/*
 * Rebuilds the main window's song grid and its artist and album lists from _dbMaster's current
 * data, keeping the scroll position and selection across each rebuild. Each artist or album name
 * is tagged with a lookup state that GetLookupState derives from per-row status columns of
 * T_SONG_MASTER. The same table decides whether buttonLassoBackAnalysis is enabled. Nested classes
 * hold constants and request building for two external lookup services, small data carriers and a
 * singleton event argument for a finished scan. Sync support reports worker progress, waits for a
 * cancel confirmation, and chooses what to do when a file copy hits a problem, either by asking
 * through the form or by answering on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Formatters.Soap;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Web;
using Zalnodor.Controls;
using Zalnodor.Music.Database;
using Zalnodor.Music.Database.DAP;
using Zalnodor.Music.Player;
using Zalnodor.Music.Types;
using Zalnodor.Music.File;
using Zalnodor.Utility;
using Zalnodor.Win32;
using Zalnodor.DataManager;
using AMG.Lasso;

namespace Zalnodor
{
    // メインウィンドウのクラスです。

    public partial class MainFrameForm : Form, IMessageFilter
    {
        // フッターバーの表示を検索時のみにするかどうか
        // true:デフォルトで左右下をコンテキストメニューに一本化する。false:左右それぞれ
        private static bool _visibleContextMenuSearchType = false;

        // メインスレッドのスレッドID
        private static int MainThreadID = Thread.CurrentThread.ManagedThreadId;

        /// <summary>
        /// Static, so one list is shared by every form instance; each entry takes the form it
        /// should act on. LassoInit appends one entry each time it is constructed, so constructing
        /// it twice would queue its initializer twice.
        /// </summary>
        internal static List<SubDelegate<MainFrameForm>> _PartialInitializer = new List<SubDelegate<MainFrameForm>>();

        // ソース独自の外部サービスの初期化を行うためのクラスで、外部サービス関連。
        private class LassoInit
        {
            /// <summary>
            /// Registration happens in this instance constructor, not in a static initializer, so
            /// nothing is added to _PartialInitializer until some code creates a LassoInit.
            /// </summary>
            public LassoInit()
            {
                _PartialInitializer.Add(new SubDelegate<MainFrameForm>(form_constructor));
            }
            /// <summary>
            /// Adapter with the SubDelegate&lt;MainFrameForm&gt; shape, letting an entry in the
            /// static list call the instance method lassoInit on the form it is given.
            /// </summary>
            private static void form_constructor(MainFrameForm f)
            {
                f.lassoInit();
            }
        }

        // ソース独自の外部サービスの定数定義用のクラスです。外部サービス関連。
        internal static class LassoConst
        {
            // LASSO 独自SAK
            public static readonly string SAK;

            // LASSO測定サーバURL
            public const string Server = "http://dmr.allmusic.com";

            /// <summary>
            /// Builds SAK once, when LassoConst is first used, by shuffling the characters of a
            /// constant string in place. The Random is seeded with the string's length, so the
            /// sequence of swaps, and therefore SAK, is identical on every run for the same input;
            /// it is a fixed permutation, not a fresh random one each time.
            /// </summary>
            static LassoConst()
            {
                char[] cs = "YOUR_LASSO_SAK".ToCharArray();

                int len = cs.Length;
                Random rnd = new Random(len);

                for (int i = 0; i < len; i++)
                {
                    // rnd.Next(len) yields a value from 0 to len-1, so j always indexes inside cs;
                    // j may equal i, in which case the swap changes nothing.
                    int j = rnd.Next(len);
                    char tmp = cs[i];
                    cs[i] = cs[j];
                    cs[j] = tmp;
                }

                SAK = new string(cs);
            }
        }

        private class AmazonConst
        {
           // Your AWS Acccess Key ID, as taken from the AWS Your Account page.
            public const string SubscriptionId = "YOUR_AWS_ACCESS_KEY_ID";

            // The AWSECommerceService.Version.wsdl file defines the complexTypes
            // that can be passed in {stud}. I know I should reference the version
            // from the wsdl but that does not seem to work.
            public const string Version = "2011-08-01";

            // これはいじらない
            public const string NamespaceURI = "http://webservices.amazon.com/AWSECommerceService/" + AmazonConst.Version;

            // Your Secret Key corresponding to the above ID, as taken from the AWS Your Account page.
            public const string SecretAccessKey = "YOUR_AWS_SECRET_ACCESS_KEY";

            // Use this URL as a REST POST-Request.
            public static string URL
            {
                get
                {
                    // CurrentRegion follows the user's regional settings, so the same build can
                    // send requests to different hosts. For example, a region of "JP" selects the
                    // Japan host, while any code not listed here, such as "US", falls through to
                    // the last return.
                    String country = RegionInfo.CurrentRegion.TwoLetterISORegionName;
                    if (country == "GB") return "http://ecs.amazonaws.co.uk/onca/xml";
                    if (country == "DE") return "http://ecs.amazonaws.de/onca/xml";
                    if (country == "JP") return "http://ecs.amazonaws.jp/onca/xml";
                    if (country == "FR") return "http://ecs.amazonaws.fr/onca/xml";
                    if (country == "CA") return "http://ecs.amazonaws.ca/onca/xml";
                    return "http://ecs.amazonaws.com/onca/xml";
                }
            }

            // これはいじらない
            public const string Service = "AWSECommerceService";

            // これはいじらない
            public const string Operation = "ItemSearch";

            // これはいじらない
            public const string ContentType = "text/xml";

            // これはいじらない
            public const string SearchIndex = "Music";

            // これはいじらない
            public const string ResponseGroup = "Images,Small";

            /// <summary>
            /// Builds the item search request as a query string: the fixed service parameters
            /// first, then Artist and Title only when they are non-empty, then the response group
            /// and a timestamp. Each value goes through AmazonUrlEncode, and the finished string is
            /// passed to AmazonAppendSignature together with the account constants; its result is
            /// returned. Example: artist "X" with a null album adds an Artist parameter and no
            /// Title parameter.
            /// </summary>
            public static string MakeSearchURL(string artist, string album)
            {
                using (StringWriter sw = new StringWriter())
                {
                    // Construct the query into a string (URL encode every variable-string portion).
                    sw.Write(URL);
                    sw.Write("?Service={0}", AmazonUrlEncode(Service));
                    sw.Write("&Version={0}", AmazonUrlEncode(Version));
                    sw.Write("&Operation={0}", AmazonUrlEncode(Operation));
                    sw.Write("&ContentType={0}", AmazonUrlEncode(ContentType));
                    sw.Write("&AWSAccessKeyId={0}", AmazonUrlEncode(SubscriptionId));
                    sw.Write("&SearchIndex={0}", AmazonUrlEncode(SearchIndex));
                    if (!string.IsNullOrEmpty(artist))
                    {
                        sw.Write("&Artist={0}", AmazonUrlEncode(artist));
                    }
                    if (!string.IsNullOrEmpty(album))
                    {
                        sw.Write("&Title={0}", AmazonUrlEncode(album));
                    }
                    sw.Write("&ResponseGroup={0}", AmazonUrlEncode(ResponseGroup));
                    // The invariant culture and the fixed pattern keep the timestamp in the
                    // yyyy-MM-ddTHH:mm:ssZ form whatever the user's locale, and UtcNow matches the
                    // literal Z suffix.
                    sw.Write("&Timestamp={0}", AmazonUrlEncode(System.DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)));

                    sw.Flush();
                    return AmazonAppendSignature(sw.ToString(), SubscriptionId, SecretAccessKey);
                }
            }
        }

        // ソース独自の外部サービス関連。
        private class TocAlbumMedia
        {
            /// <summary>
            /// Plain holder that pairs a TOC string with an album ID and a media number; the
            /// constructor only copies its three arguments into these public fields.
            /// </summary>
            public string Toc;
            public string AlbumID;
            public int MediaNum;

            public TocAlbumMedia(string toc, string albumID, int mediaNum)
            {
                Toc = toc;
                AlbumID = albumID;
                MediaNum = mediaNum;
            }
        }

        // ソース独自の外部サービス関連。
        private class LookupAlbumDisplayItem
        {
            /// <summary>
            /// Tocs starts with the single TOC given to the constructor; because it is a list,
            /// further TOCs can be added to the same album entry.
            /// </summary>
            public List<string> Tocs;
            public string Title;
            public string AlbumID;
            public LookupAlbumDisplayItem(string toc, string title, string albumID)
            {
                Tocs = new List<string>();
                Tocs.Add(toc);
                Title = title;
                AlbumID = albumID;
            }
        }

        // スキャン後に起動するイベントデータのクラス

        private class HDDScan : EventArgs
        {
            /// <summary>
            /// With the constructor private, the only HDDScan that exists is _Singleton, which is
            /// created during type initialization.
            /// </summary>
            private HDDScan()
            {
            }
            /// <summary>
            /// Hides EventArgs.Empty with new, so HDDScan.Empty returns the HDDScan singleton,
            /// typed as EventArgs, instead of the shared base instance. A receiver can recognise
            /// the scan notification by checking the argument's type or comparing it with this
            /// reference.
            /// </summary>
            static public new EventArgs Empty
            {
                get
                {
                    return _Singleton;
                }
            }
            static readonly private HDDScan _Singleton = new MainFrameForm.HDDScan();
        }

        // リストビュー

        private void RefreshFileListView()
        {
            // Rebuilds the grid from a fresh copy of _dbMaster.FilteredView and then tries to
            // scroll back to the song that was at the top. Row selection changes stay locked from
            // here until the new table, display mode, sort and columns are in place. The top row's
            // identity is captured first because replacing DataSource discards the old rows.
            fileListDataGridView.LockRowSelectionChangingState();

            uint targetId = 0;
            string songId = null;
            int listSongId = 0;
            // FirstDisplayedScrollingRowIndex is -1 when no row is shown, as in an empty grid;
            // then no anchor is recorded, and targetId, songId and listSongId keep 0, null and 0.
            int rowIndex = fileListDataGridView.FirstDisplayedScrollingRowIndex;

            if (rowIndex >= 0)
            {
                // Any failure while reading the anchor, such as a missing column or a cell value
                // that does not cast, is swallowed. The values already assigned are kept.
                try
                {
                    DataGridViewRow row = fileListDataGridView.Rows[rowIndex];
                    targetId = fileListDataGridView.NowTargetID;
                    songId = (string)row.Cells["SONG_ID"].Value;
                    listSongId = (int)row.Cells["LISTSONG_ID"].Value;
                }
                catch
                {
                }
            }

            // The column layout is read before the data source swap so that SetDisplayedColumnInfo
            // can reapply it afterwards.
            List<DisplayItemInfo> displayedColumns = GetDisplayedColumnInfo();

            if (fileListDataGridView.DataSource == null)
            {
                // ToTable copies the view's current rows into a new DataTable, so the grid shows a
                // snapshot rather than a live view of the filter.
                fileListDataGridView.DataSource = _dbMaster.FilteredView.ToTable();
            }
            else
            {
                // The previous snapshot is disposed before the grid receives the new one. The as
                // cast skips disposal when the current source is not a DataTable.
                DataTable oldTable = fileListDataGridView.DataSource as DataTable;
                if (oldTable != null)
                {
                    oldTable.Dispose();
                }
                fileListDataGridView.DataSource = _dbMaster.FilteredView.ToTable();
            }

            // The display mode comes from two questions: is a target selected, and is a playlist
            // named on that side. For example, a selected target with an empty TargetPlaylistName
            // gives TARGET, and no target with PlaylistName "A" gives MASTER_PLAYLIST.
            if (!_dbMaster.IsTargetSelected)
            {
                if (_dbMaster.PlaylistName == string.Empty)
                {
                    fileListDataGridView.DisplayMode = DISPLAY_MODE.MASTER;
                }
                else
                {
                    fileListDataGridView.DisplayMode = DISPLAY_MODE.MASTER_PLAYLIST;
                }
            }
            else if (_dbMaster.TargetPlaylistName == string.Empty)
            {
                fileListDataGridView.DisplayMode = DISPLAY_MODE.TARGET;
            }
            else
            {
                fileListDataGridView.DisplayMode = DISPLAY_MODE.TARGET_PLAYLIST;
            }

            DataGridViewColumn importFolderColumn = fileListDataGridView.Columns["IMPORT_FOLDER"];
            // The new table must contain an IMPORT_FOLDER column: if it is missing, the lookup
            // above returns null and this access throws.
            importFolderColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopRight;

            UpdateNowTargetIdForFileListView();
            SetSortedColumnToFileList();
            SetDisplayedColumnInfo(displayedColumns);

            // These two calls close the LockRowSelectionChangingState call at the top and must
            // come after every change made to the grid above.
            fileListDataGridView.RollbackRowSelectionChangingState();
            fileListDataGridView.UnlockRowSelectionChangingState();

            try
            {
                // The scroll position is restored only when the selected tree node did not change;
                // after a node change the grid keeps the position the new data gives it. A result
                // below 0 from GetRowIndexBySongId leaves the scroll alone, and exceptions are
                // swallowed so that a failed restore does not stop the rest of the refresh.
                if (!IsSelectedNodeChanged)
                {
                    rowIndex = fileListDataGridView.GetRowIndexBySongId(targetId, songId, listSongId, true);
                    if (rowIndex >= 0)
                    {
                        fileListDataGridView.FirstDisplayedScrollingRowIndex = rowIndex;
                    }
                }
            }
            catch
            {
            }

            UpdatePlayerPanelDisplayForChangeFilteredView();
            UpdateNumberOfFilesDisplay(false);
            IsUpdateNumberOfFilesDisplay = true;
            // The button check queries T_SONG_MASTER directly rather than the filtered grid, so
            // the button reflects every song and not just the rows shown.
            UpdateLassoBackAnalysisButtonEnebled();
        }

        /// <summary>
        /// Returns one ListBoxAMGRequestState per distinct name, summarising the colStat status of
        /// every T_SONG_MASTER row whose colName matches that name. The dictionary and the row
        /// matching use the same comparer, so names it treats as equal share one entry. An empty
        /// names list returns an empty dictionary without touching the table.
        /// </summary>
        private Dictionary<string, ListBoxAMGRequestState> GetLookupState(IList<string> names, string colName, string colStat)
        {
            // IgnoreKanaType and IgnoreWidth make hiragana and katakana forms, and full-width and
            // half-width forms of the same text, compare equal, in addition to ignoring case.
            CustomComparer comparer = new CustomComparer(CompareOptions.IgnoreCase | CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth);
            Dictionary<string, ListBoxAMGRequestState> result = new Dictionary<string, ListBoxAMGRequestState>(comparer);

            if (names.Count < 1)
            {
                return result;
            }

            using (DataView dv = new DataView())
            {
                dv.Table = _dbMaster.GetTable("T_SONG_MASTER");
                // Sorting on colName is what dv.Find searches by, and it keeps rows with equal
                // names next to each other in view order.
                dv.Sort = colName;

                foreach (string name in names)
                {
                    // A name already summarised, possibly under another spelling the comparer
                    // treats as equal, is skipped, so the first spelling found in names becomes
                    // the key.
                    if (result.ContainsKey(name))
                    {
                        continue;
                    }

                    int finishedCount = 0;
                    int noDataCount = 0;
                    int notYetCount = 0;

                    // Starts at the row Find returns and walks forward while the row's name still
                    // matches under the comparer, stopping at the first row that does not. Find
                    // returns -1 when nothing matches, which fails the loop test at once and
                    // leaves all three counts at 0.
                    for (int index = dv.Find(name); 0 <= index && index < dv.Count; index++)
                    {
                        DataRow row = dv[index].Row;
                        if (!comparer.Equals(name, (string)row[colName]))
                        {
                            break;
                        }

                        // A null status counts as 0. For each row, state 2 counts as finished and
                        // state 3 as no data; any other state falls back to the track status,
                        // where 0 or 2 counts as not yet and anything else as no data.
                        int state = 0;
                        int trackState = 0;
                        if (!row.IsNull(colStat))
                        {
                            state = (int)row[colStat];
                        }
                        if (!row.IsNull("_AMG_TRK_STS"))
                        {
                            trackState = (int)row["_AMG_TRK_STS"];
                        }

                        switch (state)
                        {
                            case 2:
                                finishedCount++;
                                break;
                            case 3:
                                noDataCount++;
                                break;
                            default:
                                if (trackState == 0 || trackState == 2)
                                {
                                    notYetCount++;
                                }
                                else
                                {
                                    noDataCount++;
                                }
                                break;
                        }
                    }

                    // Finished and NoData require every matched row to fall into that one
                    // category. NotYet covers rows that are all not yet, and also names with no
                    // matching rows at all. Any mix falls to NoFinished. Example: counts of
                    // finished 2, noData 0 and notYet 1 give NoFinished, while 0, 0 and 0 give
                    // NotYet.
                    ListBoxAMGRequestState lookupState;
                    if (0 < finishedCount && noDataCount == 0 && notYetCount == 0)
                    {
                        lookupState = ListBoxAMGRequestState.Finished;
                    }
                    else if (0 < noDataCount && finishedCount == 0 && notYetCount == 0)
                    {
                        lookupState = ListBoxAMGRequestState.NoData;
                    }
                    else if (finishedCount == 0 && noDataCount == 0)
                    {
                        lookupState = ListBoxAMGRequestState.NotYet;
                    }
                    else
                    {
                        lookupState = ListBoxAMGRequestState.NoFinished;
                    }
                    result.Add(name, lookupState);
                }
            }

            return result;
        }

        /// <summary>
        /// The artist and album wrappers differ only in the name and status columns they pass; both
        /// still fall back on the track status column.
        /// </summary>
        private Dictionary<string, ListBoxAMGRequestState> GetArtistLookupState(IList<string> names)
        {
            return GetLookupState(names, "ARTIST_NAME", "_AMG_ART_STS");
        }

        private Dictionary<string, ListBoxAMGRequestState> GetAlbumLookupState(IList<string> names)
        {
            return GetLookupState(names, "ALBUM_NAME", "_AMG_ALB_STS");
        }

        private void RefreshArtistList()
        {
            RefreshArtistList(false);
        }

        /// <summary>
        /// Refills artistListBox from _dbMaster.ArtistNames, tagging each item with its lookup
        /// state, and tries to keep the previous selection and scroll position. The selection comes
        /// from _dbMaster's selected artists or, if there are none, from the items currently
        /// selected in the box. Names are matched through ToUpper, so "abc" reselects "ABC". With
        /// isReset true, topIndex is 0 but selectedNames stays empty, so neither selection branch
        /// below runs and _dbMaster's selection is left untouched.
        /// </summary>
        private void RefreshArtistList(bool isReset)
        {
            IList<string> artistNames = _dbMaster.ArtistNames;
            int topIndex = -1;
            Dictionary<string, string> selectedNames = new Dictionary<string, string>();

            if (isReset)
            {
                if (artistListBox.Items.Count > 0)
                {
                    topIndex = 0;
                }
            }
            else
            {
                if (artistListBox.Items.Count > 0)
                {
                    topIndex = artistListBox.TopIndex;
                }
                foreach (string name in _dbMaster.GetSelectedArtists())
                {
                    selectedNames.Add(name.ToUpper(), name);
                }
                if (selectedNames.Count == 0)
                {
                    foreach (IxdavoMultiSelectableListBoxItemData item in artistListBox.SelectedItems)
                    {
                        selectedNames.Add(item.Text.ToUpper(), item.Text);
                    }
                }
            }

            // Selection notification is switched off while the items are cleared, re-added and
            // reselected, and switched back on only after _dbMaster has been updated. This way the
            // control is told not to report the intermediate empty and partial selections.
            artistListBox.BeginUpdate();
            artistListBox.AllowSelectedEventNotify = false;
            artistListBox.ClearItems();

            bool isSelected = false;
            Dictionary<string, ListBoxAMGRequestState> lookupStates = GetArtistLookupState(artistNames);
            foreach (string name in artistNames)
            {
                // lookupStates was built from these same names with a comparer-backed dictionary,
                // so the indexer finds an entry for each name.
                IxdavoMultiSelectableListBoxItemData item = new IxdavoMultiSelectableListBoxItemData(name, (int)lookupStates[name]);
                int index = artistListBox.Items.Add(item);
                if (selectedNames.ContainsKey(name.ToUpper()))
                {
                    artistListBox.SelectedIndices.Add(index);
                    isSelected = true;
                }
            }

            // There are two outcomes. If something was meant to be selected but none of those
            // names exist any more, the selection is cleared in both the box and _dbMaster. If at
            // least one name survived, the survivors are written back to _dbMaster and the old
            // scroll position is restored. When nothing was selected before, neither branch runs.
            if (selectedNames.Count != 0 && !isSelected)
            {
                artistListBox.SelectedIndices.Clear();
                _dbMaster.SelectArtists(null);
            }
            else if (isSelected)
            {
                int count = artistListBox.SelectedItems.Count;
                string[] selectedArtists = new string[count];
                for (int i = 0; i < count; i++)
                {
                    selectedArtists[i] = ((IxdavoMultiSelectableListBoxItemData)artistListBox.SelectedItems[i]).Text;
                }
                // The scroll position is restored only while topIndex still fits the rebuilt list;
                // for example, an old top of 40 is kept only if the list now has more than 40
                // items.
                if (artistListBox.Items.Count > topIndex)
                {
                    artistListBox.TopIndex = topIndex;
                }
                _dbMaster.SelectArtists(selectedArtists);
            }

            artistListBox.AllowSelectedEventNotify = true;
            artistListBox.EndUpdate();
            UpdateIsAllArtistAlbumSelected();
        }

        private bool RefreshAlbumList()
        {
            return RefreshAlbumList(false);
        }

        /// <summary>
        /// Mirrors RefreshArtistList(bool) for albumListBox, _dbMaster.AlbumNames and the album
        /// selection, with the same ToUpper matching and the same clear-or-restore outcomes.
        /// </summary>
        private bool RefreshAlbumList(bool isReset)
        {
            bool result = false;
            IList<string> albumNames = _dbMaster.AlbumNames;
            int topIndex = -1;
            Dictionary<string, string> selectedNames = new Dictionary<string, string>();

            if (isReset)
            {
                if (albumListBox.Items.Count > 0)
                {
                    topIndex = 0;
                }
            }
            else
            {
                if (albumListBox.Items.Count > 0)
                {
                    topIndex = albumListBox.TopIndex;
                }
                foreach (string name in _dbMaster.GetSelectedAlbums())
                {
                    selectedNames.Add(name.ToUpper(), name);
                }
                if (selectedNames.Count == 0)
                {
                    foreach (IxdavoMultiSelectableListBoxItemData item in albumListBox.SelectedItems)
                    {
                        selectedNames.Add(item.Text.ToUpper(), item.Text);
                    }
                }
            }

            albumListBox.BeginUpdate();
            albumListBox.AllowSelectedEventNotify = false;
            albumListBox.ClearItems();

            bool isSelected = false;
            Dictionary<string, ListBoxAMGRequestState> lookupStates = GetAlbumLookupState(albumNames);
            foreach (string name in albumNames)
            {
                IxdavoMultiSelectableListBoxItemData item = new IxdavoMultiSelectableListBoxItemData(name, (int)lookupStates[name]);
                int index = albumListBox.Items.Add(item);
                if (selectedNames.ContainsKey(name.ToUpper()))
                {
                    albumListBox.SelectedIndices.Add(index);
                    isSelected = true;
                }
            }

            if (selectedNames.Count != 0 && !isSelected)
            {
                albumListBox.SelectedIndices.Clear();
                _dbMaster.SelectAlbums(null);
            }
            else if (isSelected)
            {
                int count = albumListBox.SelectedItems.Count;
                string[] selectedAlbums = new string[count];
                for (int i = 0; i < count; i++)
                {
                    selectedAlbums[i] = ((IxdavoMultiSelectableListBoxItemData)albumListBox.SelectedItems[i]).Text;
                }
                if (albumListBox.Items.Count > topIndex)
                {
                    albumListBox.TopIndex = topIndex;
                }
                _dbMaster.SelectAlbums(selectedAlbums);
            }

            albumListBox.AllowSelectedEventNotify = true;
            albumListBox.EndUpdate();
            UpdateIsAllArtistAlbumSelected();
            return result;
        }

        private void RefreshTargetView(string selectPlaylistName)
        {
        }

        /// <summary>
        /// Clicking a header focuses its list. The album and artist headers also select every item,
        /// and the file list header scrolls to the first row. The row count check is needed because
        /// setting FirstDisplayedScrollingRowIndex to 0 on a grid with no rows throws.
        /// </summary>
        private void headerStrip_Click(object sender, EventArgs e)
        {
            if (sender.Equals(headerStrip_Album))
            {
                albumListBox.Select();
                albumListBox.SelectAll();
                return;
            }
            if (sender.Equals(headerStrip_Artist))
            {
                artistListBox.Select();
                artistListBox.SelectAll();
                return;
            }
            if (sender.Equals(headerStrip_FileList))
            {
                fileListDataGridView.Select();
                if (fileListDataGridView.Rows.Count != 0)
                {
                    fileListDataGridView.FirstDisplayedScrollingRowIndex = 0;
                }
            }
        }

        /// <summary>
        /// The handlers from here through contextMenu_ArtistAlbum_LookupSong_Click each pass sender
        /// and arguments unchanged to a method of matching name, where the behaviour lives.
        /// </summary>
        private void EachViewQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            EachViewQueryContinueDrag_EventHandler(sender, e);
        }

        private void Playback_DoubleClick(object sender, EventArgs e)
        {
            Playback_DoubleClick_EventHandler(sender, e);
        }

        private void fileListContext_Favarite_Click(object sender, EventArgs e)
        {
            FileListContext_Favarite_Click_EventHandler(sender, e);
        }

        private void syncExcuteButton_Click(object sender, EventArgs e)
        {
            SyncExcuteButton_Click_EventHandler(sender, e);
        }

        private void playerPanel_ButtonForward_Click(object sender, EventArgs e)
        {
            PlayerPanel_ButtonForward_Click_EventHandler(sender, e);
        }

        private void playerPanel_ButtonBackward_Click(object sender, EventArgs e)
        {
            PlayerPanel_ButtonBackward_Click_EventHandler(sender, e);
        }

        private void playerPanel_ButtonPlayPause_MouseUp(object sender, MouseEventArgs e)
        {
            PlayerPanel_ButtonPlayPause_MouseUp_EventHandler(sender, e);
        }

        private void searchBar_SelectItemList_MouseDown(object sender, MouseEventArgs e)
        {
            SearchBar_SelectItemList_MouseDown_EventHandler(sender, e);
        }

        private void searchBar_SearchText_TextChanged(object sender, EventArgs e)
        {
            SearchBar_SearchText_TextChanged_EventHandler(sender, e);
        }

        private void buttonShowSong_Click(object sender, EventArgs e)
        {
            BbuttonShowSong_Click_EventHandler(sender, e);
        }

        private void playerPanel_Volume_OnVolumeChanged(object sender, VolumeChangedEvent volumeChanged)
        {
            PlayerPanel_Volume_OnVolumeChanged_EventHandler(sender, volumeChanged);
        }

        private void playerPanel_Volume_MuteChanged(object sender, VolumeMuteEventArgs e)
        {
            PlayerPanel_Volume_MuteChanged_EventHandler(sender, e);
        }

        private void playerPanel_TimeBar_OnChangedClimaxPlaybackTime(object sender, ChangedClimaxPlaybackTimeEventArgs e)
        {
            PlayerPanel_TimeBar_OnChangedClimaxPlaybackTime_EventHandler(sender, e);
        }

        private void playerPanel_TimeBar_OnClimaxArrowButtonHovered(object sender, ClimaxPositionGaugeHoverEventArgs e)
        {
            PlayerPanel_TimeBar_OnClimaxArrowButtonHovered_EventHandler(sender, e);
        }

        private void playerPanel_TimeBar_OnChangedClimaxTime(object sender, ChangedClimaxTimeEventArgs e)
        {
            PlayerPanel_TimeBar_OnChangedClimaxTime_EventHandler(sender, e);
        }

        private void playerPanel_TimeBar_OnDragTimeBarChanged(object sender, DragTimeBarEventArgs e)
        {
            PlayerPanel_TimeBar_OnDragTimeBarChanged_EventHandler(sender, e);
        }

        private void playerPanel_AlbumArt_DragDrop(object sender, DragEventArgs e)
        {
            PlayerPanel_AlbumArt_DragDrop_EventHandler(sender, e);
        }

        private void playerPanel_AlbumArt_DragEnter(object sender, DragEventArgs e)
        {
            PlayerPanel_AlbumArt_DragEnter_EventHandler(sender, e);
        }

        private void playerPanel_AlbumArt_AlbumArtChange(object sender, EventArgs e)
        {
            PlayerPanel_AlbumArt__AlbumArtChange_EventHandler(sender, e);
        }

        private void playerPanel_ButtonZapPlaybackChange_CheckedChange(object sender, EventArgs e)
        {
            playerPanel_ButtonZapPlaybackChange_CheckedChange_EventHandler(sender, e);
        }

        private void searchBar_DeleteButton_Click(object sender, EventArgs e)
        {
            SearchBar_DeleteButton_Click_EventHandler(sender, e);
        }

        private void fileListDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            FileListDataGridView_CellDoubleClick_EventHandler(sender, e);
        }

        private void fileListDataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            FileListDataGridView_CellMouseDown_EventHandler(sender, e);
        }

        private void fileListDataGridView_DragOver(object sender, DragEventArgs e)
        {
            FileListDataGridView_DragOver_EventHandler(sender, e);
        }

        private void fileListDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            FileListDataGridView_CellFormatting_EventHandler(sender, e);
        }

        private void fileListDataGridView_DragEnter(object sender, DragEventArgs e)
        {
            FileListDataGridView_DragEnter_EventHandler(sender, e);
        }

        private void fileListDataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            FileListDataGridView_KeyDown_EventHadler(sender, e);
        }

        private void fileListDataGridView_OnColumnSorted(object sender, EventArgs e)
        {
            FileListDataGridView_OnColumnSorted_EventHandler(sender, e);
        }

        private void fileListDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            FileListDataGridView_SelectionChanged_EventHandler(sender, e);
        }
        #region "DataGrid Method"

        private void fileListDataGridView_DragDrop(object sender, DragEventArgs e)
        {
            FileListDataGridView_DragDrop_EventHandler(sender, e);
        }
        #endregion

        private void buttonLassoBackAnalysis_Click(object sender, EventArgs e)
        {
            ButtonLassoBackAnalysis_Click_EventHandler(sender, e);
        }

        private void contextMenu_ArtistAlbum_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ContextMenu_ArtistAlbum_Opening_EventHandler(sender, e);
        }

        private void contextMenu_ArtistAlbum_Property_Click(object sender, EventArgs e)
        {
            ContextMenu_ArtistAlbum_Property_Click_EventHandler(sender, e);
        }

        private void contextMenu_ArtistAlbum_LookupSong_Click(object sender, EventArgs e)
        {
            contextMenu_ArtistAlbum_LookupSong_Click_EventHandler(sender, e);
        }

        /// <summary>
        /// 解析ボタンの enable の状態を未解析の曲の有無で更新する
        /// </summary>
        private void UpdateLassoBackAnalysisButtonEnebled()
        {
            bool enabled = false;

            // The filter matches only rows whose _AMG_TRK_STS equals 0. A null status does not
            // satisfy the filter expression, so rows that were never given a status do not enable
            // the button.
            using (DataView dv = new DataView())
            {
                dv.Table = _dbMaster.GetTable("T_SONG_MASTER");
                dv.RowFilter = string.Format("_AMG_TRK_STS = 0");
                dv.Sort = string.Empty;

                if (dv.Count > 0)
                {
                    enabled = true;
                }
            }

            // いちいち更新すると無限ループしてclimaxWindowが出てこなくなる可能性があるので安全策をとる
            if (buttonLassoBackAnalysis.Enabled != enabled)
            {
                buttonLassoBackAnalysis.Enabled = enabled;
            }
        }

        /// <summary>
        /// Returns true only when the target's RegisterdProduct equals
        /// ManagedPathContext.RegisterdProductForDevice under ordinal string comparison, so a
        /// difference in letter case, such as "abc" versus "ABC", counts as not registered.
        /// </summary>
        private bool IsRegisterdProduct(ITargetDevice target)
        {
            string usbVid = GetTargetExtendInfo(target).RegisterdProduct;

            if (usbVid != ManagedPathContext.RegisterdProductForDevice)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This reports progress, then checks the cancel flag under lock. When cancel is set and OnConfirmSyncAbortShowDialog
        /// exists, OnConfirmSyncAbortShowDialog is invoked on its owning thread if needed. The worker then blocks on the wait
        /// handle until it is signalled, and re-reads the flag, so a cancel that is withdrawn
        /// during the wait lets the sync continue.
        /// </summary>
        private bool ReportSyncProgress(int now, int max)
        {
            bool isContinue = true;

            SyncProcWorkerThreadProgressResult p = new SyncProcWorkerThreadProgressResult();
            p.Now = now;
            p.Max = max;
            // now is passed as the progress percentage exactly as given, without scaling against
            // max; the real position and total travel in the SyncProcWorkerThreadProgressResult.
            backgroundWorkerSync.ReportProgress(now, p);
            lock (this)
            {
                if (_syncCancel == true)
                {
                    isContinue = false;
                }
            }
            if (isContinue == false && OnConfirmSyncAbortShowDialog != null)
            {
                // Target is the object the delegate was bound to. When it is a control owned by
                // another thread, BeginInvoke queues the dialog there and returns at once, so this
                // worker reaches the wait while the dialog is open. A static method, a target that
                // is not ISynchronizeInvoke, or a call already on the right thread runs the
                // delegate directly before waiting.
                ISynchronizeInvoke isync = OnConfirmSyncAbortShowDialog.Target as ISynchronizeInvoke;
                if (isync != null && isync.InvokeRequired)
                {
                    isync.BeginInvoke(OnConfirmSyncAbortShowDialog, (object[])null);
                }
                else
                {
                    OnConfirmSyncAbortShowDialog();
                }
                // This waits with no timeout. Whatever OnConfirmSyncAbortShowDialog starts must eventually set
                // _syncConfirmSyncStopWaitHandle, or the sync worker never returns.
                _syncConfirmSyncStopWaitHandle.WaitOne();
                lock (this)
                {
                    if (_syncCancel == true)
                    {
                        isContinue = false;
                    }
                    else
                    {
                        isContinue = true;
                    }
                }
            }
            return isContinue;
        }



        private sealed class FileSyncProblemHandler
        {
            // Fileコピーのエラーコールバック
            public MainFrameForm owner;
            /// <summary>
            /// Held in a field so that the ref call in Handle can change it; any change is seen by
            /// every later Handle call on the same instance.
            /// </summary>
            public Common.ConfirmOverwriteState syncConfirmOverwriteState;
            public TrnasSettingNotTrnas caseOfNotTransferedSettting;


            /// <summary>
            /// Maps each problem to an answer. WriteDenied and PassNotExist are skipped, and
            /// FileExist either follows the latest-file rule or asks. CantCreateDirectory and
            /// Unknown go to SyncConfirmWriteError, and IOExceptionError goes to
            /// SyncIOExceptionError with the exception's message. Any unlisted problem returns
            /// (FileSyncAnswer)(-1), the same marker that AutoAnswerFileSyncProblem starts from.
            /// </summary>
            public FileSyncAnswer Handle(FileSyncProblem probrem, string fileRead, string fileWrite, Exception ex)
            {
                switch (probrem)
                {
                    case FileSyncProblem.WriteDenied:
                        return FileSyncAnswer.Skip;
                    case FileSyncProblem.FileExist:
                        // 比較結果が TrnasSettingOverrideFile だったので最新上書き処理
                        if (syncConfirmOverwriteState == Common.ConfirmOverwriteState.LatestOverwrite)
                        {
                            bool isOverwrite;
                            try
                            {
                                FileInfo readInfo = new FileInfo(fileRead);
                                FileInfo writeInfo = new FileInfo(fileWrite);
                                DateTime readTime = readInfo.LastWriteTime;
                                DateTime writeTime = writeInfo.LastWriteTime;

                                // Overwrites only when the destination is strictly older than the
                                // source. Equal timestamps, down to the tick, or a newer
                                // destination give Skip.
                                if (writeTime.Ticks < readTime.Ticks)
                                {
                                    isOverwrite = true;
                                }
                                else
                                {
                                    isOverwrite = false;
                                }
                            }
                            catch (Exception ex2)
                            {
                                // If either file's time cannot be read, the problem is reported as
                                // a write error on the destination, using the exception raised
                                // here rather than the one passed in.
                                return owner.SyncConfirmWriteError(fileWrite, caseOfNotTransferedSettting, ex2);
                            }

                            if (isOverwrite == true)
                            {
                                return FileSyncAnswer.Overwrite;
                            }
                            else
                            {
                                return FileSyncAnswer.Skip;
                            }
                        }

                        // Any other overwrite setting asks owner, which receives the setting by
                        // ref and can change it for the files that follow.
                        return owner.SyncConfirmOverwrite(fileRead, ref syncConfirmOverwriteState);
                    case FileSyncProblem.CantCreateDirectory:
                    case FileSyncProblem.Unknown:
                        return owner.SyncConfirmWriteError(fileWrite, caseOfNotTransferedSettting, ex);
                    case FileSyncProblem.PassNotExist:
                        return FileSyncAnswer.Skip;
                    case FileSyncProblem.Deleting:
                        // Retry lets the sync delete the device file of a song the target no longer holds.
                        return FileSyncAnswer.Retry;
                    case FileSyncProblem.IOExceptionError:
                        return owner.SyncIOExceptionError(ex.Message);
                    default:
                        return unchecked((FileSyncAnswer)(-1));
                }
            }
        }

        /// <summary>
        /// Answers copy problems without asking anyone: an existing file is always overwritten, and
        /// every other problem, listed or not, is skipped. Unlike Handle, it needs no owner or
        /// settings. Every case assigns answer, so the initial (FileSyncAnswer)(-1) is never
        /// returned.
        /// </summary>
        private static FileSyncAnswer AutoAnswerFileSyncProblem(FileSyncProblem type, string readFile, string writeFile, Exception exception)
        {

            FileSyncAnswer answer = unchecked((FileSyncAnswer)(-1)); // 不正

            switch (type)
            {
                case FileSyncProblem.WriteDenied:
                case FileSyncProblem.NullPath:
                    answer = FileSyncAnswer.Skip;
                    break;

                case FileSyncProblem.FileExist:
                    answer = FileSyncAnswer.Overwrite;
                    break;

                default:
                    answer = FileSyncAnswer.Skip;
                    break;
            }

            return answer;

        }
    }
}
