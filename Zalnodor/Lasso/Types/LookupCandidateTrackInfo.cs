/*
 * Holds one song's TrackLookup result together with the key of the candidate currently chosen for
 * it. The identifying and name fields are fixed at construction, while the selected key can
 * change. Assigning SelectedKeyID marks the selection as user-changed, and after that
 * SetDefaultSelectionKey no longer overwrites it.
 */
namespace Zalnodor.Lasso.Types
{
    /// <summary>
    /// 曲ごとのTrackLookup結果と、選択中の候補
    /// </summary>
    public class LookupCandidateTrackInfo
    {
        public readonly int GroupID;
        public readonly string SongID;
        public readonly string TrackID;
        public readonly string TrackName;
        public readonly string ArtsitID;
        public readonly string ArtistName;
        public readonly string TrackKeyName;
        public readonly string ArtistKeyName;
        public readonly string MetaTrackName;
        public readonly string MetaArtistName;

        /// <summary>
        /// Starts as the key given to the constructor; that initial value does not count as a user
        /// change.
        /// </summary>
        private string selectedKeyID;
        private bool isSelectionChanged = false;

        public LookupCandidateTrackInfo(int groupId, string songId, string selectedKeyId, string trackName, string artistName, string trackId,
            string artistId, string trackKeyName, string artistKeyName, string metaTrackName, string metaArtistName)
        {
            GroupID = groupId;
            SongID = songId;
            selectedKeyID = selectedKeyId;
            TrackName = trackName;
            ArtistName = artistName;
            TrackID = trackId;
            ArtsitID = artistId;
            TrackKeyName = trackKeyName;
            ArtistKeyName = artistKeyName;
            MetaTrackName = metaTrackName;
            MetaArtistName = metaArtistName;
        }

        /// <summary>
        /// ユーザーが選んだ候補のキー。設定するとIsSelectionChangedになる。
        /// </summary>
        public string SelectedKeyID
        {
            get { return selectedKeyID; }
            set
            {
                // Any assignment sets the flag, even one that repeats the current key, and nothing
                // in this class clears it again.
                selectedKeyID = value;
                isSelectionChanged = true;
            }
        }

        public bool IsSelectionChanged
        {
            get { return isSelectionChanged; }
        }

        /// <summary>
        /// ユーザーがまだ選んでいなければ、既定の候補を選択中にする。
        /// </summary>
        public void SetDefaultSelectionKey(string keyId)
        {
            // Default keys apply only until the first assignment through SelectedKeyID; after that
            // they are ignored.
            if (!isSelectionChanged)
            {
                selectedKeyID = keyId;
            }
        }
    }
}
