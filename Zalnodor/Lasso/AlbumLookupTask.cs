/*
 * Three query classes for the Lasso service share one pattern. The constructor stores connection
 * settings and query keys. Exec builds an Engine, sends one album request, parses the XML reply
 * and keeps it, and GetResult hands that document back. Exec has the (int, object) shape of
 * TaskMethodHandler so a background task manager can run it, and it never reads those two
 * arguments. The two album lookup classes first block on a caller-owned EventWaitHandle, so the
 * owner can hold queued work until the handle is set; TaskTocGet starts at once. Results stay null
 * until Exec finishes without throwing, and network or XML parsing exceptions escape to the
 * runner.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Xml;
using AMG.Lasso;
using Zalnodor.Utility;

namespace Zalnodor.Lasso {
    /// <summary>
    /// Album/Track Lookup を行うクエリー単位クラス
    /// </summary>
    internal class AlbumLookupTask {

        /// <summary>
        /// Set only at the end of a successful Exec; GetResult returns null before that or after a
        /// failed run.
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
       /// Filled only by the track constructor; the album constructor leaves it null.
       /// </summary>
       public readonly string songID;


       public readonly string trackID;


       /// <summary>
       /// Set only by the album constructor; the track constructor leaves it null.
       /// </summary>
       public readonly string albumID;


       /// <summary>
       /// Chosen by the constructor: the track form binds ExecAlbumTrackLookup and the album form
       /// binds ExecAlbumLookup, so the runner executes whichever query matches how the task was
       /// built.
       /// </summary>
       public readonly TaskMethodHandler Exec;


       /// <summary>
       /// 任意で使用可能なオブジェクト
       /// </summary>
       public object Tag;

       /// <summary>
       /// リクエスト先IP等を識別するコントロールオブジェクト
       /// </summary>
       public object requestControlObject;


        /// <summary>
        /// 1つのタスクに対して受け取りたい応答の最大数を指定します。
        /// </summary>
        public int maxResponses = 1;

        /// <summary>
        /// クエリーの最大待機時間をミリ秒数で指定します。
        /// </summary>
        public int timeout = 60000;


        /// <summary>
        /// AlbumLookupTaskコンストラクタ
        /// </summary>
        public AlbumLookupTask(EventWaitHandle evRunning, string url, string sak, CultureInfo culture, string songID, string trackID) {
            this.evRunning = evRunning;
            this.url = url;
            this.sak = sak;
            this.culture = culture;
            this.songID = songID;
            this.trackID = trackID;

            this.Exec = new TaskMethodHandler(this.ExecAlbumTrackLookup);
            this.albumID = null;
        }
        /// <summary>
        /// クエリーごとの解析処理
        /// </summary>
        private void ExecAlbumTrackLookup(int reqID, object o) {
            // WaitOne has no timeout, so the worker stays blocked here until the owner signals the
            // handle; a handle that is never set keeps this task from sending its request.
            this.evRunning.WaitOne();

            Engine engine = new Engine();
            engine.ServerUri = new Uri(this.url);
            engine.ServiceAccessKey = this.sak;
            engine.Timeout = this.timeout;
            // GetMacAddress scans the adapters on every run and throws CommunicationException when
            // none qualifies, ending Exec before any request is sent; the user hash is cached
            // after its first computation.
            engine.DeviceId = NetworkAdapter.GetMacAddress();
            engine.UserId = CurrentUserInformation.GetUserInfoHash();

            // The single trackID becomes a one-element array because AlbumTracksRequest takes a
            // track list.
            Track[] tracks = new Track[] { new Track(this.trackID) };
            AlbumTracksRequest req = new AlbumTracksRequest(tracks);
            req.Language = this.culture;
            // maxResponses limits how many responses the server may return; with the default of 1,
            // one response is asked for.
            XmlResponse response = engine.LookupXml(req, this.maxResponses);

            // 検索結果を保存
            XmlDocument xml = new XmlDocument();
            // LoadXml throws on malformed text, and result is assigned only afterwards, so a parse
            // failure leaves result unchanged.
            xml.LoadXml(response.Xml);
            this.result = xml;
        }


        /// <summary>
        /// AlbumLookupTaskコンストラクタ
        /// </summary>
        public AlbumLookupTask(EventWaitHandle evRunning, string url, string sak, CultureInfo culture, string albumID) {
            this.evRunning = evRunning;
            this.url = url;
            this.sak = sak;
            this.culture = culture;
            this.songID = null;
            this.trackID = null;

            this.Exec = new TaskMethodHandler(this.ExecAlbumLookup);
            this.albumID = albumID;
        }
        /// <summary>
        /// クエリーごとの解析処理
        /// </summary>
        private void ExecAlbumLookup(int reqID, object o) {
            this.evRunning.WaitOne();

            Engine engine = new Engine();
            engine.ServerUri = new Uri(this.url);
            engine.ServiceAccessKey = this.sak;
            // This path uses a fixed 60000 ms timeout and a response limit of 1, so changing the
            // timeout and maxResponses fields does not affect album-ID lookups.
            engine.Timeout = 60000;
            engine.DeviceId = NetworkAdapter.GetMacAddress();
            engine.UserId = CurrentUserInformation.GetUserInfoHash();

            Album album = new Album(this.albumID);
            AlbumRequest req = new AlbumRequest(album);
            req.Language = this.culture;
            XmlResponse response = engine.LookupXml(req, 1);

            // 検索結果を保存
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(response.Xml);
            this.result = xml;
        }



        /// <summary>
        /// AlbumLookup結果を返す
        /// </summary>
        public XmlDocument GetResult() {
            return this.result;
        }
    }

    /// <summary>
    /// Album/Track Lookup を行うクエリー単位クラス
    /// </summary>
    internal class AlbumLookupTaskByMultiTracks {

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
       /// Each ID becomes one track in a single request, in the same order.
       /// </summary>
       public readonly string[] trackIDs;


       public readonly string albumID;


       public readonly TaskMethodHandler Exec;


       /// <summary>
       /// 任意で使用可能なオブジェクト
       /// </summary>
       public object Tag;

       /// <summary>
       /// リクエスト先IP等を識別するコントロールオブジェクト
       /// </summary>
       public object requestControlObject;


        /// <summary>
        /// 1つのタスクに対して受け取りたい応答の最大数を指定します。
        /// </summary>
        public int maxResponses = 1;

        /// <summary>
        /// クエリーの最大待機時間をミリ秒数で指定します。
        /// </summary>
        public int timeout = 60000;


        /// <summary>
        /// AlbumLookupTaskByMultiTracksコンストラクタ
        /// </summary>
        public AlbumLookupTaskByMultiTracks(EventWaitHandle evRunning, string url, string sak, CultureInfo culture, string[] trackIDs) {
            this.evRunning = evRunning;
            this.url = url;
            this.sak = sak;
            this.culture = culture;

            this.trackIDs = trackIDs;

            this.Exec = new TaskMethodHandler(this.ExecAlbumTrackLookup);
            this.albumID = null;
        }
        /// <summary>
        /// クエリーごとの解析処理
        /// </summary>
        private void ExecAlbumTrackLookup(int reqID, object o) {
            this.evRunning.WaitOne();

            Engine engine = new Engine();
            engine.ServerUri = new Uri(this.url);
            engine.ServiceAccessKey = this.sak;
            engine.Timeout = this.timeout;
            engine.DeviceId = NetworkAdapter.GetMacAddress();
            engine.UserId = CurrentUserInformation.GetUserInfoHash();

            // trackIDs.Length is read directly, so a null array throws NullReferenceException
            // before any request is built; an empty array yields an empty track list.
            Track[] tracks = new Track[trackIDs.Length];
            for(int i = 0;i < trackIDs.Length;i++) {
                tracks[i] = new Track(trackIDs[i]);
            }
            AlbumTracksRequest req = new AlbumTracksRequest(tracks);
            req.Language = this.culture;
            XmlResponse response = engine.LookupXml(req, this.maxResponses);

            // 検索結果を保存
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(response.Xml);
            this.result = xml;
        }

        /// <summary>
        /// AlbumLookup結果を返す
        /// </summary>
        public XmlDocument GetResult() {
            return this.result;
        }
    }
    
    /// <summary>
    /// Lassoクエリー1单位にあたるTocGetクラス
    /// </summary>
    internal class TaskTocGet {

        #region 定数

        /// <summary>
        /// Lassoへ要求するTOC最大取得数
        /// </summary>
        private const int MAX_TOCS = 30;

        /// <summary>
        /// Lasso通信にかかるタイムアウト
        /// </summary>
        private const int TIMEOUT = 60000;

        #endregion


        #region フィールド

        private System.Xml.XmlDocument result;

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

        #endregion

        /// <summary>
        /// The TOC string as given; TocGetterProgressGui uses it as the key into foundTocs, so it
        /// must match the string the task was queued with.
        /// </summary>
        public readonly string tocID;

        /// <summary>
        /// リクエスト先IP等を識別するコントロールオブジェクト
        /// </summary>
        public object requestControlObject;

        /// <summary>
        /// TaskTocGetのコンストラクタ
        /// </summary>
        public TaskTocGet(string url, string sak, CultureInfo culture, string tocID) {
            this.url = url;
            this.sak = sak;
            this.culture = culture;
            this.tocID = tocID;
        }

        /// <summary>
        /// クエリーごとの解析処理
        /// </summary>
        public void Exec(int reqID, object o) {

            // There is no wait handle here: the task sends its request as soon as the runner calls
            // Exec.
            Engine engine = new Engine();
            engine.ServerUri = new Uri(this.url);
            engine.ServiceAccessKey = this.sak;
            engine.Timeout = TIMEOUT;
            engine.DeviceId = NetworkAdapter.GetMacAddress();
            engine.UserId = CurrentUserInformation.GetUserInfoHash();

            // The album is identified by the disc's TOC instead of by an ID.
            AlbumRequest req = new AlbumRequest(AMG.Lasso.CdToc.FromString(tocID));
            req.Language = this.culture;
            // Up to MAX_TOCS (30) responses may come back for one TOC; TocGetterProgressGui later
            // prunes them with cleanupTocResult.
            XmlResponse response = engine.LookupXml(req, MAX_TOCS);

            // 検索結果を保存
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(response.Xml);
            this.result = xml;

        }


        /// <summary>
        /// TocGet結果を返す
        /// </summary>
        public System.Xml.XmlDocument GetResult() {
            return this.result;
        }
    }
}
