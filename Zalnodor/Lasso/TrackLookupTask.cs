/*
 * A single track lookup against the Lasso service, built either from an audio fingerprint or from
 * a track ID. The constructor builds the TrackRequest once. Exec waits on the caller-owned
 * EventWaitHandle, sends the request with a fixed 60000 ms timeout for one response, and stores
 * the parsed XML for GetResult.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Xml;
using AMG.Lasso;

namespace Zalnodor.Lasso {
    /// <summary>
    /// Track Lookup を行うクエリー単位クラス
    /// </summary>
    internal class TrackLookupTask {

        /// <summary>
        /// Null until Exec finishes without throwing.
        /// </summary>
        private XmlDocument result;


        /// <summary>
        /// イベントオブジェクト。このイベントがsignalの場合のみ処理開始。
        /// </summary>
        private readonly EventWaitHandle evRunning;


        /// <summary>
        /// Lasso問い合わせ先URL
        /// </summary>
        private readonly string url;


        /// <summary>
        /// AMG契約番号
        /// </summary>
        private readonly string sak;


        /// <summary>
        /// TrackRequestオブジェクト
        /// </summary>
        private readonly TrackRequest req;


        /// <summary>
        /// 問い合わせに使用したSongID
        /// </summary>
        public readonly string songID;


        /// <summary>
        /// 任意で使用可能なオブジェクト
        /// </summary>
        public object Tag;

        /// <summary>
        /// リクエスト先IP等を識別するコントロールオブジェクト
        /// </summary>
        public object requestControlObject;

        /// <summary>
        /// TrackLookupTaskのコンストラクタ
        /// </summary>
        public TrackLookupTask(EventWaitHandle evRunning, string url, string sak, CultureInfo culture, string songID, Fingerprint fp) {
            this.evRunning = evRunning;
            this.url = url;
            this.sak = sak;
            this.songID = songID;
            // The request is prepared here and reused by every Exec call.
            this.req = new TrackRequest(fp);
            this.req.Language = culture;
        }
        /// <summary>
        /// The track-ID form leaves songID null, unlike the fingerprint form.
        /// </summary>
        public TrackLookupTask(EventWaitHandle evRunning, string url, string sak, CultureInfo culture, string trackID) {
            this.evRunning = evRunning;
            this.url = url;
            this.sak = sak;
            this.songID = null;
            this.req = new TrackRequest(new Track(trackID));
            this.req.Language = culture;
        }


        /// <summary>
        /// クエリーごとの解析処理
        /// </summary>
        public void Exec(int reqID, object o) {
            // The wait has no timeout; an unsignalled handle blocks this worker indefinitely.
            this.evRunning.WaitOne();

            Engine engine = new Engine();
            engine.ServerUri = new Uri(this.url);
            engine.ServiceAccessKey = this.sak;
            engine.Timeout = 60000;
            // Throws CommunicationException when no usable adapter is up, before any request is
            // sent.
            engine.DeviceId = NetworkAdapter.GetMacAddress();
            engine.UserId = CurrentUserInformation.GetUserInfoHash();

            XmlResponse response = engine.LookupXml(this.req, 1);

            // 検索結果を保存
            XmlDocument xml = new XmlDocument();
            // Parse errors throw out of Exec, leaving result as it was.
            xml.LoadXml(response.Xml);
            this.result = xml;
        }


        /// <summary>
        /// TrackLookup結果を返す
        /// </summary>
        public XmlDocument GetResult() {
            return this.result;
        }
    }
}
