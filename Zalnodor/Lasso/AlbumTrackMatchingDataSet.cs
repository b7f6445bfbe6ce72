/*
 * Gathers local song rows, per-song track XML and album XML responses into related DataTables,
 * then scores each song against each track of each candidate album. For each song and album it
 * keeps the best track whose score reaches the threshold. SetTrack only updates rows that AddSong
 * created, and ExecMatching only scores songs already in TblSongTrack, so songs go in before their
 * track data and before any album response. SetAlbumTrackResponse runs ExecMatching itself
 * whenever it adds album tracks, then removes every album that matched no song from all album
 * tables. TblAlbumPoint derives each album's total and average score from the matching rows
 * through a relation.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Xml;

using Zalnodor.Music.Database;

namespace Zalnodor.Lasso
{
    /// <summary>
    /// DataSet holding every table used for matching; the constructor builds the tables and their
    /// relations, and the public methods all work on this shared state, so results build up across
    /// calls until Clear empties them.
    /// </summary>
    public class AlbumTrackMatchingDataSet : System.Data.DataSet
    {
        /// <summary>
        /// Column-name holder: each readonly field's value is the name of the column it stands for,
        /// so the tables, Select filters and expressions all spell column names through one
        /// instance.
        /// </summary>
        public class ConstColName
        {
            /// <summary>
            /// アルバム：アルバムID
            /// </summary>
            public readonly string AlbumID = "AlbumID";
            /// <summary>
            /// 楽曲  ：楽曲ID(例" TT0438899")
            /// </summary>
            public readonly string TrackID = "TrackID";
            /// <summary>
            /// アルバム：アルバム収録楽曲：ID(例" TR0438899")
            /// </summary>
            public readonly string AlbumTrackID = "AlbumTrackID";
            /// <summary>
            /// 楽曲  ：楽曲時間
            /// </summary>
            public readonly string TrackDuration = "TrackDuration";
            /// <summary>
            /// アルバム:アルバム収録時間
            /// </summary>
            public readonly string AlbumTrackDuration = "AlbumTrackDuration";
            /// <summary>
            /// 楽曲情報:楽曲タイトル
            /// </summary>
            public readonly string TrackTitle = "TrackTitle";
            /// <summary>
            /// 楽曲情報:楽曲タイトルのキー
            /// </summary>
            public readonly string TrackKeyTitle = "TrackKeyTitle";
            /// <summary>
            /// アルバム収録情報:楽曲タイトル
            /// </summary>
            public readonly string AlbumTrackTitle = "AlbumTrackTitle";
            /// <summary>
            /// アルバム収録情報:楽曲タイトルのキー
            /// </summary>
            public readonly string AlbumTrackKeyTitle = "AlbumTrackKeyTitle";
            /// <summary>
            /// 楽曲  ：楽曲アーティストID
            /// </summary>
            public readonly string TrackArtistID = "TrackArtistID";
            /// <summary>
            /// 楽曲：アーティスト名
            /// </summary>
            public readonly string TrackArtistName = "TrackArtistName";
            /// <summary>
            /// 楽曲：アーティスト名のキー
            /// </summary>
            public readonly string TrackArtistKeyName = "TrackArtistKeyName";
            /// <summary>
            /// アルバム:アルバム収録楽曲アーティストID
            /// </summary>
            public readonly string AlbumTrackArtistID = "AlbumTrackArtistID";
            /// <summary>
            /// アルバム:アルバム収録楽曲アーティスト名
            /// </summary>
            public readonly string AlbumTrackArtistName = "AlbumTrackArtistName";
            /// <summary>
            /// アルバム:アルバム収録楽曲アーティスト名のキー
            /// </summary>
            public readonly string AlbumTrackArtistKeyName = "AlbumTrackArtistKeyName";
            /// <summary>
            /// アルバム:アルバムアーティストID
            /// </summary>
            public readonly string AlbumArtistID = "AlbumArtistID";
            /// <summary>
            /// アルバム:アルバムアーティスト名
            /// </summary>
            public readonly string AlbumArtistName = "AlbumArtistName";
            /// <summary>
            /// アルバム:アルバムアーティスト名のキー
            /// </summary>
            public readonly string AlbumArtistKeyName = "AlbumArtistKeyName";
            /// <summary>
            /// 楽曲  ：ジャンル
            /// </summary>
            public readonly string TrackGenreCode = "TrackGenreCode";
            /// <summary>
            /// アルバム:アルバム収録楽曲：ジャンル
            /// </summary>
            public readonly string AlbumTrackGenreCode = "AlbumTrackGenreCode";
            /// <summary>
            /// アルバム：アルバム収録楽曲：ディスク番号
            /// </summary>
            public readonly string AlbumDiskNo = "AlbumDiskNo";
            /// <summary>
            /// アルバム：アルバム収録楽曲：トラック番号
            /// </summary>
            public readonly string AlbumTrackNo = "AlbumTrackNo";


            /// <summary>
            /// アルバム：アルバム名
            /// </summary>
            public readonly string AlbumName = "AlbumName";
            /// <summary>
            /// アルバム：アルバム名のキー
            /// </summary>
            public readonly string AlbumKeyName = "AlbumKeyName";

            /// <summary>
            /// アルバム：発売年
            /// </summary>
            public readonly string AlbumReleaseYear = "AlbumReleaseYear";
            /// <summary>
            /// アルバム：発売日
            /// </summary>
            public readonly string AlbumReleaseDate = "AlbumReleaseDate";
            /// <summary>
            /// アルバム：発売元
            /// </summary>
            public readonly string AlbumReleaseName = "AlbumReleaseName";

            /// <summary>
            /// アルバム情報を含むXMLノード
            /// </summary>
            public readonly string AlbumXMLNode = "AlbumXMLNode";
            /// <summary>
            /// アルバム収録楽曲情報を含むXMLノード
            /// </summary>
            public readonly string AlbumTrackXMLNode = "AlbumTrackXMLNode";

            /// <summary>
            /// SONG_ID
            /// </summary>
            public readonly string SONG_ID = "SONG_ID";
            /// <summary>
            /// DURATION
            /// </summary>
            public readonly string DURATION = "DURATION";
            /// <summary>
            /// IMPORT_FOLDER
            /// </summary>
            public readonly string IMPORT_FOLDER = "IMPORT_FOLDER";
            /// <summary>
            /// ALBUM_NAME
            /// </summary>
            public readonly string ALBUM_NAME = "ALBUM_NAME";
            /// <summary>
            /// SONG_NAME
            /// </summary>
            public readonly string SONG_NAME = "SONG_NAME";
            /// <summary>
            /// ALBUM_TRACK
            /// </summary>
            public readonly string ALBUM_TRACK = "ALBUM_TRACK";
            /// <summary>
            /// YEAR
            /// </summary>
            public readonly string YEAR = "YEAR";
            /// <summary>
            /// PUBLISHAR
            /// </summary>
            public readonly string PUBLISHAR = "PUBLISHAR";
            /// <summary>
            /// ARTIST_NAME
            /// </summary>
            public readonly string ARTIST_NAME = "ARTIST_NAME";
            /// <summary>
            /// 楽曲情報を含むXMLノード
            /// </summary>
            public readonly string TrackXML = "TrackXML";

            /// <summary>
            /// Names of the total score column and its separate parts in the matching tables;
            /// Point_Album_Song_TrackNo holds the track-number part after the duration check, and
            /// the duration bonus appears only inside Point.
            /// </summary>
            public readonly string Point = "Point";
            public readonly string Point_Album_Song_Title = "Point_Album_Song_Title";
            public readonly string Point_Album_Song_Album = "Point_Album_Song_Album";
            public readonly string Point_Album_Song_Artist = "Point_Album_Song_Artist";
            public readonly string Point_Album_Song_TrackNo = "Point_Album_Song_TrackNo";
            public readonly string Point_Album_Song_Year = "Point_Album_Song_Year";
            public readonly string Point_Album_Song_Publisher = "Point_Album_Song_Publisher";


            /// <summary>
            /// Computed columns of TblAlbumPoint; their expressions are set at the end of the
            /// constructor, once the relation they read through exists.
            /// </summary>
            public readonly string AlbumPoint = "AlbumPoint";
            public readonly string AveragePoint = "AveragePoint";
        }
        /// <summary>
        /// Single shared name instance; the nested MachingTable and the constructor read names from
        /// it, and ColName exposes the same object.
        /// </summary>
        public static readonly ConstColName _ColName = new ConstColName();

        /// <summary>
        /// Same object as _ColName, reachable through an instance.
        /// </summary>
        public readonly ConstColName ColName;
        /// <summary>
        /// Input songs keyed by SONG_ID: the upper-case columns come from AddSong, and the Track*
        /// columns and TrackXML come from SetTrack.
        /// </summary>
        public readonly InstantDataTable TblSongTrack;
        /// <summary>
        /// Tracks of candidate albums keyed by AlbumID and AlbumTrackID, filled from album XML by
        /// SetAlbumTrackResponse; disc and track numbers are counted while reading, not read from
        /// the XML.
        /// </summary>
        public readonly InstantDataTable TblAlbumTrack;
        /// <summary>
        /// At most one row per song and album: the best-scoring album track with its score parts,
        /// rebuilt from scratch by ExecMatching.
        /// </summary>
        public readonly InstantDataTable TblMatching;
        /// <summary>
        /// Tracks listed beside the albums of each response, recorded per album with the original
        /// ID as TrackID and the album track ID it maps to as AlbumTrackID; ExecMatching uses them
        /// to award the track-number score.
        /// </summary>
        public readonly InstantDataTable TblAlbumRequestedTrack;
        /// <summary>
        /// Release label and date per album, with the year taken from the date; ExecMatching reads
        /// it for the year and publisher scores.
        /// </summary>
        public readonly InstantDataTable TblAlbumRelease;
        /// <summary>
        /// Filled by AddSong for songs that already carry both a track ID and an album ID; such
        /// songs never enter TblSongTrack and are never scored.
        /// </summary>
        public readonly InstantDataTable TblFixedInfo;//予め固定値となる情報

        /// <summary>
        /// Every album response that held at least one qualifying album, in arrival order; the
        /// XmlNode values stored in TblAlbumTrack point into these documents.
        /// </summary>
        public readonly List<XmlDocument> AlbumTrackResponses = new List<XmlDocument>();

        /// <summary>
        /// Used as a set of album IDs seen since the last Clear, with every value null; an ID stays
        /// here even after its rows are removed, so that album's tracks and releases are never
        /// loaded again.
        /// </summary>
        public readonly Dictionary<string, object> dictFoundAlbums = new Dictionary<string, object>();

        /// <summary>
        /// One row per candidate album; its computed columns sum and average Point over the album's
        /// TblMatching rows, and its rows drive the album loop in ExecMatching.
        /// </summary>
        public readonly InstantDataTable TblAlbumPoint;

        /// <summary>
        /// Column layout shared by TblMatching and the scratch table that ExecMatching builds per
        /// song and album, so that copyRow can move a winning row across by column name.
        /// </summary>
        private class MachingTable : InstantDataTable
        {
            /// <summary>
            /// Both uses are named TblMatching, with SONG_ID, AlbumID and AlbumTrackID declared as
            /// key columns, so each row identifies one song paired with one album track.
            /// </summary>
            public MachingTable() :
                base("TblMatching", new DataColumn[]{
                //曲とアルバム収録楽曲のキー
                new StrColumn (_ColName.SONG_ID, ColumnKindType.PriKey),
                new StrColumn (_ColName.AlbumID, ColumnKindType.PriKey),
                new StrColumn (_ColName.AlbumTrackID, ColumnKindType.PriKey),

                //計算して求めた点数 : 曲名 + アルバム名 + アーティスト + トラック番号 + 発売年 + 発売元 + 楽曲時間の各点数の合計
                new IntColumn (_ColName.Point),

                //アルバム&楽曲の曲名部分の点数
                new IntColumn (_ColName.Point_Album_Song_Title),
                //アルバム&楽曲のアルバム部分の点数
                new IntColumn (_ColName.Point_Album_Song_Album),
                //アルバム&楽曲のアーティスト部分の点数
                new IntColumn (_ColName.Point_Album_Song_Artist),
                //アルバム&楽曲のTrackNo.部分の点数
                new IntColumn (_ColName.Point_Album_Song_TrackNo),
                //Years_flag - 発売年が完全一致している場合 : 2
                new IntColumn (_ColName.Point_Album_Song_Year),
                //Publisher_flag - Publisherが一致している場合 : 1
                new IntColumn (_ColName.Point_Album_Song_Publisher),

                //マッチしたアルバム名
                new StrColumn (_ColName.AlbumName, string.Empty),
                //マッチしたトラック名
                new StrColumn (_ColName.AlbumTrackTitle, string.Empty),
                //マッチしたトラック番号
                new IntColumn (_ColName.AlbumTrackNo),

            }) { }
        }

        #region コンストラクタと初期化
        /// <summary>
        /// アルバムトラック取得用のデータテーブルを初期化するコンストラクタ
        /// </summary>
        public AlbumTrackMatchingDataSet()
        {
            // Builds the seven tables, adds them to the set and then wires the relations; a
            // DataRelation can only join tables that belong to this DataSet, so Tables.Add comes
            // first.
            this.ColName = _ColName;
            // The song table holds the AddSong fields, where PUBLISHAR receives the source
            // PUBLISHER column, and the SetTrack fields, including the whole track response
            // document in TrackXML.
            this.TblSongTrack = new InstantDataTable(
                "TblSongTrack",
                new DataColumn[]{
                    new StrColumn (_ColName.SONG_ID, ColumnKindType.PriKey),
                    new IntColumn (_ColName.DURATION),
                    new StrColumn (_ColName.IMPORT_FOLDER, string.Empty),
                    new StrColumn (_ColName.ALBUM_NAME, string.Empty),
                    new StrColumn (_ColName.SONG_NAME, string.Empty),
                    new IntColumn (_ColName.ALBUM_TRACK),
                    new StrColumn (_ColName.YEAR, string.Empty),
                    new StrColumn (_ColName.PUBLISHAR, string.Empty),
                    new StrColumn (_ColName.ARTIST_NAME, string.Empty),

                    new StrColumn (_ColName.TrackID, string.Empty),
                    new IntColumn (_ColName.TrackDuration),
                    new StrColumn (_ColName.TrackTitle, string.Empty),
                    new StrColumn (_ColName.TrackKeyTitle, string.Empty),
                    new StrColumn (_ColName.TrackArtistID, string.Empty),
                    new StrColumn (_ColName.TrackArtistName, string.Empty),
                    new StrColumn (_ColName.TrackArtistKeyName, string.Empty),
                    new StrColumn (_ColName.TrackGenreCode, string.Empty),
                    new DataColumn (_ColName.TrackXML, typeof(XmlDocument))
                });

            // Each album track row carries both per-track and per-album values, so scoring reads
            // everything from one row; the two XmlNode columns refer back into the stored response
            // documents.
            this.TblAlbumTrack = new InstantDataTable(
                "TblAlbumTrack",
                new DataColumn[]{
                    new StrColumn (_ColName.AlbumID, ColumnKindType.PriKey),
                    new StrColumn (_ColName.AlbumTrackID, ColumnKindType.PriKey),
                    new IntColumn (_ColName.AlbumTrackDuration),
                    new StrColumn (_ColName.AlbumTrackTitle, string.Empty),
                    new StrColumn (_ColName.AlbumTrackKeyTitle, string.Empty),
                    new StrColumn (_ColName.AlbumTrackArtistID, string.Empty),
                    new StrColumn (_ColName.AlbumTrackArtistName, string.Empty),
                    new StrColumn (_ColName.AlbumTrackArtistKeyName, string.Empty),
                    new StrColumn (_ColName.AlbumArtistID, string.Empty),
                    new StrColumn (_ColName.AlbumArtistName, string.Empty),
                    new StrColumn (_ColName.AlbumArtistKeyName, string.Empty),
                    new StrColumn (_ColName.AlbumTrackGenreCode, string.Empty),
                    new IntColumn (_ColName.AlbumDiskNo),
                    new IntColumn (_ColName.AlbumTrackNo),
                    new DataColumn (_ColName.AlbumTrackXMLNode, typeof(XmlNode)),
                    new StrColumn (_ColName.AlbumName, string.Empty),
                    new StrColumn (_ColName.AlbumKeyName, string.Empty),
                    new DataColumn (_ColName.AlbumXMLNode, typeof(XmlNode))
                });

            this.TblMatching = new MachingTable();

            // Keyed by AlbumID and the original TrackID; AlbumTrackID is not part of the key but
            // is the column that R_ALBUM2ALBUMREQUEAT joins on.
            this.TblAlbumRequestedTrack = new InstantDataTable(
                "TblAlbumRequestedTrack",
                new DataColumn[]{
                    new StrColumn (_ColName.AlbumID, ColumnKindType.PriKey),
                    new StrColumn (_ColName.TrackID, ColumnKindType.PriKey),
                    new StrColumn (_ColName.AlbumTrackID, string.Empty),
                    new IntColumn (_ColName.AlbumDiskNo),
                    new IntColumn (_ColName.AlbumTrackNo)
                });

            // The key includes date and label, so one album can hold several releases;
            // SetAlbumTrackResponse checks the same three values before adding a row.
            this.TblAlbumRelease = new InstantDataTable(
                "TblAlbumRelease",
                new DataColumn[]{
                    new StrColumn (_ColName.AlbumID, ColumnKindType.PriKey),
                    new StrColumn (_ColName.AlbumReleaseDate, ColumnKindType.PriKey),
                    new StrColumn (_ColName.AlbumReleaseName, ColumnKindType.PriKey),
                    new StrColumn (_ColName.AlbumReleaseYear, string.Empty)
                });

            this.TblFixedInfo = new InstantDataTable(
                "TblFixedInfo",
                new DataColumn[]{
                    new StrColumn (_ColName.SONG_ID, ColumnKindType.PriKey),
                    new StrColumn (_ColName.AlbumID, string.Empty)
                });

            // AlbumID is declared here without the key kind used in the other tables;
            // SetAlbumTrackResponse adds a row only on the first sighting of an album, using
            // dictFoundAlbums.
            this.TblAlbumPoint = new InstantDataTable(
                "AlbumPointTable", 
                new DataColumn[] { 
                    new StrColumn(_ColName.AlbumID),
                    new IntColumn(_ColName.AlbumPoint, ColumnKindType.Calc),
                    new IntColumn(_ColName.AveragePoint, ColumnKindType.Calc)
                });

            this.DataSetName = this.GetType().Name;
            this.Tables.Add(this.TblSongTrack);
            this.Tables.Add(this.TblAlbumTrack);
            this.Tables.Add(this.TblMatching);
            this.Tables.Add(this.TblAlbumRequestedTrack);
            this.Tables.Add(this.TblAlbumRelease);
            this.Tables.Add(this.TblFixedInfo);
            this.Tables.Add(this.TblAlbumPoint);

            // Every relation is added with createConstraints false, so no unique or foreign-key
            // constraint is created: child rows may exist without a parent, and removing album
            // rows never cascades or throws.
            this.Relations.Add(
                "R_SONG2MATCH",
                new DataColumn[]{
                    this.TblSongTrack.Columns[_ColName.SONG_ID]
            },
            new DataColumn[]{
                this.TblMatching.Columns[_ColName.SONG_ID]
            },
            false);

            // Links an album track to the matching rows that chose it, joined on AlbumID and
            // AlbumTrackID.
            this.Relations.Add(               
                "R_ALBUM2MATCH",
                new DataColumn[]{
                    this.TblAlbumTrack.Columns[_ColName.AlbumID],
                    this.TblAlbumTrack.Columns[_ColName.AlbumTrackID]
                },
                new DataColumn[]{
                    this.TblMatching.Columns[_ColName.AlbumID],
                    this.TblMatching.Columns[_ColName.AlbumTrackID]
                },
                false);

            // The only child relation of TblAlbumPoint; the Child references in the two
            // expressions below resolve through it.
            this.Relations.Add(
                "R_ALBUMPOINT2MATCH",
                new DataColumn[]{
                    this.TblAlbumPoint.Columns[_ColName.AlbumID]
                },
                new DataColumn[]{
                    this.TblMatching.Columns[_ColName.AlbumID]
                },
                false);

            // Joins an album track to the requested tracks whose newTId equals its AlbumTrackID;
            // ExecMatching walks it with GetChildRows by this name.
            this.Relations.Add(
                "R_ALBUM2ALBUMREQUEAT",
                new DataColumn[]{
                    this.TblAlbumTrack.Columns[_ColName.AlbumID],
                    this.TblAlbumTrack.Columns[_ColName.AlbumTrackID]
                },
                new DataColumn[]{
                    this.TblAlbumRequestedTrack.Columns[_ColName.AlbumID],
                    this.TblAlbumRequestedTrack.Columns[_ColName.AlbumTrackID]
                },
                false);

            // AlbumPoint sums Point over the album's matching rows: with two matched songs scoring
            // 407 and 396 it becomes 803. AveragePoint averages the same values, and both update
            // as TblMatching changes.
            this.TblAlbumPoint.Columns[_ColName.AlbumPoint].Expression = string.Format(
                "Sum(Child.{0})", _ColName.Point);
            this.TblAlbumPoint.Columns[_ColName.AveragePoint].Expression = string.Format(
                "Avg(Child.{0})", _ColName.Point);

        }
        #endregion

        /// <summary>
        /// リプレースメソッド
        /// </summary>
        public void Clear()
        {
            // Hides DataSet.Clear instead of overriding it, so only calls made through this type
            // also empty AlbumTrackResponses and dictFoundAlbums; base.Clear empties the rows of
            // every table.
            this.AlbumTrackResponses.Clear();
            base.Clear();
            this.dictFoundAlbums.Clear();
        }

        #region アルバム検索用情報の入力

        /// <summary>
        /// 曲情報を追加する。
        /// AMGのIDが設定済みの曲情報の場合は本メソッドを抜ける。
        /// </summary>
        /// <param name="rowSong"></param>
        /// <returns></returns>
        public bool AddSong(DataRow rowSong)
        {
            DataRow rowTrack = this.TblSongTrack.NewRow();

            // A song whose _AMG_TRK_ID is already non-empty is not matched: when _AMG_ALB_ID is
            // also set the pair is stored in TblFixedInfo, and in both cases the method returns
            // false without touching TblSongTrack.
            if (!rowSong.IsNull("_AMG_TRK_ID")
                && (!string.IsNullOrEmpty((string)rowSong["_AMG_TRK_ID"])))
            {
                if (!rowSong.IsNull("_AMG_ALB_ID")
                    && !string.IsNullOrEmpty((string)rowSong["_AMG_ALB_ID"]))
                {
                    DataRow rowFixedInfo = this.TblFixedInfo.NewRow();
                    rowFixedInfo[_ColName.SONG_ID] = (string)rowSong["SONG_ID"];
                    rowFixedInfo[_ColName.AlbumID] = (string)rowSong["_AMG_ALB_ID"];
                    this.TblFixedInfo.Rows.Add(rowFixedInfo);
                    this.TblFixedInfo.AcceptChanges();
                }
                return false;
            }

            // Each source column is cast directly, so each must hold a value of the cast type; a
            // DBNull in any of them makes the cast throw InvalidCastException before the row is
            // added.
            rowTrack[_ColName.SONG_ID] = (string)rowSong["SONG_ID"];
            rowTrack[_ColName.SONG_NAME] = (string)rowSong["SONG_NAME"];
            rowTrack[_ColName.DURATION] = (int)rowSong["DURATION"];
            rowTrack[_ColName.IMPORT_FOLDER] = (string)rowSong["IMPORT_FOLDER"];
            rowTrack[_ColName.ALBUM_NAME] = (string)rowSong["ALBUM_NAME"];
            rowTrack[_ColName.ALBUM_TRACK] = (int)rowSong["ALBUM_TRACK"];
            rowTrack[_ColName.YEAR] = (string)rowSong["YEAR"];
            rowTrack[_ColName.PUBLISHAR] = (string)rowSong["PUBLISHER"];
            rowTrack[_ColName.ARTIST_NAME] = (string)rowSong["ARTIST_NAME"];

            // The song is now queued for matching and true is returned; its Track* columns keep
            // their defaults until SetTrack runs for the same SONG_ID.
            this.TblSongTrack.Rows.Add(rowTrack);
            this.TblSongTrack.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 曲情報を削除する。
        /// </summary>
        /// <param name="songID"></param>
        public void RemoveSong(string songID)
        {
            // Only TblSongTrack is changed; matching rows already computed for the song stay in
            // TblMatching until ExecMatching clears and rebuilds it.
            string where = string.Format("{0}='{1}'", _ColName.SONG_ID, songID);
            DataRow[] rows = this.TblSongTrack.Select(where);
            if (0 < rows.Length)
            {
                foreach (DataRow row in rows)
                {
                    this.TblSongTrack.Rows.Remove(row);
                }
                this.TblSongTrack.AcceptChanges();
            }
        }

        /// <summary>
        /// 曲情報(XMLファイル)を追加しテーブル情報を更新する
        /// </summary>
        /// <param name="songID"></param>
        /// <param name="trackXML"></param>
        /// <returns></returns>
        public bool SetTrack(string songID, XmlDocument trackXML)
        {
            // The XPaths are absolute, so the document must have dmrResponse as its root element
            // with a track child; without a trackID nothing is written and false is returned.
            string trackID = XMLUtil.GetNodeValueIndirect(
                trackXML, "/dmrResponse/track/trackID/text()");
            if(string.IsNullOrEmpty(trackID)){
                return false;
            }
            string artistID = XMLUtil.GetNodeValueIndirect(
                trackXML, "/dmrResponse/track/performers/shortPerformer/ID/text()");
            string artistName = XMLUtil.GetNodeValueIndirect(
                trackXML, "/dmrResponse/track/performers/shortPerformer/name/text()");
            string genreCode = XMLUtil.GetNodeValueIndirect(
                trackXML, "/dmrResponse/track/genreCode/text()");
            string titleStr = XMLUtil.GetNodeValueIndirect(
                trackXML, "/dmrResponse/track/title/text()");
            int duration = XMLUtil.GetNodeValueIndirect(
                trackXML, "/dmrResponse/track/time/text()", 0);
            string artistKeyName = XMLUtil.GetNodeValueIndirect(
                trackXML, "/dmrResponse/track/performers/shortPerformer/keyName/text()");
            string titleKeyStr = XMLUtil.GetNodeValueIndirect(
                trackXML, "/dmrResponse/track/keyTitle/text()");

            // A missing title or a negative duration rejects the response before any row is
            // edited.
            if (string.IsNullOrEmpty(titleStr) || duration < 0)
            {
                return false;
            }

            // Updates each TblSongTrack row with this SONG_ID and stores the document itself in
            // TrackXML; the result is false when AddSong never queued the ID, for example because
            // the song already had a track ID.
            string where = string.Format("{0}='{1}'", _ColName.SONG_ID, songID);
            DataRow[] rows = this.TblSongTrack.Select(where);
            foreach (DataRow row in rows)
            {
                row.BeginEdit();
                row[_ColName.TrackID] = trackID;
                row[_ColName.TrackDuration] = duration;
                row[_ColName.TrackTitle] = titleStr;
                row[_ColName.TrackKeyTitle] = titleKeyStr;
                row[_ColName.TrackArtistID] = artistID;
                row[_ColName.TrackArtistName] = artistName;
                row[_ColName.TrackArtistKeyName] = artistKeyName;
                row[_ColName.TrackGenreCode] = genreCode;
                row[_ColName.TrackXML] = trackXML;
                row.EndEdit();
            }
            this.TblSongTrack.AcceptChanges();

            return (0 < rows.Length);
        }
        #endregion

        /// <summary>
        /// アルバム情報（XMLファイル）を追加しテーブル情報を更新する
        /// </summary>
        /// <param name="xmlReslut"></param>
        /// <returns></returns>
        public bool SetAlbumTrackResponse(XmlDocument xmlReslut)
        {
            // Only album nodes that pass the release media test are kept; XPath 1.0 compares a
            // node set with a string node by node, so each condition holds when at least one
            // releaseMedia value satisfies it.
            XmlNodeList nodes = xmlReslut.SelectNodes("/dmrResponse/albumsFromTracks/album[\r\n" +
                "                releases/release/releaseMedia != '' and\r\n" +
                "                releases/release/releaseMedia != 'DVD' and\r\n" +
                "                releases/release/releaseMedia != 'VHS']");

            // A response with no qualifying album is neither stored nor read, and the tables stay
            // as they are.
            if (nodes.Count < 1)
            {
                return false;
            }


            this.AlbumTrackResponses.Add(xmlReslut);
            // Counts album track rows added by this call, not albums; it alone decides whether
            // matching and removal run at the end.
            int newAlbumCount = 0;

            foreach (XmlNode nodeAlbum in nodes)
            {
                string albumIDStr = XMLUtil.GetNodeValueIndirect(
                    nodeAlbum, "albumID");

                string titleStr = XMLUtil.GetNodeValueIndirect(nodeAlbum, "title");
                string titleKeyStr = XMLUtil.GetNodeValueIndirect(nodeAlbum, "keyTitle");

                string artistIDStr = XMLUtil.GetNodeValueIndirect(
                    nodeAlbum, "artistID");
                string artistNameStr = XMLUtil.GetNodeValueIndirect(
                    nodeAlbum, "artistName");
                string artistKeyStr = XMLUtil.GetNodeValueIndirect(
                    nodeAlbum, "artistKeyName");

                string trackIDStr = string.Empty;
                string trackNameStr = string.Empty;

                // First sighting of an album: remember its ID and give it a TblAlbumPoint row so
                // that ExecMatching will score it.
                bool isFound = this.dictFoundAlbums.ContainsKey(albumIDStr);
                if (!isFound)
                {
                    this.dictFoundAlbums.Add(albumIDStr, null);

                    DataRow rowP = this.TblAlbumPoint.NewRow();
                    rowP[_ColName.AlbumID] = albumIDStr;
                    this.TblAlbumPoint.Rows.Add(rowP);
                }

                // TblAlbumPoint lacks a row for this album only when an earlier call loaded it and
                // then removed it for lack of a match; in that case its requested tracks are
                // skipped too.
                string where = string.Format("{0}='{1}'", _ColName.AlbumID, albumIDStr);
                if (0 < this.TblAlbumPoint.Select(where).Length)
                {
                    //判定対象となるアルバム情報を保持する
                    foreach (XmlNode nodeTrack in nodeAlbum.SelectNodes("../tracks/track"))
                    {

                        // The path ../tracks/track starts at the album's parent, so every track
                        // listed in the response is recorded under each qualifying album of that
                        // response, with tId as TrackID and newTId as AlbumTrackID.
                        string trackIDOrg = XMLUtil.GetNodeValueIndirect(nodeTrack, "tId");
                        string trackIDNew = XMLUtil.GetNodeValueIndirect(nodeTrack, "newTId");
                        int mediaNum = XMLUtil.GetNodeValueIndirect(nodeTrack, "mediaNum", 0);
                        int trackNum = XMLUtil.GetNodeValueIndirect(nodeTrack, "trackNum", 0);

                        DataRow rowRequestedTrack = this.TblAlbumRequestedTrack.NewRow();
                        rowRequestedTrack[_ColName.AlbumID] = albumIDStr;
                        rowRequestedTrack[_ColName.TrackID] = trackIDOrg;
                        rowRequestedTrack[_ColName.AlbumTrackID] = trackIDNew;
                        rowRequestedTrack[_ColName.AlbumDiskNo] = mediaNum;
                        rowRequestedTrack[_ColName.AlbumTrackNo] = trackNum;
                        this.TblAlbumRequestedTrack.Rows.Add(rowRequestedTrack);
                    }
                }

                // Album tracks and releases are read only on the first sighting of an album ID, so
                // a repeated album in a later response adds no rows.
                if (!isFound)
                {//アルバム収録楽曲情報を保持する

                    // Disc and track numbers are positions: discs count from 1 in document order,
                    // and within a disc only tracks with a non-empty trackID that are new to
                    // TblAlbumTrack advance the number, so the second such track on the second
                    // disc gets disc 2, track 2.
                    int diskNo = 1;
                    foreach (XmlNode nodeDisc in nodeAlbum.SelectNodes("discs/disc"))
                    {
                        int trackNo = 1;
                        foreach (XmlNode nodeTrack in nodeDisc.SelectNodes(
                            "tracks/track[trackID != '']"))
                        {
                            string trackID = XMLUtil.GetNodeValueIndirect(
                                nodeTrack, "trackID");
                            int duration = XMLUtil.GetNodeValueIndirect(
                                nodeTrack, "time", 0);

                            string titleTrack = XMLUtil.GetNodeValueIndirect(
                                nodeTrack, "title");
                            string titleKeyTrack = XMLUtil.GetNodeValueIndirect(
                                nodeTrack, "keyTitle");

                            string trackArtistID = XMLUtil.GetNodeValueIndirect(
                                nodeTrack, "performers/shortPerformer/ID/text()");
                            string trackArtistName = XMLUtil.GetNodeValueIndirect(
                                nodeTrack, "performers/shortPerformer/name/text()");
                            string trackArtistKeyName = XMLUtil.GetNodeValueIndirect(
                                nodeTrack, "performers/shortPerformer/keyName/text()");

                            string trackGenreCode = XMLUtil.GetNodeValueIndirect(
                                nodeTrack, "genreCode/text()");

                            where = string.Format("{0}='{1}' and {2}='{3}'", 
                                _ColName.AlbumID, albumIDStr, _ColName.AlbumTrackID, trackID);
                            // A trackID already stored for this album is skipped and advances
                            // neither trackNo nor newAlbumCount.
                            if(this.TblAlbumTrack.Select(where).Length <= 0){
                            DataRow rowT = this.TblAlbumTrack.NewRow();
                            rowT[_ColName.AlbumID] = albumIDStr;
                            rowT[_ColName.AlbumTrackID] = trackID;
                            rowT[_ColName.AlbumTrackDuration] = duration;

                            rowT[_ColName.AlbumTrackTitle] = titleTrack;
                            rowT[_ColName.AlbumTrackArtistID] = trackArtistID;
                            rowT[_ColName.AlbumTrackArtistName] = trackArtistName;

                            rowT[_ColName.AlbumTrackGenreCode] = trackGenreCode;
                            rowT[_ColName.AlbumDiskNo] = diskNo;
                            rowT[_ColName.AlbumTrackNo] = trackNo;
                            // The row keeps references to the track node and album node inside
                            // xmlReslut, which AlbumTrackResponses holds.
                            rowT[_ColName.AlbumTrackXMLNode] = nodeTrack;
                            rowT[_ColName.AlbumName] = titleStr;

                            rowT[_ColName.AlbumXMLNode] = nodeAlbum;

                            rowT[_ColName.AlbumTrackKeyTitle] = titleKeyTrack;
                            rowT[_ColName.AlbumTrackArtistKeyName] = trackArtistKeyName;
                            rowT[_ColName.AlbumKeyName] = titleKeyStr;
                            rowT[_ColName.AlbumArtistID] = artistIDStr;
                            rowT[_ColName.AlbumArtistName] = artistNameStr;
                            rowT[_ColName.AlbumArtistKeyName] = artistKeyStr;

                            this.TblAlbumTrack.Rows.Add(rowT);

                            newAlbumCount++;
                            trackNo++;}

                        }
                        diskNo++;
                    }

                    //アルバムリリース情報を保持する
                    foreach (XmlNode nodeRelease in nodeAlbum.SelectNodes("releases/release[\r\n" +
                "                releaseMedia != '' and\r\n" +
                "                releaseMedia != 'DVD' and\r\n" +
                "                releaseMedia != 'VHS']"))
                    {

                        // Releases go through the same media test, here applied to each release
                        // node on its own.
                        string releaseLabel = XMLUtil.GetNodeValueIndirect(
                            nodeRelease, "releaseLabel");
                        string releaseDate = XMLUtil.GetNodeValueIndirect(
                            nodeRelease, "date");

                        where = string.Format("{0}='{1}' and {2}='{3}' and {4}='{5}'", 
                            _ColName.AlbumID, albumIDStr, 
                            _ColName.AlbumReleaseDate, TableUtilitiy.dbEsc(releaseDate, false),
                            _ColName.AlbumReleaseName, TableUtilitiy.dbEsc(releaseLabel, false));

                        // Date and label pass through TableUtilitiy.dbEsc before going into the
                        // filter; a release already stored with the same album, date and label is
                        // not added again.
                        if (this.TblAlbumRelease.Select(where).Length < 1)
                        {
                            // The year is the text before the first space of the date, or the
                            // whole date when it has no space: for "1998 05" it is "1998". Split
                            // always returns at least one element, so tmp[0] exists.
                            string releaseYear = string.Empty;
                            string[] tmp = releaseDate.Split(' ');
                            if (0 < tmp.Length)
                            {
                                releaseYear = tmp[0];
                            }

                            DataRow rowR = this.TblAlbumRelease.NewRow();
                            rowR[_ColName.AlbumID] = albumIDStr;
                            rowR[_ColName.AlbumReleaseName] = releaseLabel;
                            rowR[_ColName.AlbumReleaseDate] = releaseDate;
                            rowR[_ColName.AlbumReleaseYear] = releaseYear;
                            this.TblAlbumRelease.Rows.Add(rowR);
                        }
                    }
                }
            }

            this.TblAlbumPoint.AcceptChanges();
            this.TblAlbumTrack.AcceptChanges();
            this.TblAlbumRelease.AcceptChanges();
            this.TblAlbumRequestedTrack.AcceptChanges();
            // Matching and removal run only when this call added album tracks; a response holding
            // only known albums leaves earlier results unchanged, though its requested tracks were
            // still recorded.
            if (0 < newAlbumCount)
            {
                this.ExecMatching();

                // Collects, as a set, the album IDs that kept at least one matching row.
                Dictionary<string, object> keep = new Dictionary<string, object>();
                foreach (DataRow row in this.TblMatching.Rows)
                {
                    string albumID = (string)row[ColName.AlbumID];
                    if (!keep.ContainsKey(albumID))
                    {
                        keep.Add(albumID, null);
                    }
                }

                // Each album table loses the rows of albums without a match; TblAlbumPoint is
                // among them, which later makes the requested-track step skip that album. Select()
                // returns an array, so rows can be removed while looping over it.
                DataTable[] tables = new DataTable[]{
                    this.TblAlbumPoint, this.TblAlbumRelease, 
                    this.TblAlbumRequestedTrack, this.TblMatching, this.TblAlbumTrack};
                foreach (DataTable table in tables)
                {
                    foreach (DataRow row in table.Select())
                    {
                        string albumID = (string)row[ColName.AlbumID];
                        if (!keep.ContainsKey(albumID))
                        {
                            table.Rows.Remove(row);
                        }
                    }
                    table.AcceptChanges();
                }
            }

            // True when new album tracks were added, whether or not any of them matched a song.
            return (0 < newAlbumCount);

        }

        #region マッチング判定
        private static int testValue(string str1, string str2)
        {
            // Same comparison with the n-gram step turned on.
            return testValue(str1, str2, true);
        }

        /// <summary>
        /// 文字列同士をテストする
        /// </summary>
        /// <param name="str1"></param>
        /// <param name="str2"></param>
        /// <returns></returns>
        private static int testValue(string str1, string str2, bool useNGram)
        {
            // Scores two strings 0, 10 or 11; a null or empty side scores 0 because there is
            // nothing to compare.
            if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2))
            {
                return 0;
            }

            int result = 0;
            // Upper-casing both sides makes every test below ignore case.
            str1 = str1.ToUpper();
            str2 = str2.ToUpper();

            // Strings that are equal after upper-casing get the top score of 11.
            if (str1 == str2)
            {
                result = 11;
            }
            else
            {
                // Swaps so that str1 is the shorter string, then a containment test gives 10:
                // "LOVE" against "LOVE SONG (LIVE)" scores 10.
                if (str1.Length > str2.Length)
                {
                    string work = str1;
                    str1 = str2;
                    str2 = work;
                }
                if (str2.Contains(str1))
                {
                    result = 10;
                }
                else if (useNGram)
                {

                    // A score from Ngram.Compare with 2 of at least 0.7 gives 10; from 0.5 up to
                    // just under 0.7 the strings still score 10 only if they are equal once
                    // half-width and full-width spaces are removed; anything lower leaves 0.
                    float score = Ngram.Compare(2, str1, str2);
                    if (score >= 0.7)
                    {
                        result = 10;
                    }
                    else if (score >= 0.5)
                    {
                        str1 = str1.Replace(" ", "").Replace("　", "");
                        str2 = str2.Replace(" ", "").Replace("　", "");
                        if (str1 == str2)
                        {
                            result = 10;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Numbers score 11 only when both are non-zero and equal; zero counts as unknown and
        /// scores 0.
        /// </summary>
        private static int testValue(int n1, int n2)
        {
            if (n1 == 0 || n2 == 0)
            {
                return 0;
            }
            if (n1 != n2)
            {
                return 0;
            }
            return 11;
        }

        /// <summary>
        /// マッチング計算処理
        /// </summary>
        public void ExecMatching()
        {
            // Rebuilds TblMatching from scratch for every album still in TblAlbumPoint and every
            // song in TblSongTrack.
            this.TblMatching.Clear();

            List<string> albumIDs = new List<string>();
            foreach (DataRow row in this.TblAlbumPoint.Rows)
            {
                albumIDs.Add((string)row[_ColName.AlbumID]);
            }

            foreach (string albumID in albumIDs)
            {
                foreach (DataRow rowTrack in this.TblSongTrack.Rows)
                {
                    // A fresh scratch table for each song and album collects every album track
                    // that reaches the threshold; only its top row is kept.
                    InstantDataTable table = new MachingTable();

                    // Both the song's own tag values and the values from SetTrack are compared
                    // below, and each score part keeps the best result among them.
                    string songID = (string)rowTrack[_ColName.SONG_ID];
                    string songName = (string)rowTrack[_ColName.SONG_NAME];
                    string artistName = (string)rowTrack[_ColName.ARTIST_NAME];
                    string albumName = (string)rowTrack[_ColName.ALBUM_NAME];
                    int trackNo = (int)rowTrack[_ColName.ALBUM_TRACK];
                    int duration = (int)rowTrack[_ColName.DURATION];

                    string year = (string)rowTrack[_ColName.YEAR];
                    string publisher = (string)rowTrack[_ColName.PUBLISHAR];

                    string trackId = (string)rowTrack[_ColName.TrackID];
                    string trackTitleName = (string)rowTrack[_ColName.TrackTitle];
                    string trackTitleKeyName = (string)rowTrack[_ColName.TrackKeyTitle];
                    string trackArtistName = (string)rowTrack[_ColName.TrackArtistName];
                    string trackArtistKeyName = (string)rowTrack[_ColName.TrackArtistKeyName];

                    //アルバム構成分割
                    foreach (DataRow rowAlbum in this.TblAlbumTrack.Select(
                        string.Format("{0}='{1}'", _ColName.AlbumID, albumID)))
                    {
                        //アルバム情報取得
                        string trackAlbumID = (string)rowAlbum[_ColName.AlbumTrackID];
                        string trackAlbumTitle = (string)rowAlbum[_ColName.AlbumTrackTitle];
                        string trackAlbumTitleKey = (string)rowAlbum[_ColName.AlbumTrackKeyTitle];
                        int trackAlbumTime = (int)rowAlbum[_ColName.AlbumTrackDuration];
                        int albumTrackNo = (int)rowAlbum[_ColName.AlbumTrackNo];

                        string albumTitle = (string)rowAlbum[_ColName.AlbumName];
                        string albumTitleKey = (string)rowAlbum[_ColName.AlbumKeyName];

                        string albumArtistName = (string)rowAlbum[_ColName.AlbumArtistName];
                        string albumArtistKeyName = (string)rowAlbum[_ColName.AlbumArtistKeyName];

                        string albumTrackArtistName = (string)rowAlbum[_ColName.AlbumTrackArtistName];
                        string albumTrackArtistKeyName = (string)rowAlbum[_ColName.AlbumTrackArtistKeyName];
                        

                        DataRow row = table.NewRow();
                        row[_ColName.SONG_ID] = songID;

                        row[_ColName.AlbumID] = albumID;
                        row[_ColName.AlbumTrackID] = trackAlbumID;

                        //楽曲名比較
                        int titlePoint = 0, titleKeyPoint = 0;
                        // Title part: the best of the tag title against the album track title and
                        // key title, and of the looked-up title and key title against them; 11
                        // becomes 165 and 10 becomes 150.
                        titlePoint = testValue(songName, trackAlbumTitle);
                        titlePoint = Math.Max(titlePoint, testValue(songName, trackAlbumTitleKey));
                        titleKeyPoint = testValue(trackTitleName, trackAlbumTitle);
                        titleKeyPoint = Math.Max(titleKeyPoint, testValue(trackTitleKeyName, trackAlbumTitleKey));
                        int titlePointEx = Math.Max(titlePoint, titleKeyPoint);
                        titlePointEx *= 15;

                        //アーティスト名比較
                        int trackArtist = 0, trackKeyArtist = 0, artist = 0;
                        // Artist part: the tag artist against the track performer and album
                        // artist, and the looked-up performer against the track performer;
                        // multiplied by 12 it is 132, 120 or 0.
                        trackArtist = testValue(artistName, albumTrackArtistName);
                        trackArtist = Math.Max(trackArtist, testValue(artistName, albumTrackArtistKeyName));
                        trackKeyArtist = testValue(trackArtistName, albumTrackArtistName);
                        trackKeyArtist = Math.Max(trackKeyArtist, testValue(trackArtistKeyName, albumTrackArtistKeyName));
                        artist = testValue(artistName, albumArtistName);
                        artist = Math.Max(artist, testValue(artistName, albumArtistKeyName));
                        int artistPointEx = Math.Max(Math.Max(trackArtist, trackKeyArtist), artist);
                        artistPointEx *= 12;

                        //アルバム名比較
                        int albumPointEx = 0;
                        // Album part compares only the tag album name with the album title and key
                        // title; multiplied by 10 it is 110, 100 or 0.
                        albumPointEx = testValue(albumName, albumTitle);
                        albumPointEx = Math.Max(albumPointEx, testValue(albumName, albumTitleKey));
                        albumPointEx *= 10;

                        int trackTimePoint = 0;
                        // testValue(int, int) returns 11 or 0, so this is 121 when both track
                        // numbers are non-zero and equal, and 0 otherwise. The album track asked for
                        // with the song's fingerprint track ID counts as its number, tags or not.
                        trackTimePoint = testValue(trackNo, albumTrackNo) * 11;
                        // The child rows are the requested tracks whose newTId was this album
                        // track's ID, reached through R_ALBUM2ALBUMREQUEAT.
                        foreach (DataRow rowRequested in rowAlbum.GetChildRows("R_ALBUM2ALBUMREQUEAT"))
                        {
                            if (trackId == (string)rowRequested[_ColName.TrackID]) trackTimePoint = 121;
                        }
                        int trackTimePoint2 = 0;
                        // Duration counts only after a track-number match: equal durations add
                        // 110, a gap of up to 2 adds 100, and a wider gap cancels the track-number
                        // score. With durations 241 and 243 the track part stays 121 and 100 is
                        // added.
                        if (trackTimePoint != 0)
                        {
                            if (trackAlbumTime == duration)
                            {
                                trackTimePoint2 = 110;
                            }
                            else if (Math.Abs(trackAlbumTime - duration) <= 2)
                            {
                                trackTimePoint2 = 100;
                            }
                            else
                            {
                                trackTimePoint = 0;
                            }
                        }

                        // Year and publisher are flags of 2 and 1, set when any row of
                        // TblAlbumRelease matches; YEAR must equal the release year exactly, while
                        // the publisher goes through testValue.
                        int yearPoint = 0;

                        int publisherPoint = 0;

                        //発売年・発売元比較
                        foreach (DataRow rowRelease in this.TblAlbumRelease.Rows)
                        {
                            if (year != string.Empty && year == (string)rowRelease[_ColName.AlbumReleaseYear])
                            {
                                yearPoint = 2;
                            }
                            if (testValue(publisher, (string)rowRelease[_ColName.AlbumReleaseName]) > 0)
                            {
                                publisherPoint = 1;
                            }
                        }

                        // Sum of all the parts, at most 165 + 110 + 132 + 121 + 2 + 1 + 110 = 641.
                        int total = titlePointEx + albumPointEx + artistPointEx + trackTimePoint + yearPoint + publisherPoint + trackTimePoint2;
                        // A track whose title matched nothing is dropped unless artist, album and
                        // track number all matched and the durations are exactly equal.
                        if (titlePointEx == 0)
                        {
                            if (artistPointEx == 0 || albumPointEx == 0 || trackTimePoint == 0 || trackTimePoint2 != 110)
                            {
                                total = 0;
                            }
                        }

                        // Threshold 331: an exact title and artist alone give 297 and fail, while
                        // adding an exact album name gives 407 and passes; an exact title with a
                        // track-number match and equal duration gives 396 and passes.
                        int minPoint = 331;
                        if (total >= minPoint)
                        {
                            // Only a passing row is filled in and added to the scratch table; a
                            // failing row is never added and is discarded.
                            row[_ColName.Point] = total;
                            row[_ColName.AlbumName] = albumTitle;
                            row[_ColName.AlbumTrackTitle] = trackAlbumTitle;
                            row[_ColName.AlbumTrackNo] = albumTrackNo;

                            row[_ColName.Point_Album_Song_Title] = titlePointEx;
                            row[_ColName.Point_Album_Song_Album] = albumPointEx;
                            row[_ColName.Point_Album_Song_Artist] = artistPointEx;
                            row[_ColName.Point_Album_Song_TrackNo] = trackTimePoint;
                            row[_ColName.Point_Album_Song_Year] = yearPoint;
                            row[_ColName.Point_Album_Song_Publisher] = publisherPoint;

                            table.Rows.Add(row);
                        }
                    }

                    // Sorts by Point in descending order and keeps the first row, so each song
                    // gets at most one matching row per album, and none when no track reached 331.
                    DataRow[] rows = table.Select(
                        string.Empty, string.Format("{0} desc", _ColName.Point));
                    if (0 < rows.Length)
                    {
                        DataRow rq = this.TblMatching.NewRow();
                        copyRow(rq, rows[0]);
                        this.TblMatching.Rows.Add(rq);
                        this.TblMatching.AcceptChanges();
                    }
                }
            }


        }

        /// <summary>
        /// Copies every column of the source table by name, so the destination needs columns with
        /// the same names; here both sides are MachingTable.
        /// </summary>
        private static void copyRow(DataRow rDst, DataRow rSrc)
        {
            foreach (DataColumn col in rSrc.Table.Columns)
            {
                rDst[col.ColumnName] = rSrc[col];
            }
        }
        #endregion
    }
}
