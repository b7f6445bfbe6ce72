/*
 * Carries one candidate song returned by a lookup: IDs, names and track details as read-only
 * strings, the duration as an integer, and a settable InternalConfidence score used for ranking.
 * CompareTo orders candidates by that score in descending order, so sorting a List of them with
 * the default comparer puts the highest-scoring candidate first. Every field except the score is
 * fixed by the constructor.
 */
using System;

namespace Zalnodor.Lasso.Types
{
    /// <summary>
    /// 候補曲の情報。InternalConfidenceの高い順に並ぶ。
    /// </summary>
    public class LookupSongInfo : IComparable<LookupSongInfo>
    {
        public readonly string KeyID;
        public readonly string TrackID;
        public readonly string ArtsitID;
        public readonly string AlbumID;
        public readonly string GenreCode;
        public readonly string ComposerID;
        public readonly string AlbumArtistID;
        public readonly string SongName;
        public readonly string AlbumName;
        public readonly string ArtistName;
        public readonly string GenreName;
        public readonly string TrackNo;
        public readonly string Year;
        public readonly string Publisher;
        public readonly string DiscNumber;
        public readonly string NumOfTracks;
        public readonly string ComposerName;
        public readonly string AlbumArtistName;
        public readonly string ComposerNames;
        public readonly int Duration;
        public readonly string TrackKeyName;
        public readonly string ArtistKeyName;

        /// <summary>
        /// 候補の順位付けに使う得点
        /// </summary>
        public int InternalConfidence { get; set; }

        public LookupSongInfo(string keyId, string trackId, string artistId, string albumId, string genreCode, string composerId, string albumArtistId,
            string songName, string albumName, string artistName, string genreName, string trackNo, string year, string publisher,
            string discNumber, string numOfTracks, string composerName, string albumArtistName, string composerNames,
            int duration, string trackKeyName, string artistKeyName)
        {
            KeyID = keyId;
            TrackID = trackId;
            ArtsitID = artistId;
            AlbumID = albumId;
            GenreCode = genreCode;
            ComposerID = composerId;
            AlbumArtistID = albumArtistId;
            SongName = songName;
            AlbumName = albumName;
            ArtistName = artistName;
            GenreName = genreName;
            TrackNo = trackNo;
            Year = year;
            Publisher = publisher;
            DiscNumber = discNumber;
            NumOfTracks = numOfTracks;
            ComposerName = composerName;
            AlbumArtistName = albumArtistName;
            ComposerNames = composerNames;
            Duration = duration;
            TrackKeyName = trackKeyName;
            ArtistKeyName = artistKeyName;
        }

        /// <summary>
        /// 得点の高いものが先。
        /// </summary>
        public int CompareTo(LookupSongInfo other)
        {
            // Compares other against this rather than this against other, which reverses the
            // natural order; e.g. with scores 80 and 50, for this=50 and other=80,
            // 80.CompareTo(50) is positive, so 50 sorts after 80. Equal scores compare as 0, and
            // List.Sort does not keep the original order of such ties.
            return other.InternalConfidence.CompareTo(InternalConfidence);
        }
    }
}
