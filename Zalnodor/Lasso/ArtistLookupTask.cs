/*
 * Artist lookups against the Lasso service. A static check rejects empty artist IDs and a fixed
 * set of placeholder codes. ArtistLookupTask waits on a caller-owned EventWaitHandle, then builds
 * an Engine, sends one performer request for a single response and stores the parsed XML for
 * GetResult. ArtistLookupTaskEx adds a songID so a caller can tie the artist result back to a
 * song.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Xml;
using AMG.Lasso;
using Zalnodor.Utility;

namespace Zalnodor.Lasso {

    #region 管理クラス

    public class ArtistLookupUtility {

        /// <summary>
        /// 例外のArtistIDを定義している文字列定数定義クラス
        /// </summary>
        public class ExceptionArtistID {
            /// <summary>
            /// 存在しないArtistID
            /// </summary>
            public const string None = "NB";

            /// <summary>
            /// サウンドトラック
            /// </summary>
            public const string MovieSoundtrack = "MST";

            /// <summary>
            ///サウンドエフェクト 
            /// </summary>
            public const string SoundEffects = "SFX";

            /// <summary>
            /// さまざまなアーティスト
            /// </summary>
            public const string VariousArtists = "VA";

            /// <summary>
            /// カラオケ(資料には無かった)
            /// </summary>
            public const string Karaoke = "KAR";
        }

        /// <summary>
        /// ArtistIDが有効かを判定する
        /// </summary>
        /// <param name="artistID">ArtistID</param>
        /// <returns>artistIDが有効な場合はtrue、そうでなければfalse</returns>
        public static bool IsAvailableArtistID(string artistID) {
            // Null and empty are rejected first, so the switch only sees non-empty text.
            if (string.IsNullOrEmpty(artistID)) return false;

            // Matching is exact and case-sensitive: "VA" is rejected but "va" passes, and any
            // other non-empty string returns true.
            switch (artistID) {
                case ExceptionArtistID.None:
                case ExceptionArtistID.MovieSoundtrack:
                case ExceptionArtistID.SoundEffects:
                case ExceptionArtistID.VariousArtists:
                case ExceptionArtistID.Karaoke:
                    return false;

                default:
                    break;
            }
            return true;
        }
    }

    #endregion


    /// <summary>
    /// ArtistLookup を行うクエリー単位クラス
    /// </summary>
    internal class ArtistLookupTask {

        /// <summary>
        /// Null until Exec completes without throwing; GetResult returns it as is.
        /// </summary>
        private XmlDocument result;

        /// <summary>
        /// イベントオブジェクト。このイベントがsignalの場合のみ処理開始。
        /// </summary>
        private EventWaitHandle evRunning;


        /// <summary>
        /// Lasso問い合わせ先URL
        /// </summary>
        private string url;


        /// <summary>
        /// AMG契約番号
        /// </summary>
        private string sak;
   
        /// <summary>
        /// Language
        /// </summary>
        private CultureInfo culture;

        /// <summary>
        /// 問い合わせに使用するArtistID
        /// </summary>
        public readonly string artistID;


        /// <summary>
        /// 任意で使用可能なオブジェクト
        /// </summary>
        public object Tag;

        /// <summary>
        /// リクエスト先IP等を識別するコントロールオブジェクト
        /// </summary>
        public object requestControlObject;


        /// <summary>
        /// ArtistLookupTaskコンストラクタ
        /// </summary>
        public ArtistLookupTask(EventWaitHandle evRunning, string url, string sak, CultureInfo culture, string artistID) {
            this.evRunning = evRunning;
            this.url = url;
            this.sak = sak;
            this.culture = culture;
            this.artistID = artistID;
        }
        

        /// <summary>
        /// クエリーごとの解析処理
        /// </summary>
        public void Exec(int reqID, object o) {
            // Blocks with no timeout until the owner signals the handle.
            this.evRunning.WaitOne();

            Engine engine = new Engine();
            engine.ServerUri = new Uri(this.url);
            engine.ServiceAccessKey = this.sak;
            engine.Timeout = 60000;
            engine.DeviceId = NetworkAdapter.GetMacAddress();
            // GetMacAddress throws CommunicationException when no adapter qualifies, ending Exec
            // before the request is built.
            engine.UserId = CurrentUserInformation.GetUserInfoHash();

            // The request asks for an artist record keyed by artistID. IsAvailableArtistID is not
            // called here, so placeholder codes reach the server unless the caller filters them
            // before queuing.
            PerformerRequest req = new PerformerRequest(PerformerType.Artist, new Performer(this.artistID));
            req.Language = this.culture;
            XmlResponse response = engine.LookupXml(req, 1);

            // 検索結果を保存
            XmlDocument xml = new XmlDocument();
            // A parse failure throws out of Exec and leaves result unchanged.
            xml.LoadXml(response.Xml);
            this.result = xml;
        }


        /// <summary>
        /// ArtistLookup結果を返す
        /// </summary>
        public XmlDocument GetResult() {
            return this.result;
        }
    }


    /// <summary>
    /// Carries a songID alongside the inherited artist query; the query itself is the same.
    /// </summary>
    internal class ArtistLookupTaskEx : ArtistLookupTask {

        public readonly string songID;


        public ArtistLookupTaskEx(EventWaitHandle evRunning, string url, string sak, CultureInfo culture, string artistID, string songID)
            : base(evRunning, url, sak, culture, artistID) {
            // songID is only stored; the inherited Exec does not read it.
            this.songID = songID;
        }
    }
}
