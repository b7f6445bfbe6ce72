namespace Zalnodor.Music.Database.Properties {
    /// <summary>
    ///   リソースの型指定されたサポート クラスなどを厳選します。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直してください。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zalnodor.Music.Database.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   ローカライズされたテーブル名など、すべてのリソースを検索できます。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;base&gt;
        ///  &lt;delete&gt;
        ///    &lt;cmd&gt;DROP TABLE IF EXISTS T_PLAYLIST;&lt;/cmd&gt;
        ///    &lt;cmd&gt;DROP TABLE IF EXISTS T_PLAYLIST_ATTRIBUTE;&lt;/cmd&gt;
        ///    &lt;cmd&gt;DROP TABLE IF EXISTS T_PLAYLIST_SONG;&lt;/cmd&gt;
        ///    &lt;cmd&gt;DROP TABLE IF EXISTS T_PLAYLIST_SONG_ATTRIBUTE;&lt;/cmd&gt;
        ///    &lt;cmd&gt;DROP TABLE IF EXISTS T_SONG;&lt;/cmd&gt;
        ///    &lt;cmd&gt;DROP TABLE IF EXISTS T_SONG_ATTRIBUTE;&lt;/cmd&gt;
        ///  &lt;/delete&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;CREATE TABLE IF NOT EXISTS T_PLAYLIST (&lt;/cmd&gt;
        ///    &lt;cmd&gt;  [KEY] varchar(255) NOT NULL,&lt;/cmd&gt;
        ///    &lt;cmd&gt;  [VALUE] varchar(255),&lt;/cmd&gt;
        ///    &lt;cmd&gt;  [TARGET_FOLDER] [varchar](255    /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CreateStatement {
            get {
                return ResourceManager.GetString("CreateStatement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;base&gt;
        ///  &lt;delete&gt;
        ///    &lt;cmd&gt;DROP TABLE IF EXISTS T_PLAYLIST;&lt;/cmd&gt;
        ///    &lt;cmd&gt;DROP TABLE IF EXISTS T_PLAYLIST_ATTRIBUTE;&lt;/cmd&gt;
        ///    &lt;cmd&gt;DROP TABLE IF EXISTS T_PLAYLIST_SONG;&lt;/cmd&gt;
        ///    &lt;cmd&gt;DROP TABLE IF EXISTS T_PLAYLIST_SONG_ATTRIBUTE;&lt;/cmd&gt;
        ///    &lt;cmd&gt;DROP TABLE IF EXISTS T_SONG;&lt;/cmd&gt;
        ///    &lt;cmd&gt;DROP TABLE IF EXISTS T_SONG_ATTRIBUTE;&lt;/cmd&gt;
        ///  &lt;/delete&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;CREATE TABLE IF NOT EXISTS T_PLAYLIST (&lt;/cmd&gt;
        ///    &lt;cmd&gt;  [KEY] varchar(255) NOT NULL,&lt;/cmd&gt;
        ///    &lt;cmd&gt;  [VALUE] varchar(255),&lt;/cmd&gt;
        ///    &lt;cmd&gt;  [TARGET_FOLDER] [varchar](255    /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CreateStatementBasic {
            get {
                return ResourceManager.GetString("CreateStatementBasic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;base&gt;
        ///  &lt;delete&gt;
        ///    &lt;cmd&gt;&lt;/cmd&gt;
        ///  &lt;/delete&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;CREATE TABLE if not exists T_INFO
        ///                    (
        ///                    [LEVEL] varchar(32) NOT NULL,
        ///                    [MOTION] varchar(32) NOT NULL
        ///                    )&lt;/cmd&gt;
        ///    &lt;cmd&gt;&lt;/cmd&gt;
        ///  &lt;/add&gt;
        ///&lt;/base&gt;
        ///.
        /// </summary>
        internal static string CreateStatementT_INFO {
            get {
                return ResourceManager.GetString("CreateStatementT_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;base&gt;
        ///  &lt;delete&gt;
        ///    &lt;cmd&gt;&lt;/cmd&gt;
        ///  &lt;/delete&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;CREATE TABLE IF NOT EXISTS T_INFO
        ///                    (
        ///                    [LEVEL] varchar(32) NOT NULL DEFAULT ('Standard'),
        ///                    [MOTION] varchar(32) NOT NULL DEFAULT ('AutoMusic'),
        ///                    [MOTION] varchar(32) NOT NULL DEFAULT ('AutoMusic'),
        ///                    [UPDATE_LIBRARY_DATE] varchar(32) NOT NULL
        ///                    )&lt;/cmd&gt;
        ///    &lt;cmd&gt;&lt;/cmd&gt;
        ///  &lt;/add&gt;
        ///&lt;/base&gt;
        ///.
        /// </summary>
        internal static string CreateTable_T_INFO {
            get {
                return ResourceManager.GetString("CreateTable_T_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   System.Drawing の型 Bitmap に類似しているローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap pastlist01 {
            get {
                object obj = ResourceManager.GetObject("pastlist01", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;base&gt;
        ///  &lt;delete&gt;
        ///    &lt;cmd&gt;DELETE FROM T_PLAYLIST WHERE [KEY] = &apos;DATABASE_VERSION&apos; ;&lt;/cmd&gt;
        ///    &lt;cmd&gt;DELETE FROM T_PLAYLIST WHERE [KEY] = &apos;PRODUCT_TYPE&apos; ;&lt;/cmd&gt;
        ///  &lt;/delete&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;&lt;/cmd&gt;
        ///  &lt;/add&gt;
        ///&lt;/base&gt;
        ///.
        /// </summary>
        internal static string SetDBVersionAndProductType {
            get {
                return ResourceManager.GetString("SetDBVersionAndProductType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;base&gt;
        ///  &lt;delete&gt;
        ///    &lt;cmd&gt;DELETE FROM T_PLAYLIST WHERE [KEY] = &apos;DATABASE_VERSION&apos; ;&lt;/cmd&gt;
        ///    &lt;cmd&gt;DELETE FROM T_PLAYLIST WHERE [KEY] = &apos;PRODUCT_TYPE&apos; ;&lt;/cmd&gt;
        ///  &lt;/delete&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;INSERT INTO T_PLAYLIST ([KEY], VALUE) VALUES (&apos;DATABASE_VERSION&apos;, &apos;{0}&apos;);&lt;/cmd&gt;
        ///    &lt;cmd&gt;INSERT INTO T_PLAYLIST ([KEY], VALUE) VALUES (&apos;PRODUCT_TYPE&apos;, &apos;{1}&apos;);&lt;/cmd&gt;
        ///  &lt;/add&gt;
        ///&lt;/base&gt;
        ///.
        /// </summary>
        internal static string SetVersionSQLFmt {
            get {
                return ResourceManager.GetString("SetVersionSQLFmt", resourceCulture);
            }
        }
        
        internal static string String_Keyword_AllSongs {
            get {
                return ResourceManager.GetString("String_Keyword_AllSongs", resourceCulture);
            }
        }
        
        internal static string String_Keyword_Comfort {
            get {
                return ResourceManager.GetString("String_Keyword_Comfort", resourceCulture);
            }
        }
        
        internal static string String_Keyword_Hard {
            get {
                return ResourceManager.GetString("String_Keyword_Hard", resourceCulture);
            }
        }
        
        internal static string String_Keyword_HighSpeed {
            get {
                return ResourceManager.GetString("String_Keyword_HighSpeed", resourceCulture);
            }
        }
        
        internal static string String_Keyword_Melancholy {
            get {
                return ResourceManager.GetString("String_Keyword_Melancholy", resourceCulture);
            }
        }
        
        internal static string String_Keyword_Party {
            get {
                return ResourceManager.GetString("String_Keyword_Party", resourceCulture);
            }
        }
        
        internal static string String_Keyword_Picnic {
            get {
                return ResourceManager.GetString("String_Keyword_Picnic", resourceCulture);
            }
        }
        
        internal static string String_Keyword_Pop {
            get {
                return ResourceManager.GetString("String_Keyword_Pop", resourceCulture);
            }
        }
        
        internal static string String_Keyword_Powerful {
            get {
                return ResourceManager.GetString("String_Keyword_Powerful", resourceCulture);
            }
        }
        
        internal static string String_Keyword_SlowSpeed {
            get {
                return ResourceManager.GetString("String_Keyword_SlowSpeed", resourceCulture);
            }
        }
        
        internal static string String_Keyword_Soft {
            get {
                return ResourceManager.GetString("String_Keyword_Soft", resourceCulture);
            }
        }
        
        internal static string String_Keyword_Standard {
            get {
                return ResourceManager.GetString("String_Keyword_Standard", resourceCulture);
            }
        }
        
        internal static string String_Keyword_Urban {
            get {
                return ResourceManager.GetString("String_Keyword_Urban", resourceCulture);
            }
        }
        
        internal static string String_PastPlaylist {
            get {
                return ResourceManager.GetString("String_PastPlaylist", resourceCulture);
            }
        }
        
        internal static string String_SN_Amber {
            get {
                return ResourceManager.GetString("String_SN_Amber", resourceCulture);
            }
        }
        
        internal static string String_SN_Calm {
            get {
                return ResourceManager.GetString("String_SN_Calm", resourceCulture);
            }
        }
        
        internal static string String_SN_Crazy {
            get {
                return ResourceManager.GetString("String_SN_Crazy", resourceCulture);
            }
        }
        
        internal static string String_SN_Drift {
            get {
                return ResourceManager.GetString("String_SN_Drift", resourceCulture);
            }
        }
        
        internal static string String_SN_Orthodox {
            get {
                return ResourceManager.GetString("String_SN_Orthodox", resourceCulture);
            }
        }
        
        internal static string String_SN_Powerful {
            get {
                return ResourceManager.GetString("String_SN_Powerful", resourceCulture);
            }
        }
        
        internal static string String_SN_Silent {
            get {
                return ResourceManager.GetString("String_SN_Silent", resourceCulture);
            }
        }
        
        internal static string String_SN_Simple {
            get {
                return ResourceManager.GetString("String_SN_Simple", resourceCulture);
            }
        }
        
        internal static string String_SN_Sledge {
            get {
                return ResourceManager.GetString("String_SN_Sledge", resourceCulture);
            }
        }
        
        internal static string String_SN_Sync {
            get {
                return ResourceManager.GetString("String_SN_Sync", resourceCulture);
            }
        }
        
        internal static string String_SN_Upbeat {
            get {
                return ResourceManager.GetString("String_SN_Upbeat", resourceCulture);
            }
        }
        
        internal static string String_SN_Urban {
            get {
                return ResourceManager.GetString("String_SN_Urban", resourceCulture);
            }
        }
        
        internal static string String_SN_Velvety {
            get {
                return ResourceManager.GetString("String_SN_Velvety", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;base&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;INSERT INTO T_PLAYLIST_SONG (VALUE) VALUES (&apos;root&apos;);&lt;/cmd&gt;
        ///    &lt;cmd&gt;DELETE FROM T_PLAYLIST_SONG;&lt;/cmd&gt;
        ///    &lt;cmd&gt;&lt;![CDATA[
        ///    INSERT INTO T_PLAYLIST_SONG(
        ///      [TARGET_ID],
        ///      [PLAYLIST_ID],
        ///      [CONTAINER_ID],
        ///      [ALBUM_ARTIST],
        ///      [ALBUM_NAME],
        ///      [ALBUM_TRACK],
        ///      [SONG_ID],
        ///      [SYNC_ON],
        ///      [FILE_NAME],
        ///      [TARGET_FOLDER],
        ///      [PLAY_
        ///       [残りの文字列は切り詰められました]&quot;; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UpdateStatementKME2_CopyTargetSongToDefaultContainer {
            get {
                return ResourceManager.GetString("UpdateStatementKME2_CopyTargetSongToDefaultContainer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;base&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;INSERT INTO T_PLAYLIST_SONG (VALUE) VALUES (&apos;root&apos;);&lt;/cmd&gt;
        ///    &lt;cmd&gt;DELETE FROM T_PLAYLIST_SONG;&lt;/cmd&gt;
        ///    &lt;cmd&gt;INSERT INTO T_PLAYLIST_SONG(
        ///      [TARGET_ID],
        ///      [PLAYLIST_ID],
        ///      [CONTAINER_ID],
        ///      [ALBUM_ARTIST],
        ///      [ALBUM_NAME],
        ///      [ALBUM_TRACK],
        ///      [SONG_ID],
        ///      [SYNC_ON],
        ///      [FILE_NAME],
        ///      [TARGET_FOLDER],
        ///      [PLAY_TIME],
        ///      [PLAY_COUNT],
        ///      [  /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UpdateStatementKME2_CreateTargetAllSongRecords {
            get {
                return ResourceManager.GetString("UpdateStatementKME2_CreateTargetAllSongRecords", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;base&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;INSERT INTO T_PLAYLIST_SONG (VALUE) VALUES (&apos;root&apos;);&lt;/cmd&gt;
        ///    &lt;cmd&gt;DELETE FROM T_PLAYLIST_SONG;&lt;/cmd&gt;
        ///  &lt;/add&gt;
        ///&lt;/base&gt;
        ///.
        /// </summary>
        internal static string UpdateStatementKME2_DeleteTargetSong {
            get {
                return ResourceManager.GetString("UpdateStatementKME2_DeleteTargetSong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;base&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;INSERT INTO T_PLAYLIST_SONG (VALUE) VALUES (&apos;root&apos;);&lt;/cmd&gt;
        ///    &lt;cmd&gt;&lt;![CDATA[
        ///    DELETE FROM [T_SONG_ATTRIBUTE] WHERE
        ///      [TARGET_ID] = :target_id
        ///      AND
        ///      [ALBUM_ARTIST] || &apos;;&apos; || [ALBUM_NAME] || &apos;;&apos; || [ALBUM_TRACK] IN 
        ///      (
        ///        SELECT [ALBUM_ARTIST] || &apos;;&apos; || [ALBUM_NAME] || &apos;;&apos; || [ALBUM_TRACK] FROM [T_SONG]
        ///          WHERE [T_SONG].[TARGET_ID] = :target_id
        ///          AND
        ///         [ALBUM_ARTIST] || &apos;;&apos; || [ALBUM_NAME] || &apos;;&apos; || [ALBUM_TRAC
        ///       [残りの文字列は切り詰められました]&quot;; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UpdateStatementKME2_DeleteTargetSongAttribute {
            get {
                return ResourceManager.GetString("UpdateStatementKME2_DeleteTargetSongAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;base&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;INSERT INTO T_PLAYLIST_SONG (VALUE) VALUES (&apos;root&apos;);&lt;/cmd&gt;
        ///    &lt;cmd&gt;DELETE FROM T_PLAYLIST_SONG;&lt;/cmd&gt;
        ///    &lt;cmd&gt;&lt;![CDATA[
        ///    INSERT INTO T_PLAYLIST_SONG(
        ///      [TARGET_ID],
        ///      [PLAYLIST_ID],
        ///      [CONTAINER_ID],
        ///      [ALBUM_ARTIST],
        ///      [ALBUM_NAME],
        ///      [ALBUM_TRACK],
        ///      [SONG_ID],
        ///      [SYNC_ON],
        ///      [FILE_NAME],
        ///      [TARGET_FOLDER],
        ///      [PLAY_
        ///       [残りの文字列は切り詰められました]&quot;; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UpdateStatementKME2_MoveLibraryPlaylistAttToTarget1 {
            get {
                return ResourceManager.GetString("UpdateStatementKME2_MoveLibraryPlaylistAttToTarget1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;base&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;INSERT INTO T_PLAYLIST_SONG (VALUE) VALUES (&apos;root&apos;);&lt;/cmd&gt;
        ///    &lt;cmd&gt;DELETE FROM T_PLAYLIST_SONG;&lt;/cmd&gt;
        ///    &lt;cmd&gt;&lt;![CDATA[
        ///    INSERT INTO T_PLAYLIST_SONG(
        ///      [TARGET_ID],
        ///      [PLAYLIST_ID],
        ///      [CONTAINER_ID],
        ///      [ALBUM_ARTIST],
        ///      [ALBUM_NAME],
        ///      [ALBUM_TRACK],
        ///      [SONG_ID],
        ///      [SYNC_ON],
        ///      [FILE_NAME],
        ///      [TARGET_FOLDER],
        ///      [PLAY_
        ///       [残りの文字列は切り詰められました]&quot;; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UpdateStatementKME2_MoveLibraryPlaylistSongToTarget {
            get {
                return ResourceManager.GetString("UpdateStatementKME2_MoveLibraryPlaylistSongToTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;base&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;INSERT INTO T_PLAYLIST_SONG (VALUE) VALUES (&apos;root&apos;);&lt;/cmd&gt;
        ///    &lt;cmd&gt;&lt;![CDATA[
        ///    INSERT INTO T_PLAYLIST (
        ///      [TARGET_ID],
        ///      [PLAYLIST_ID],
        ///      [CONTAINER_ID],
        ///      [TITLE],
        ///      [RELEASE_DATE],
        ///      [INTRODUCTION],
        ///      [TARGET_FOLDER]
        ///    )
        ///    SELECT
        ///      :target_id,
        ///      [PLAYLIST_ID],
        ///      [CONTAINER_ID],
        ///      [TITLE],
        ///      [RELEASE_DATE],
        ///      [INTRODUCTION],
        ///  [残りの文字列は切り詰められました]&quot;; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UpdateStatementKME2_MoveLibraryPlaylistToTarget {
            get {
                return ResourceManager.GetString("UpdateStatementKME2_MoveLibraryPlaylistToTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;base&gt;
        ///  &lt;add&gt;
        ///    &lt;cmd&gt;DELETE FROM T_PLAYLIST_SONG;&lt;/cmd&gt;
        ///    &lt;cmd&gt;INSERT INTO T_PLAYLIST_SONG (VALUE) VALUES (&apos;root&apos;);&lt;/cmd&gt;
        ///    &lt;cmd&gt;&lt;![CDATA[
        ///    INSERT INTO T_PLAYLIST_SONG(
        ///      [TARGET_ID],
        ///      [PLAYLIST_ID],
        ///      [CONTAINER_ID],
        ///      [ALBUM_ARTIST],
        ///      [ALBUM_NAME],
        ///      [ALBUM_TRACK],
        ///      [SONG_ID],
        ///      [SYNC_ON],
        ///      [FILE_NAME],
        ///      [TARGET_FOLDER],
        ///      [PLAY_TIME],
        ///      [PLAY_COUNT],
        ///      [  /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UpdateStatementKME2_ReplacePlaylistSongTargetToLibrary {
            get {
                return ResourceManager.GetString("UpdateStatementKME2_ReplacePlaylistSongTargetToLibrary", resourceCulture);
            }
        }
    }
}
