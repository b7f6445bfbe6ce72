/*
 * Works out where each song goes on a target device, as a folder and file name per SONG_ID, when
 * song rows are copied from a new table into the device's table. Each translator answers
 * CnvTargetFolder and CnvTargetFile for a row. Comp sorts a new/old row pair into Add, Delete,
 * Update or None, and SyncCopy writes the standard copy plus the translated folder and name. The
 * flat translator reads a SONG_ID-to-file map from its static helper, which shortens long names
 * and numbers clashing ones. The foldered translator builds all its state in its constructor from
 * the files on disk, the previous song table and the current one, and only reads that state
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security;
using System.Text.RegularExpressions;
using Zalnodor.Music.Types;
using Zalnodor.Utility;

namespace Zalnodor.Music.Database {
	// Master Database class
	public partial class MasterDBObject3 : IMasterDatabase2, IUSBDatabase2, IMasterDatabaseBase, IDisposable {
		/// <summary>
		/// Disposing this view through IDisposable also disposes the DataTable it wraps, so that
		/// table must not be used afterwards.
		/// </summary>
		private class TableView : DataView, IDisposable {
			public TableView(DataTable table)
				: base(table) {
			}


			void IDisposable.Dispose() {
				DataTable dt = Table;
				Table = null;
				dt.Dispose();
				base.Dispose();
			}
		}

		private delegate void PrivateReportProgressDelegate(int now, int max);

		#region ISongFilePathTransrator実装クラス
		internal partial class ArtistAlbumSongFilePathTransrator : ISongFilePathTransrator {
			/// <summary>
			/// Unlike the other translators, this SyncCopy leaves TARGET_FOLDER and FILE_NAME as
			/// the standard copy wrote them.
			/// </summary>
			public void SyncCopy(DataRow rDst, DataRow rSrc) {
				TableUtilitiy.StandardSyncCopy(rDst, rSrc);
			}
		}

		/// <summary>
		/// Puts every song in one flat folder and takes each file name from the SONG_ID-keyed map
		/// given to the constructor.
		/// </summary>
		internal class V1_6SongFilePathTransrator : ISongFilePathTransrator {
			/// <summary>
			/// A SONG_ID mapped to "" (a deleted row) yields an empty FILE_NAME, the same as an
			/// absent one.
			/// </summary>
			private readonly IDictionary<string, string> _dictID2File;

			public V1_6SongFilePathTransrator(IDictionary<string, string> dictID2File) {
				_dictID2File = dictID2File;
			}


			public virtual string CnvTargetFolder(DataRow rSrc) {
				return "MyMusic/";
			}

			public virtual string CnvTargetFile(DataRow rSrc) {
				string id = (string)rSrc["SONG_ID"];
				if(!_dictID2File.ContainsKey(id)) {
					return string.Empty;
				}
				return _dictID2File[id];
			}

			/// <summary>
			/// Only the order of the two SONG_IDs decides Add or Delete: new "B" against old "C"
			/// gives Add, and new "C" against old "B" gives Delete. Equal IDs go on to the three
			/// field checks, and the first one that differs returns Update.
			/// </summary>
			public virtual RowCompResult Comp(DataRow rDst, DataRow rSrc) {
				// レコードの比較
				string strIdL = (string)rSrc["SONG_ID"];	// 新
				string strIdR = (string)rDst["SONG_ID"];	// 旧
				int nRes = (strIdL).CompareTo(strIdR);

				if(nRes < 0) {
					// 旧に存在しない、追加レコード
					return RowCompResult.Add;
				}
				if(0 < nRes) {
					// レコードが新に存在しない、削除レコード
					return RowCompResult.Delete;
				}
				// レコードは新旧双方に存在する場合

				// 更新日の比較
				if((string)rSrc["MODIFIED"] != (string)rDst["MODIFIED"]) {
					// 更新日が違ったら、更新レコードとみなす
					return RowCompResult.Update;
				}

				// 転送先フォルダー名の比較
				if(CnvTargetFolder(rSrc) != (string)rDst["TARGET_FOLDER"]) {
					// フォルダー名が違ったら、更新レコードとみなす
					return RowCompResult.Update;
				}

				// 転送先ファイル名の比較
				if(CnvTargetFile(rSrc) != (string)rDst["FILE_NAME"]) {
					// ファイル名が違ったら、更新レコードとみなす
					return RowCompResult.Update;
				}

				// 変更なし
				return RowCompResult.None;
			}

			/// <summary>
			/// The standard copy runs first so that the translated folder and file name replace
			/// whatever it wrote to those columns.
			/// </summary>
			public virtual void SyncCopy(DataRow rDst, DataRow rSrc) {
				TableUtilitiy.StandardSyncCopy(rDst, rSrc);
				rDst["TARGET_FOLDER"] = CnvTargetFolder(rSrc);
				rDst["FILE_NAME"] = CnvTargetFile(rSrc);
			}

			/// <summary>
			/// プレイリストの曲テーブルとターゲット機器の情報から、指定したターゲット機器のファイル名の辞書を作成します。
			/// </summary>
			/// <param name="dev">ターゲット機器</param>
			/// <param name="tblPlaylistSong">プレイリストの曲テーブル</param>
			public static IDictionary<string, string> GetDictID2File_FromPlaylistSongTable(ITargetDevice dev, DataTable tblPlaylistSong) {
				// Maximum file name length in characters, extension included.
				int nLimitFileName = dev is ICDRDevice ? 56 : 120;
				var dic = new Dictionary<string, string>();
				using(var tvSong = new DataView()) {
						// Names are counted case-insensitively, so "Song.mp3" and "song.MP3"
						// clash. The value is the next suffix number to try for that name.
						var htFiles = new Dictionary<string, int>(new CustomComparer(System.Globalization.CompareOptions.IgnoreCase));
						var arlDupFile = new List<string>();
						var dic2 = new Dictionary<string, string>();

						// Case sensitivity is forced on only while the view is sorted and copied
						// out, and the finally block restores it even if a cast throws.
						bool bCs = tblPlaylistSong.CaseSensitive;
						try {
							tblPlaylistSong.CaseSensitive = true;
							tvSong.Table = tblPlaylistSong;
							tvSong.Sort = "ALBUM_NAME, ALBUM_TRACK";
							var rvAry = new DataRowView[tvSong.Count];
							tvSong.CopyTo(rvAry, 0);

							#region １回目のループ
							// Rows are taken in album-name then track order, so among clashing
							// names the earliest song keeps the plain name and later ones are
							// numbered in the second pass.
							foreach(DataRowView	rv in rvAry) {
								string strId = (string)rv["SONG_ID"];
								var act = (SyncAction)rv["SYNC_ACTION"];

								// 削除？
								if(act == SyncAction.Delete) {
									// Deleted songs get an empty name and reserve nothing in
									// htFiles.
									dic.Add(strId, "");
									continue;		// 削除は別途
								}

								string strFile = (string)rv["FILE_NAME"];	// 読み取り用

								// 桁数を短くする必要ある?
								if(nLimitFileName < strFile.Length) {
									// この場合、拡張子は3文字以内のはず
									string strExt = Path.GetExtension(strFile);
									// With limit 120, a 130-character name ending ".mp3" has a
									// 126-character stem. That stem is cut to 116, passed through
									// SafeFileName and rejoined with ".mp3", and the shortened
									// name is what gets checked for clashes.
									string strNoExt = Path.GetFileNameWithoutExtension(strFile);

									// 桁数を削るとともに、危険なファイル名は変更再生成する
									string strNoExtNoExt = strNoExt.Substring(0, nLimitFileName - strExt.Length);
									strNoExtNoExt = StringFunctions.SafeFileName(strNoExtNoExt);
									strFile = strNoExtNoExt + strExt;

								}

								// 重複ファイル名がないか?
								if(!htFiles.ContainsKey(strFile)) {
									// 重複がないので即決
									htFiles.Add(strFile, 1);
									dic.Add(strId, strFile);
								} else {
									// 重複の可能性がある
									arlDupFile.Add(strId);	// ２回目のループのために情報をキープ
									dic2.Add(strId, strFile);
								}
							}
							#endregion
						} finally {
							// Detaching the view before the using block disposes it leaves the
							// caller's table alone; the second pass needs only the dictionaries.
							tvSong.Table = null;
							tblPlaylistSong.CaseSensitive = bCs;
						}

						#region ２回目のループ
						// Every name in dic2 is already a key of htFiles, which is how it got into
						// dic2, so the lookup below cannot miss.
						foreach(string id in arlDupFile) {
							string strFile = dic2[id];
							string strNoExt = Path.GetFileNameWithoutExtension(strFile);
							string strExt = Path.GetExtension(strFile);
							string strFileNext = strFile;

							// 存在しない番号があるので、その番号を使いながら１つ進める、という作業
							int idx;
							do {
								// The counter moves forward before each try, so later duplicates
								// continue from the last number used. For "a.mp3" the first
								// duplicate tries "a(1).mp3", then "a(2).mp3" if that name is
								// taken.
								idx = htFiles[strFile];		// 1以上のはず
								htFiles[strFile] = htFiles[strFile] + 1;	// +1しておく
								string strSuffix = string.Format("({0})", idx);
								string strBase = strNoExt;
								// With limit 56, a 54-character stem plus "(1)" and ".mp3" makes
								// 61, so the stem is cut to 49 to give exactly 56.
								if(nLimitFileName < strBase.Length + strSuffix.Length + strExt.Length) {
									strBase = strBase.Substring(0, Math.Max(0, nLimitFileName - strSuffix.Length - strExt.Length));
								}
								strFileNext = strBase + strSuffix + strExt;
							} while(htFiles.ContainsKey(strFileNext)); // 存在しない番号を使う
							// Reserving the chosen name means a later duplicate cannot produce it
							// again.
							htFiles.Add(strFileNext, 1);
							dic.Add(id, strFileNext);
						}
						#endregion
					}
				return dic;
			}

		}
		#endregion

		#region SolvimexSongFilePathTransrator
		/// <summary>
		/// Spreads songs over hex-named subfolders of MyMusic with at most LIMIT_FILES entries
		/// each, and keeps a song in the folder and under the name recorded for it last time where
		/// possible.
		/// </summary>
		internal class SolvimexSongFilePathTransrator : ISongFilePathTransrator {
			private class DirAndFile {
				public string nDir = "00";
				public string fileName = "";

				public DirAndFile(string nDir, string fileName) {
					this.nDir = nDir;
					this.fileName = fileName;
				}
			}

			/// <summary>
			/// Subfolder names and file names found on disk both count toward this cap, because
			/// they share one dictionary.
			/// </summary>
			private const int LIMIT_FILES = 255;
			/// <summary>
			/// Maps a folder name to a dictionary of entry name to owning SONG_ID. An empty owner
			/// means the entry is on disk but no song has claimed it yet.
			/// </summary>
			private Dictionary<string, Dictionary<string, string>> _files;
			/// <summary>
			/// Group 1 is the folder name: either three or more hex digits not starting with 0, or
			/// exactly two. "MyMusic/0a/" and "MyMusic/1f3/" match; "MyMusic/012/" and "MyMusic/7/"
			/// do not.
			/// </summary>
			private readonly Regex _re = new Regex(@"MyMusic/(([1-9a-fA-F][0-9a-fA-F]{2,})|([0-9a-fA-F]{2}))/");
			private readonly IDictionary<string, DirAndFile> _dictID2File = new Dictionary<string, DirAndFile>();
			private CustomComparer cmp = new CustomComparer(System.Globalization.CompareOptions.IgnoreCase);
			/// <summary>
			/// The three steps at the end must run in this order: earlier placements claim their
			/// entries first, deleted songs then free theirs, and only after that do new songs get
			/// the remaining space.
			/// </summary>
			public SolvimexSongFilePathTransrator(string sTargetRoot, DataTable tblSongLast, DataTable tblSongNow, int iTargetID, bool bV20Recover) {
				//循環参照予防のためMasterDBObject2は未使用
				_files = new Dictionary<string, Dictionary<string, string>>(cmp);

				//sTargetRootからMyMusic配下を検索して_filesへ登録
				string strMyMusic = Path.Combine(sTargetRoot, "MyMusic");
				if(Directory.Exists(strMyMusic)) {
					foreach(string strDir in Directory.GetDirectories(strMyMusic)) {
						//MyMusic\DIR名
						string s = string.Format("MyMusic/{0}/", Path.GetFileName(strDir));
						Match m = _re.Match(s);
						if(m.Success) {
							string n = m.Groups[1].Value;
							if(!_files.ContainsKey(n)) {
								_files.Add(n, new Dictionary<string, string>(cmp));
							}

							//指定したディレクトリが存在しない場合は例外が飛ぶが
							//事前にExistsをチェックしてあるので問題なし
							if(Directory.Exists(strDir)) {
								//サブディレクトリの抽出
								foreach(string sub in Directory.GetDirectories(strDir)) {
									// Subfolders are registered as unowned entries, so they take
									// up room and block file names equal to them.
									_files[n].Add(Path.GetFileName(sub), "");	// 旧バージョンではキーのみ使用
								}

								//ディレクトリ内ファイルの抽出
								foreach(string fi in System.IO.Directory.GetFiles(strDir)) {
									// Writable audio files in two-digit folders are deleted and
									// left out, which frees their slots. If deleting throws one of
									// the caught exceptions, the file is registered as usual.
									if(bV20Recover && n.Length == 2) {
										// 読み取り専用でない２桁フォルダー内の音楽ファイルは消す(2.0アップデート対応)
										try {
											FileInfo fiFi = new FileInfo(fi);
											if(!fiFi.IsReadOnly) {
												string strExt = fiFi.Extension.ToLower();
												if(strExt == ".m4a" || strExt == ".mp3" || strExt == ".wav" || strExt == ".wma") {
													fiFi.Delete();
													continue;
												}
											}
										} catch(IOException) {
										} catch(SecurityException) {
										} catch(UnauthorizedAccessException) {
										}
									}
									_files[n].Add(Path.GetFileName(fi), "");	// 旧バージョンではキーのみ使用
								}
							}
						}
					}
				}
				_initLastTable(tblSongLast);
				_removeDeleteRec(tblSongNow, iTargetID);
				_addNewRec(tblSongNow, iTargetID);
			}

			/// <summary>
			/// 前回との差分ファイルの特定
			/// </summary>
			/// <param name="tblSong">テーブル</param>
			private void _initLastTable(DataTable tblSong) {
				// Replays the previous table. Each row whose TARGET_FOLDER matches _re claims its
				// file in that folder. If the name is new there and the folder is full, the row
				// moves to the first folder "00", "01", … that is missing, or that has room and
				// lacks the name.
				bool b = tblSong.CaseSensitive;
				DataView v = null;
				try {
					v = new DataView();
					v.Table = tblSong;
					v.Sort = "ALBUM_NAME, ALBUM_TRACK";

					foreach(int n in LoopContext.Counter(v.Count)) {
						string strTgtFolder = (string)v[n]["TARGET_FOLDER"];
						string strTgtFile = (string)v[n]["FILE_NAME"];
						string strId = (string)v[n]["SONG_ID"];
						Match m = _re.Match(strTgtFolder);

						if(m.Success) {
							string s = m.Groups[1].Value;
							if(!_files.ContainsKey(s)) {
								_files.Add(s, new Dictionary<string, string>(cmp));
							}
							// A file already present is taken over by this SONG_ID without
							// changing the folder's count.
							if(_files[s].ContainsKey(strTgtFile)) {
								_files[s][strTgtFile] = strId;
							} else {
								if(LIMIT_FILES <= _files[s].Count) {
									//上限以上入れるのは無駄なので、上限未満のフォルダが見つかるまでフォルダを増やす
									int i = 0;
									while(true) {
										// i = 10 gives "0a", 255 gives "ff" and 256 gives "100".
										s = string.Format("{0:x02}", i);
										if(!_files.ContainsKey(s)) {
											Dictionary<string, string> ht = new Dictionary<string, string>(cmp);
											_files.Add(s, ht);
											break;
										} else if(_files[s].Count < LIMIT_FILES && !_files[s].ContainsKey(strTgtFile)) {
											break;
										}
										i++;
									}
								}
								_files[s].Add(strTgtFile, strId);
							}
							//歌の対応表
							if(_dictID2File.ContainsKey(strId)) {
								_dictID2File[strId].nDir = s;
								_dictID2File[strId].fileName = strTgtFile;
							} else {
								_dictID2File.Add(strId, new DirAndFile(s, strTgtFile));
							}
						}
					}
				} finally {
					if(v != null) {
						v.Dispose();
						v = null;
					}
				}
			}

			/// <summary>
			/// Frees the entries of this target's Delete rows so that _addNewRec can reuse them.
			/// Rows whose folder does not match or is not registered are skipped, and their SONG_ID
			/// stays mapped.
			/// </summary>
			private void _removeDeleteRec(DataTable tblSong, int iTargetID) {
				bool b = tblSong.CaseSensitive;
				DataView v = null;

				try {
					tblSong.CaseSensitive = true;
					v = new DataView();
					v.Table = tblSong;
					v.Sort = "ALBUM_NAME, ALBUM_TRACK";
					v.RowFilter = string.Format("TARGET_ID = {0} AND SYNC_ACTION = {1}", iTargetID, (int)SyncAction.Delete);
					foreach(int n in LoopContext.Counter(v.Count)) {
						string strTgtFolder = (string)v[n]["TARGET_FOLDER"];
						string strTgtFile = (string)v[n]["FILE_NAME"];
						string strId = (string)v[n]["SONG_ID"];
						Match m = _re.Match(strTgtFolder);
						if(m.Success) {
							string s = m.Groups[1].Value;
							if(_files.ContainsKey(s)) {
								if(_files[s].ContainsKey(strTgtFile)) {
									_files[s].Remove(strTgtFile);
								}
								if(_dictID2File.ContainsKey(strId)) {
									_dictID2File.Remove(strId);
								}
							}
						}
					}
				} finally {
					if(v != null) {
						v.Dispose();
						v = null;
					}
					tblSong.CaseSensitive = b;
				}
			}

			/// <summary>
			/// Places this target's Insert rows. The folder comes only from the search below, and
			/// the row's FILE_NAME is kept unless it clashes.
			/// </summary>
			private void _addNewRec(DataTable tblSong, int iTargetID) {
				bool b = tblSong.CaseSensitive;
				DataView v = null;
				try {
					tblSong.CaseSensitive = true;
					v = new DataView();
					v.Table = tblSong;
					v.Sort = "ALBUM_NAME, ALBUM_TRACK";
					v.RowFilter = string.Format("TARGET_ID = {0} AND SYNC_ACTION = {1}", iTargetID, (int)SyncAction.Insert);
					//MyMusic\XX\ごとに移動先ファイルを決定する必要がある
					int nDir = 0;
					// nDir carries over between rows, so each search resumes at the last folder
					// chosen instead of starting again from "00".
					foreach(int n in LoopContext.Counter(v.Count)) {
						string strTgtFolder = (string)v[n]["TARGET_FOLDER"];
						string strTgtFile = (string)v[n]["FILE_NAME"];
						string strId = (string)v[n]["SONG_ID"];

						Dictionary<string, string> files = null;
						string tmpTgtFolder = null;
						//空き容量のあるフォルダを検索
						while(true) {
							// A missing folder is created empty. Otherwise the first folder with
							// fewer than LIMIT_FILES entries is used, leaving room for the one
							// entry added below.
							tmpTgtFolder = string.Format("{0:x02}", nDir);
							if(!_files.ContainsKey(tmpTgtFolder)) {
								files = new Dictionary<string,string>(cmp);
								_files.Add(tmpTgtFolder, files);
								break;
							} else {
								files = _files[tmpTgtFolder];
								//上限未満のフォルダを発見したときに終了
								if(files.Count < LIMIT_FILES) {
									break;
								}
							}
							nDir++;
						}

						// A name already in the folder is claimed if no song owns it. Otherwise
						// "name(1).ext", "name(2).ext" and so on are tried, and the first name
						// that is unowned or absent is used.
						if(files.ContainsKey(strTgtFile)) {
							//残念なことに、歌時点では同一名だがフォルダが違うファイルが入っている
							//strTgtFileは元のまま攻める
							string name = strTgtFile;
							string namewoext = System.IO.Path.GetFileNameWithoutExtension(name);
							string ext = System.IO.Path.GetExtension(name);
							int j = 1;
							do {
								// On later rounds this tests the numbered name, so an unclaimed
								// "a(1).mp3" found on disk is reused.
								if(files[strTgtFile]==string.Empty){
									files[strTgtFile] = strId;
									break;
								}
								strTgtFile = string.Format("{0}({1}){2}", namewoext, j, ext);
								j++;
							} while(files.ContainsKey(strTgtFile));//2回目以降、同一名が登録済みなら継続

							if(!files.ContainsKey(strTgtFile)) {
								files.Add(strTgtFile, strId);
							}
						} else {
							files.Add(strTgtFile, strId);
						}

						if(_dictID2File.ContainsKey(strId)) {
							_dictID2File[strId].nDir = tmpTgtFolder;
							_dictID2File[strId].fileName = strTgtFile;
						} else {
							_dictID2File.Add(strId, new DirAndFile(tmpTgtFolder, strTgtFile));
						}
					}
				} finally {
					if(v != null) {
						v.Dispose();
						v = null;
					}
					tblSong.CaseSensitive = b;
				}
			}

			/// <summary>
			/// An unknown SONG_ID, including one freed by _removeDeleteRec, gives an empty folder;
			/// a known one gives something like "MyMusic/0a/".
			/// </summary>
			public virtual string CnvTargetFolder(DataRow rSrc) {
				string id = (string)rSrc["SONG_ID"];
				if(!_dictID2File.ContainsKey(id)) {
					return string.Empty;
				}
				return string.Format("MyMusic/{0}/", _dictID2File[id].nDir);
			}

			public virtual string CnvTargetFile(DataRow rSrc) {
				string id = (string)rSrc["SONG_ID"];
				if(!_dictID2File.ContainsKey(id)) {
					return string.Empty;
				}
				return _dictID2File[id].fileName;
			}

			/// <summary>
			/// Uses the same rules as the flat translator, except that the folder check compares
			/// against each song's own folder.
			/// </summary>
			public virtual RowCompResult Comp(DataRow rDst, DataRow rSrc) {
				// レコードの比較
				string strIdL = (string)rSrc["SONG_ID"];	// 新
				string strIdR = (string)rDst["SONG_ID"];	// 旧
				int nRes = (strIdL).CompareTo(strIdR);

				if(nRes < 0) {
					// 旧に存在しない、追加レコード
					return RowCompResult.Add;
				}
				if(0 < nRes) {
					// レコードが新に存在しない、削除レコード
					return RowCompResult.Delete;
				}
				// レコードは新旧双方に存在する場合

				// 更新日の比較
				if((string)rSrc["MODIFIED"] != (string)rDst["MODIFIED"]) {
					// 更新日が違ったら、更新レコードとみなす
					return RowCompResult.Update;
				}

				// 転送先フォルダー名の比較
				if(CnvTargetFolder(rSrc) != (string)rDst["TARGET_FOLDER"]) {
					// フォルダー名が違ったら、更新レコードとみなす
					return RowCompResult.Update;
				}

				// 転送先ファイル名の比較
				if(CnvTargetFile(rSrc) != (string)rDst["FILE_NAME"]) {
					// ファイル名が違ったら、更新レコードとみなす
					return RowCompResult.Update;
				}

				// 変更なし
				return RowCompResult.None;
			}

			public virtual void SyncCopy(DataRow rDst, DataRow rSrc) {
				TableUtilitiy.StandardSyncCopy(rDst, rSrc);
				rDst["TARGET_FOLDER"] = CnvTargetFolder(rSrc);
				rDst["FILE_NAME"] = CnvTargetFile(rSrc);
			}
		}
		#endregion
	}
}
