/*
 * Keeps one LookupCandidateTrackInfo per song ID in a dictionary. AddTrackInfo builds a fresh
 * entry and replaces any existing one for that ID, which also discards that entry's
 * selection-changed state. GetTrackInfo returns null for a null or unknown ID.
 */
using System.Collections.Generic;

namespace Zalnodor.Lasso.Types
{
    /// <summary>
    /// 曲IDごとのLookupCandidateTrackInfoの管理
    /// </summary>
    public class LookupCandidateTrackInfoManager
    {
        private Dictionary<string, LookupCandidateTrackInfo> dict = new Dictionary<string, LookupCandidateTrackInfo>();

        public LookupCandidateTrackInfo GetTrackInfo(string songId)
        {
            LookupCandidateTrackInfo info;
            return songId != null && dict.TryGetValue(songId, out info) ? info : null;
        }

        /// <summary>
        /// 曲の情報を登録する。同じ曲IDは置き換える。
        /// </summary>
        public void AddTrackInfo(int groupId, string songId, string selectedKeyId, string amgTrackName, string amgArtistName, string amgTrackId,
            string amgArtistId, string trackKeyName, string artistKeyName, string metaTrackName, string metaArtistName)
        {
            // The Dictionary indexer throws ArgumentNullException for a null songId.
            dict[songId] = new LookupCandidateTrackInfo(groupId, songId, selectedKeyId, amgTrackName, amgArtistName, amgTrackId,
                amgArtistId, trackKeyName, artistKeyName, metaTrackName, metaArtistName);
        }

        public Dictionary<string, LookupCandidateTrackInfo> GetTrackInfoList()
        {
            // Returns the live dictionary rather than a copy, so changes made through it act on
            // this manager directly.
            return dict;
        }

        public void Clear()
        {
            dict.Clear();
        }
    }
}
