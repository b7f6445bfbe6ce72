/*
 * Keeps the in-memory music database tables in step with pictures, per-song, per-playlist and info
 * attributes, playlist song lists and AMG lasso data, saving changes through the table wrappers'
 * Update calls or, for the KME2 migration, through SQL run on the connection. Many methods take
 * the instance Lock. They then change a table's shared DefaultView only inside a
 * TableUtilitiy.SaveViewParam scope, or use a lazily built, cached sorted view for keyed lookups
 * with Find. The three attribute setters share one scheme: a row keyed by an ID plus ATT_ID and
 * ATT_SUB_ID (or KEY) holds up to five INT_VALUE and five STR_VALUE columns. That row is inserted
 * when absent, deleted when given no values, and rewritten only when some slot differs. Playlist
 * rewrites and the KME2 migration run inside database transactions, and the comparison helpers
 * sort row pairs into Add, Delete, Update or None.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Drawing;

using Zalnodor.Music.File;
using Zalnodor.Utility;
using Zalnodor.Music.Types;
using Zalnodor.Music.Database.DataTables;


namespace Zalnodor.Music.Database
{
	/// <summary>
	/// Masterデータベースを操作する基本クラス
	/// </summary>
	public partial class MasterDBObject3 : IMasterDatabase2, IUSBDatabase2, IMasterDatabaseBase, System.IDisposable
	{

        private static readonly String[] EMPTY_STRINGS = new String[0];

        /// <summary>
        /// Shared by every instance. Its EnableFunction decides whether the AMG info and lasso code
        /// below does anything, and it is handed to SetAllExpression when replacePlaylistSongCore
        /// restores the playlist-song table expressions.
        /// </summary>
        private static DBInitParameter _initParam = new DBInitParameter("3.0", null);


		#region 画像取得・設定
		/// <summary>
		/// 指定の画像を追加する。すでに存在した場合は何もしない。
		/// </summary>
		/// <param name="pict"></param>
		protected void addPicture(IPictureContents pict)
		{
			if (pict == null)
				return;

			// Pictures are keyed by UniqueID, so a second call with the same ID leaves the
			// existing row untouched, even if the new bytes differ.
			IPictureContents checkPict = findPicture(pict.UniqueID);
			if (checkPict != null)
				return;

			// The bitmap is decoded only to read its pixel width and height; PICT_SIZE below is
			// the byte length of the encoded data, not of the decoded bitmap.
			Bitmap bmp = pict.CreateBitmap();
			DataTable tablePict = this.T_PICT.Table;
			DataRow rowPict = tablePict.NewRow();
			rowPict["PICT_ID"] = pict.UniqueID;
			rowPict["PICT_WIDTH"] = bmp.Width;
			rowPict["PICT_HEIGHT"] = bmp.Height;
			rowPict["CONTENT_TYPE"] = pict.ContentType;
			rowPict["DESCRIPTION"] = pict.Description;
			rowPict["PICT_TYPE"] = pict.PictureType;
			rowPict["PICT_SIZE"] = pict.Bytes.Length;
			rowPict["PICT_DATA"] = pict.Bytes;
			// CREATED and MODIFIED receive the same timestamp string, so a freshly added picture
			// reads as never modified.
			rowPict["CREATED"] = rowPict["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
			tablePict.Rows.Add(rowPict);
            // Update pushes the new row to the database before the bitmap is released.
            T_PICT.Update();
			if (bmp != null) {
				bmp.Dispose();
				bmp = null;
			}
		}
        /// <summary>
        /// 指定のエントリを削除する。もし参照しているエントリがなくなったら他のテーブルからも削除する。
        /// </summary>
        /// <param name="pictureID"></param>
        protected bool deleteNoUsePicture(String pictureID)
        {
            // Returns false without changing anything in three cases: the ID is null or empty,
            // some song in the master table still points at the picture, or no picture row has
            // that ID. It returns true only after matching rows were deleted and saved.
            if (pictureID == null || pictureID == string.Empty)
                return false;

            //まずT_SONG_MASTERテーブルを参照しているか確認する。
            using (TableUtilitiy.SaveViewParam(_T_SONG_MASTER.Table.DefaultView))
            {
                // The filter is set on the table's shared DefaultView, so it is changed only
                // within the SaveViewParam scope that wraps it.
                DataView viewRef = _T_SONG_MASTER.Table.DefaultView;
                viewRef.RowFilter = string.Format("{0}='{1}'", T_SONG_MASTER.COLNAME_PICT_ID, pictureID);
                // A single referencing song is enough to keep the picture.
                if (0 < viewRef.Count)
                    return false;
            }

            using (TableUtilitiy.SaveViewParam(T_PICT.Table.DefaultView))
            {
                DataView viewPict = T_PICT.Table.DefaultView;
                viewPict.RowFilter = string.Format("{0}='{1}'", DataTables.T_PICT.COLNAME_PICT_ID, pictureID);
                if (viewPict.Count < 1)
                    return false;
                for (int i = 0; i < viewPict.Count; ++i)
                {
                    viewPict.Delete(i);
                }
                T_PICT.Update();
            }
            return true;
        }

        #endregion

        #region 属性取得・設定用内部メソッド
		/// <summary>
		/// LockしていることはもちろんDataViewのフィルターを保存していることを先に宣言しておくこと。
		/// </summary>
		/// <param name="songID"></param>
		/// <param name="attID"></param>
		/// <param name="subID"></param>
		/// <param name="intValues"></param>
		/// <param name="strValues"></param>
		protected void setSongAttCore(String songID, int attID, int subID, IList<int> intValues, IList<String> strValues)
		{
			// Null lists are treated as empty, so passing null for both means no values and, when
			// a matching row exists, removes it.
			if (intValues == null)
				intValues = new int[0];
			if (strValues == null)
				strValues = new String[0];
			using (this.Lock())
			{
				//素早く検索を行うために、SONG_IDで絞り込んだdataViewを使用する。
				DataView view = getSongAttForFind();//IDでソートしたビューを取得

				// IDは一致しているが、att1,att2は一致していないレコード
				int i = view.Find(songID);

				// Find on the SONG_ID-sorted view gives the index of a row for this song, or -1.
				// The loop then walks forward through rows of the same song until it hits the
				// requested ATT_ID and ATT_SUB_ID or a different SONG_ID. Example: with rows
				// (S1,1,0), (S1,2,0), (S2,1,0) and a call for S1, attribute 2, sub 0, the second
				// row is matched.
				bool bExistRecord = false;
				DataRow songAttRow = null;
				while (0 <= i && i < view.Count)
				{
					songAttRow = view[i].Row;
					if ((String)songAttRow[DataTables.T_SONGATT.COLNAME_SONG_ID] != songID)
						break;
					if ((int)songAttRow[DataTables.T_SONGATT.COLNAME_ATT_ID] == attID && (int)songAttRow[DataTables.T_SONGATT.COLNAME_ATT_SUB_ID] == subID)
					{
						bExistRecord = true;
						break;
					}
					i++;
				}

				// No matching row: a new one is inserted only when at least one value is given.
				// With both lists empty nothing is added, though T_SONGATT.Update still runs at
				// the end.
				if (!bExistRecord)
				{
					//すでにレコードが存在していなかった場合
					if (0 < intValues.Count || 0 < strValues.Count)
					{
						//追加するものがない場合はスルー
						DataRow newRow = view.Table.NewRow();
						newRow[DataTables.T_SONGATT.COLNAME_SONG_ID] = songID;
						newRow[DataTables.T_SONGATT.COLNAME_ATT_ID] = attID;
						newRow[DataTables.T_SONGATT.COLNAME_ATT_SUB_ID] = subID;
						newRow[T_SONG_MASTER.COLNAME_TARGET_ID] = 0;
						if (intValues != null)
						{
							for (int p = 0; p < intValues.Count; p++)
							{
								// List position p goes to the column with suffix p + 1, so
								// intValues[0] fills INT_VALUE1 and strValues[2] fills STR_VALUE3;
								// slots past the end of a list stay null on the new row.
								String colName = string.Format("INT_VALUE{0}", p + 1);
								newRow[colName] = intValues[p];
							}
						}
						if (strValues != null)
						{
							for (int p = 0; p < strValues.Count; p++)
							{
								String colName = string.Format("STR_VALUE{0}", p + 1);
								newRow[colName] = strValues[p];
							}
						}
						newRow["CREATED"] = newRow["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
						view.Table.Rows.Add(newRow);
					}
				}
				else
				{
					// An existing row given no new values is removed rather than emptied.
					if (intValues.Count == 0 && strValues.Count == 0)
					{
						//新規att値に内容がない場合
						view.Delete(i);
					}
					else
					{
						//同じSONG_IDのレコードから行番号が取得できているので、フィルタをかけ順序を保持したままレコードを検索する必要がない。

						//編集する内容がなければ、何もしない。
						bool bEditValue = false;
						{
							DataRow songAttRow2 = songAttRow;
							// Checks all five slots in order and stops at the first difference. A
							// difference is a given value that is null or unequal in the row, or a
							// slot past the end of the new list that is still filled in the row.
							// Example: a row with INT_VALUE1=3 and the rest null, given ints [3]
							// and no strings, compares equal and skips the write; ints [3,4] finds
							// INT_VALUE2 null and marks an edit.
							for (int p = 0; p < 5; p++)
							{
								String intColName = string.Format("INT_VALUE{0}", p + 1);
								String strColName = string.Format("STR_VALUE{0}", p + 1);

								if (p < intValues.Count)
								{
									if (songAttRow2.IsNull(intColName))
									{
										bEditValue = true;
										break;
									}
									else if ((int)songAttRow2[intColName] != intValues[p])
									{
										bEditValue = true;
										break;
									}
								}
								else if (!songAttRow2.IsNull(intColName))
								{
									bEditValue = true;
									break;
								}
								if (p < strValues.Count)
								{
									if (songAttRow2.IsNull(strColName))
									{
										bEditValue = true;
										break;
									}
									else if ((String)songAttRow2[strColName] != strValues[p])
									{
										bEditValue = true;
										break;
									}
								}
								else if (!songAttRow2.IsNull(strColName))
								{
									bEditValue = true;
									break;
								}
							}
						}
						if (bEditValue)
						{
							songAttRow.BeginEdit();
							// When rewriting, all five int and string slots are assigned and slots
							// beyond the new lists are reset to DBNull, so the row ends up holding
							// exactly the new values.
							for (int p = 0; p < 5; p++)
							{
								if (intValues == null)
									intValues = new int[0];
								if (strValues == null)
									strValues = new String[0];

								String intColName = string.Format("INT_VALUE{0}", p + 1);
								String strColName = string.Format("STR_VALUE{0}", p + 1);
								songAttRow[intColName] = (p < intValues.Count) ? (object)intValues[p] : System.DBNull.Value;
								songAttRow[strColName] = (p < strValues.Count) ? (object)strValues[p] : System.DBNull.Value;
							}
							songAttRow["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
							songAttRow.EndEdit();
						}
					}
				}

				// The save runs in every branch, including when nothing changed.
				T_SONGATT.Update();
			}
		}
		/// <summary>
		/// pictureIDで指定した画像を持ってくる
		/// </summary>
		/// <param name="pictureID"></param>
		/// <returns></returns>
		protected IPictureContents findPicture(String pictureID)
		{
			// Returns null when no row has the ID; otherwise builds a PictureContents from the
			// first matching row, filling only Bytes, ContentType, Description and PictureType.
			DataTable tablePict = T_PICT.Table;
			DataView viewPict = tablePict.DefaultView;

			using(TableUtilitiy.SaveViewParam(viewPict))
			{
				viewPict.RowFilter = string.Format("{0}='{1}'", DataTables.T_PICT.COLNAME_PICT_ID, pictureID);
				if (viewPict.Count < 1)
					return null;
				PictureContents pict = new PictureContents();
				// These direct casts need the four columns to be non-null in the row; a DBNull
				// cell would make a cast throw.
				pict.Bytes = (byte[])viewPict[0][DataTables.T_PICT.COLNAME_PICT_DATA];
				pict.ContentType = (string)viewPict[0][DataTables.T_PICT.COLNAME_CONTENT_TYPE];
				pict.Description = (string)viewPict[0][DataTables.T_PICT.COLNAME_DESCRIPTION];
				pict.PictureType = (int)viewPict[0][DataTables.T_PICT.COLNAME_PICT_TYPE];
				return pict;
			}
		}

        /// <summary>
        /// TableUtilitiy.FindForForeignKeyVariable2のために、SONG_IDでソートされたビューを得る
        /// </summary>
        /// <returns></returns>
        protected DataView getSongAttForFind()
        {
            // The sorted view is created on first use and kept in _view_T_SONGATT, so later calls
            // share one instance and its SONG_ID sort, which the Find in setSongAttCore depends
            // on.
            DataView view = _view_T_SONGATT;
            if (view == null)
            {
                view = new DataView();
                view.Table = T_SONGATT.Table;
                view.Sort = DataTables.T_SONGATT.COLNAME_SONG_ID;
                _view_T_SONGATT = view;
            }
            return view;
        }

		/// <summary>
		/// 渡されたビューの指定列の値を、小文字をキーとして重複なく取得する。
		/// </summary>
		/// <param name="view"></param>
		/// <param name="columnName"></param>
		/// <returns></returns>
		private Dictionary<String, String> getAllSpecifiedNames(DataView view, String columnName)
		{
			// Keys are the lower-cased text and values keep the spelling of the first row seen, so
			// "Rock" followed by "ROCK" gives one entry, rock -> Rock. A DBNull cell becomes an
			// empty string through ToString and is skipped like a real empty value.
			Dictionary<String, String> listValue = new Dictionary<String, String>();

			foreach (DataRowView tr in view)
			{
				String val = tr[columnName].ToString();
				if (val == null || val == String.Empty)
				{
					//リストに入れない。
				}
				else
				{
					String key = val.ToLower();
					if (!listValue.ContainsKey(key))
						listValue.Add(key, val);
				}
			}
			return listValue;
		}
        #endregion

        #region プレイリスト操作
		/// <summary>
		/// プレイリストを指定ターゲットIDに再作成する
		/// </summary>
		/// <param name="targetID"></param>
		/// <param name="playlistID"></param>
		protected void replacePlaylistSongCore(uint targetID, string playlistID, 
            IList<string> songIDs, ProgressDelegate callback)
		{
			using (this.Lock())
			{
				// undo stays null unless the table expressions were cleared. The finally block
				// therefore restores them only in that case, and then does so even after a cancel
				// or an exception.
				SubDelegate<DBEnableFunction> undo = null;
				try
				{
					//10曲以上では、インデクスが足りない可能性がある。インデクスが足りないと非常に遅くなる。
					if (10 <= songIDs.Count)
					{
						//現在のインデクスを削除する
						this.T_PLAYLIST_SONG.TableDirect.ClearAllExpression();
						//後始末を予約する
						undo = new SubDelegate<DBEnableFunction>(T_PLAYLIST_SONG.TableDirect.SetAllExpression);
					}

					DataTable table = this.T_PLAYLIST_SONG.Table;
					// Existing rows of the playlist are taken in ascending LISTSONG_ID order and
					// reused slot by slot, so row identities survive a reorder while their
					// PLAYLIST_NO and SONG_ID are rewritten.
					IList<DataRow> oldRows = table.Select(
						string.Format("{0}='{1}'",
						DataTables.T_PLAYLIST_SONG.COLNAME_PLAYLIST_ID, playlistID), DataTables.T_PLAYLIST_SONG.COLNAME_LISTSONG_ID);

					int maxListSongID = 0;
					// Walks as far as the longer list. Example: 3 old rows and 5 song IDs reuse
					// the 3 rows as numbers 1 to 3 and add two rows with LISTSONG_ID max+1 and
					// max+2. With 5 old rows and 3 IDs, 3 rows are rewritten and the last 2 are
					// deleted.
					int max = Math.Max(oldRows.Count, songIDs.Count);
					bool bCanceled = false;
					for (int i = 0; i < max && !bCanceled; i++)
					{
						if (i < oldRows.Count && i < songIDs.Count)
						{
							DataRow row = oldRows[i];
							// Old rows are visited in ascending LISTSONG_ID order, and new rows
							// are created only after all of them were seen. So maxListSongID holds
							// the largest existing ID by the time it is incremented. With no old
							// rows it starts at 0 and the first new row gets 1.
							maxListSongID = Math.Max(maxListSongID, (int)row[DataTables.T_PLAYLIST_SONG.COLNAME_LISTSONG_ID]);
							row.BeginEdit();
							row[DataTables.T_PLAYLIST_SONG.COLNAME_PLAYLIST_NO] = (i + 1);
							row[DataTables.T_PLAYLIST_SONG.COLNAME_SONG_ID] = songIDs[i];
							row.EndEdit();
						}
						else if (oldRows.Count <= i)
						{
							//リストが足りないので追加
							DataRow row = table.NewRow();
							row[DataTables.T_PLAYLIST_SONG.COLNAME_PLAYLIST_ID] = playlistID;
							row[DataTables.T_PLAYLIST_SONG.COLNAME_LISTSONG_ID] = ++maxListSongID;
							row[DataTables.T_PLAYLIST_SONG.COLNAME_PLAYLIST_NO] = (i + 1);
							row[DataTables.T_PLAYLIST_SONG.COLNAME_SONG_ID] = songIDs[i];
							// Only newly created rows get the target ID; reused rows keep whatever
							// target they had.
							row[DataTables.T_PLAYLIST_SONG.COLNAME_TARGET_ID] = (int)targetID;
							table.Rows.Add(row);
						}
						else
						{
							oldRows[i].Delete();
						}
						if (callback != null)
						{
							// The callback gets 1-based progress out of max; returning false ends
							// the loop after the current step.
							bCanceled = !callback(i + 1, max);

						}
					}
					if(bCanceled)
					{
						// On cancel, every pending change in the whole playlist-song table is
						// discarded, not only those made here, and nothing is saved.
						T_PLAYLIST_SONG.Table.RejectChanges();
					}
					else
					{
						// The transaction is committed only if Update returns without throwing.
						using (IDbTransaction trans = BeginTrans())
						{
							this.T_PLAYLIST_SONG.Update();
							trans.Commit();
						}
					}
				}
				catch (Exception ex)
				{
					// Failures are logged and swallowed, so the caller gets no exception and no
					// return value telling it the rewrite failed.
					T_PLAYLIST_SONG.Table.RejectChanges();
					ExceptionLog.Write(ex, "replacePlaylistSongCore", new object[0]);
				}
				finally
				{
					if (undo != null)
					{
						undo(_initParam.EnableFunction);
					}
				}
			}
		}

		/// <summary>
		/// 指定プレイリストのレコードを削除する
		/// </summary>
		/// <param name="playlistID"></param>
		protected void deletePlaylistSongCore(uint targetID,string playlistID, 
            IList<int> listSongIDs, ProgressDelegate callback)
		{
			// Rows are chosen by PLAYLIST_ID and deleted only when their LISTSONG_ID is in
			// listSongIDs. targetID is not part of the filter, and the remaining rows keep their
			// PLAYLIST_NO values.
			using (this.Lock())
			using (TableUtilitiy.SaveViewParam(T_PLAYLIST_SONG.Table.DefaultView))
			{
				DataTable table = this.T_PLAYLIST_SONG.Table;
				DataView dv = table.DefaultView;
				dv.RowFilter = string.Format("{0} = '{1}'", DataTables.T_PLAYLIST_SONG.COLNAME_PLAYLIST_ID, playlistID);
				dv.Sort = DataTables.T_PLAYLIST_SONG.COLNAME_LISTSONG_ID;

				int total = dv.Count;

				//後ろから順に消していかないと、プレイリストNOの管理が厄介なことになってしまう
				for (int i = dv.Count - 1; 0 <= i; i--)
				{
					// Iterating from the end keeps indices valid, since a deleted row leaves the
					// view and would shift later positions. Progress counts up: the first step (i
					// = total - 1) reports 1 of total. A false return stops further deletion, but
					// rows already deleted are still saved by the Update below.
					if (callback != null)
					{
						if (!callback(total - i, total))
							break;
					}
					DataRow row = dv[i].Row;
					int listSongID = (int)row[DataTables.T_PLAYLIST_SONG.COLNAME_LISTSONG_ID];
					if (listSongIDs.Contains(listSongID))
						dv.Delete(i);
				}
				this.T_PLAYLIST_SONG.Update();
			}
		}

		/// <summary>
		/// 指定ターゲットID, プレイリストIDのプレイリスト名称を取得
		/// </summary>
		/// <param name="targetID"></param>
		/// <param name="playlistID"></param>
		/// <returns></returns>
		private string getPlaylistName(uint targetID, string playlistID)
		{
			DataTable table = this.T_PLAYLIST.Table;
			DataView dv = table.DefaultView;
			using (TableUtilitiy.SaveViewParam(dv))
			{
				// Rows whose SYNC_ACTION marks them as deleted are ignored; an empty string is
				// returned when no remaining row matches the target and playlist.
				dv.RowFilter = string.Format("TARGET_ID={0} and PLAYLIST_ID='{1}' and SYNC_ACTION <> {2}", (int)targetID, playlistID, (int)SyncActionType.Delete);
				if (0 < dv.Count)
				{
					return (string)dv[0]["PLAYLIST_NAME"];
				}
				return "";
			}
		}
		/// <summary>
		/// 指定プレイリストに登録されている楽曲IDを先頭から順に返す
		/// </summary>
		/// <param name="targetID"></param>
		/// <param name="playlistID"></param>
		/// <returns></returns>
		protected IList<String> readPlaylistSongCore(uint targetID, String playlistID)
		{
			using (this.Lock())
			{
				// Rows are chosen by PLAYLIST_ID alone and returned in ascending PLAYLIST_NO
				// order; an unknown playlist gives an empty list.
				List<String> songIDs = new List<String>();

				DataTable table = T_PLAYLIST_SONG.Table;
				DataView view = table.DefaultView;

				//これだけは特行で行う。先にsortしてからフィルタする。
				using (TableUtilitiy.SaveViewParam(view))
				{
					view.Sort = DataTables.T_PLAYLIST_SONG.COLNAME_PLAYLIST_NO;
					view.RowFilter = string.Format("PLAYLIST_ID = '{0}'", playlistID);

					for (int i = 0; i < view.Count; i++)
					{
						songIDs.Add((string)view[i]["SONG_ID"]);
					}
					return songIDs;
				}
			}
		}


        /// <summary>
        /// LockしていることはもちろんDataViewのフィルターを保存していることを先に宣言しておくこと。
        /// </summary>
        /// <param name="targetID"></param>
        /// <param name="playlistID"></param>
        /// <param name="attID"></param>
        /// <param name="subID"></param>
        /// <param name="intValues"></param>
        /// <param name="strValues"></param>
        protected void setPlaylistAttCore(uint targetID, string playlistID, int attID, int subID, IList<int> intValues, IList<String> strValues)
        {
            // Follows the same find, insert, delete or rewrite rules as setSongAttCore, over the
            // PLAYLIST_ID-sorted view of T_PLAYLISTATT. New rows get the caller's target ID, and
            // the save goes to T_PLAYLISTATT.
            if (intValues == null)
                intValues = new int[0];
            if (strValues == null)
                strValues = new String[0];
            using (this.Lock())
            {
                //素早く検索を行うために、PLAYLIST_IDでソートしたdataViewを使用する。
                DataView view = getPlaylistAttForFind();//IDでソートしたビューを取得

                // IDは一致しているが、att1,att2は一致していないレコード
                int i = view.Find(playlistID);

                bool bExistRecord = false;
                DataRow playlistAttRow = null;
                while (0 <= i && i < view.Count)
                {
                    playlistAttRow = view[i].Row;
                    if ((String)playlistAttRow[DataTables.T_PLAYLISTATT.COLNAME_PLAYLIST_ID] != playlistID)
                        break;

                    if ((int)playlistAttRow[DataTables.T_PLAYLISTATT.COLNAME_ATT_ID] == attID &&
                        (int)playlistAttRow[DataTables.T_PLAYLISTATT.COLNAME_ATT_SUB_ID] == subID)
                    {
                        bExistRecord = true;
                        break;
                    }
                    i++;
                }

                if (!bExistRecord)
                {
                    //すでにレコードが存在していなかった場合
                    if (0 < intValues.Count || 0 < strValues.Count)
                    {
                        //追加するものがない場合はスルー
                        DataRow newRow = view.Table.NewRow();
                        newRow[DataTables.T_PLAYLISTATT.COLNAME_PLAYLIST_ID] = playlistID;
                        newRow[DataTables.T_PLAYLISTATT.COLNAME_ATT_ID] = attID;
                        newRow[DataTables.T_PLAYLISTATT.COLNAME_ATT_SUB_ID] = subID;
                        // Unlike song attributes, the given target ID is stored here, cast from
                        // uint to int.
                        newRow[DataTables.T_PLAYLISTATT.COLNAME_TARGET_ID] = (int)targetID;
                        if (intValues != null)
                        {
                            for (int p = 0; p < intValues.Count; p++)
                            {
                                String colName = string.Format("INT_VALUE{0}", p + 1);
                                newRow[colName] = intValues[p];
                            }
                        }
                        if (strValues != null)
                        {
                            for (int p = 0; p < strValues.Count; p++)
                            {
                                String colName = string.Format("STR_VALUE{0}", p + 1);
                                newRow[colName] = strValues[p];
                            }
                        }
                        newRow["CREATED"] = newRow["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
                        view.Table.Rows.Add(newRow);
                    }
                }
                else
                {
                    if (intValues.Count == 0 && strValues.Count == 0)
                    {
                        //新規att値に内容がない場合
                        view.Delete(i);
                    }
                    else
                    {
                        //同じPLAYLIST_IDのレコードから行番号が取得できているので、フィルタをかけ順序を保持したままレコードを検索する必要がない。

                        //編集する内容がなければ、何もしない。
                        bool bEditValue = false;
                        {
                            DataRow songAttRow2 = playlistAttRow;
                            // Same five-slot test as for songs: a filled slot missing from the new
                            // lists, or a new value that is absent or different in the row,
                            // triggers the rewrite.
                            for (int p = 0; p < 5; p++)
                            {
                                String intColName = string.Format("INT_VALUE{0}", p + 1);
                                String strColName = string.Format("STR_VALUE{0}", p + 1);

                                if (p < intValues.Count)
                                {
                                    if (songAttRow2.IsNull(intColName))
                                    {
                                        bEditValue = true;
                                        break;
                                    }
                                    else if ((int)songAttRow2[intColName] != intValues[p])
                                    {
                                        bEditValue = true;
                                        break;
                                    }
                                }
                                else if (!songAttRow2.IsNull(intColName))
                                {
                                    bEditValue = true;
                                    break;
                                }
                                if (p < strValues.Count)
                                {
                                    if (songAttRow2.IsNull(strColName))
                                    {
                                        bEditValue = true;
                                        break;
                                    }
                                    else if ((String)songAttRow2[strColName] != strValues[p])
                                    {
                                        bEditValue = true;
                                        break;
                                    }
                                }
                                else if (!songAttRow2.IsNull(strColName))
                                {
                                    bEditValue = true;
                                    break;
                                }
                            }
                        }
                        if (bEditValue)
                        {
                            playlistAttRow.BeginEdit();
                            for (int p = 0; p < 5; p++)
                            {
                                if (intValues == null)
                                    intValues = new int[0];
                                if (strValues == null)
                                    strValues = new String[0];

                                String intColName = string.Format("INT_VALUE{0}", p + 1);
                                String strColName = string.Format("STR_VALUE{0}", p + 1);
                                playlistAttRow[intColName] = (p < intValues.Count) ? (object)intValues[p] : System.DBNull.Value;
                                playlistAttRow[strColName] = (p < strValues.Count) ? (object)strValues[p] : System.DBNull.Value;
                            }
                            playlistAttRow["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
                            playlistAttRow.EndEdit();
                        }
                    }
                }

                T_PLAYLISTATT.Update();
            }
        }

        /// <summary>
        /// TableUtilitiy.FindForForeignKeyVariable2のために、PLAYIST_IDでソートされたビューを得る
        /// </summary>
        /// <returns></returns>
        protected DataView getPlaylistAttForFind()
        {
            // Built once and cached in _view_T_PLAYLISTATT; the PLAYLIST_ID sort is what lets
            // setPlaylistAttCore call Find with a playlist ID.
            DataView view = _view_T_PLAYLISTATT;
            if (view == null)
            {
                view = new DataView();
                view.Table = T_PLAYLISTATT.Table;
                view.Sort = DataTables.T_PLAYLISTATT.COLNAME_PLAYLIST_ID;
                _view_T_PLAYLISTATT = view;
            }
            return view;
        }
        #endregion

        #region KME2用
		/// <summary>
		/// ターゲット上の楽曲情報をRepositoryに移動し、targetIDのないレコードにする
		/// </summary>
		/// <returns></returns>
		protected bool updateDataForKME2(uint newVirtualTargetID)
		{
			// Runs eight SQL statements from the resources on one connection, inside a single
			// transaction and in a fixed order. It copies target songs, repoints playlist songs to
			// the library, and deletes target song attributes and songs. It then moves library
			// playlists, their songs and attributes to newVirtualTargetID and creates that
			// target's all-songs records. Commit is reached only after every statement has run.
			int result = 0;
			using (DbCommand command = _conn.CreateCommand())
			{
				command.Connection = _conn;
				bool bConnOpend = false;
				// The connection is opened here and closed after the transaction block; the
				// command is bound to that same connection.
				_conn.Open();
				bConnOpend = true;

				using (DbTransaction trans = _conn.BeginTransaction())
				{
					// ターゲットに格納されている楽曲情報を仮想ターゲットに格納する
					command.CommandText = global::Zalnodor.Music.Database.Properties.Resources.UpdateStatementKME2_CopyTargetSongToDefaultContainer;
					command.ExecuteNonQuery();

					// プレイリストに含まれている楽曲をライブラリに所属させる
					command.CommandText = global::Zalnodor.Music.Database.Properties.Resources.UpdateStatementKME2_ReplacePlaylistSongTargetToLibrary;
					command.ExecuteNonQuery();

					// ターゲット楽曲属性情報をすべて削除する
					command.CommandText = global::Zalnodor.Music.Database.Properties.Resources.UpdateStatementKME2_DeleteTargetSongAttribute;
					command.ExecuteNonQuery();

					// 楽曲情報をすべて削除する
					command.CommandText = global::Zalnodor.Music.Database.Properties.Resources.UpdateStatementKME2_DeleteTargetSong;
					command.ExecuteNonQuery();

					// プレイリストをライブラリに移動する
					command.CommandText = string.Format(global::Zalnodor.Music.Database.Properties.Resources.UpdateStatementKME2_MoveLibraryPlaylistToTarget,
						(int)newVirtualTargetID);
					// Only the affected row count of the playlist move is kept, so the method
					// returns true when at least one playlist was moved, whatever the other
					// statements affected.
					result = command.ExecuteNonQuery();

					// プレイリスト楽曲を移動する
					command.CommandText = string.Format(global::Zalnodor.Music.Database.Properties.Resources.UpdateStatementKME2_MoveLibraryPlaylistSongToTarget,
						(int)newVirtualTargetID);
					command.ExecuteNonQuery();

					// プレイリスト楽曲属性を移動する
					command.CommandText = string.Format(global::Zalnodor.Music.Database.Properties.Resources.UpdateStatementKME2_MoveLibraryPlaylistAttToTarget1,
						(int)newVirtualTargetID);
					command.ExecuteNonQuery();

					// ターゲットくくりで[すべての楽曲]にも追加させるための処理追加
					command.CommandText = string.Format(global::Zalnodor.Music.Database.Properties.Resources.UpdateStatementKME2_CreateTargetAllSongRecords,
						(int)newVirtualTargetID);
					command.ExecuteNonQuery();

					trans.Commit();
				}
				if (bConnOpend)
				{
					_conn.Close();
				}
			}
			return (0 < result);
		}
        #endregion

        #region T_INFOテーブル
		/// <summary>
		/// 属性ID,サブIDで検索するためのビューを取得する
		/// </summary>
		/// <returns></returns>
		protected DataView getInfoTableViewForFind()
		{
			// Sorted on ATT_ID, ATT_SUB_ID and KEY in that order, which matches the order of the
			// three-element key passed to Find in setInfoTableValueCore.
			DataView view = _view_T_INFO;
			if (view == null)
			{
				view = new DataView();
				view.Table = T_INFO.Table;
				view.Sort = string.Format("{0}, {1}, {2}", DataTables.T_INFO.COLNAME_ATT_ID, DataTables.T_INFO.COLNAME_ATT_SUB_ID, DataTables.T_INFO.COLNAME_KEY);
				_view_T_INFO = view;
			}
			return view;
		}

        public System.Data.DataTable GetInfoTable()
        {
            // Hands out the T_INFO table itself, without taking the instance lock here.
            return this.T_INFO.Table;
        }
		/// <summary>
		/// ATT_ID, ATT_SUB_ID, KEYに対応する値を設定する。
		/// </summary>
		/// <param name="attID"></param>
		/// <param name="subID"></param>
		/// <param name="key"></param>
		/// <param name="intValues"></param>
		/// <param name="strValues"></param>
		public void SetInfoTableValue(int attID, int subID, String key, IList<int> intValues, IList<String> strValues)
		{
			using(this.Lock())
			{
				// All the work, including the AMG check, happens in the core method.
				setInfoTableValueCore(attID, subID, key, intValues, strValues);
			}
		}

		
		protected void setInfoTableValueCore(int attID, int subID, String key, IList<int> intValues, IList<String> strValues)
		{
			// With the AMG function disabled this returns at once, so info values are neither
			// written nor removed.
			if(!_initParam.EnableFunction.AMG)
			{
				return;
			}

			if (intValues == null)
				intValues = new int[0];
			if (strValues == null)
				strValues = new String[0];
			using (this.Lock())
			{
				DataView view = getInfoTableViewForFind();//既にソートされたビューを取得

				// Each (ATT_ID, ATT_SUB_ID, KEY) triple is one key, so unlike the song and
				// playlist setters there is no forward scan: Find returns the row index or -1.
				int i = view.Find(new Object [] { attID, subID, key});


				bool bExistRecord = false;
                if (0 <= i)
                {
                    bExistRecord = true;
                }

				if (!bExistRecord)
				{
					//すでにレコードが存在していなかった場合
					if (0 < intValues.Count || 0<strValues.Count)
					{
						//追加するものがない場合はスルー
						DataRow newRow = view.Table.NewRow();
						newRow[DataTables.T_INFO.COLNAME_ATT_ID] = attID;
						newRow[DataTables.T_INFO.COLNAME_ATT_SUB_ID] = subID;
						newRow[DataTables.T_INFO.COLNAME_KEY] = key;
						if (intValues != null)
						{
							for (int p = 0; p < intValues.Count; p++)
							{
								String colName = string.Format("INT_VALUE{0}", p + 1);
								newRow[colName] = intValues[p];
							}
						}
						if (strValues != null)
						{
							for (int p = 0; p < strValues.Count; p++)
							{
								String colName = string.Format("STR_VALUE{0}", p + 1);
								newRow[colName] = strValues[p];
							}
						}
                        newRow["CREATED"] = newRow["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
						view.Table.Rows.Add(newRow);
					}
				}
				else
				{
					if(intValues.Count==0 && strValues.Count == 0 )
					{
						//新規att値に内容がない場合
						view.Delete(i);
					}
					else
					{
						//編集する内容がなければ、何もしない。
						bool bEditValue = false;
						{
							DataRow rowInfo = view[i].Row;
							
							// Same five-slot difference test as the other attribute setters.
							// rowInfo is read from view position i, which still points at the
							// found row because nothing has changed since Find.
							for(int p=0; p < 5; p++)
							{
								String intColName = string.Format("INT_VALUE{0}", p+1);
								String strColName = string.Format("STR_VALUE{0}", p+1);

                                if (p < intValues.Count)
                                {
                                    if (rowInfo.IsNull(intColName))
                                    {
                                        bEditValue = true;
                                        break;
                                    }
                                    else if ((int)rowInfo[intColName] != intValues[p])
                                    {
                                        bEditValue = true;
                                        break;
                                    }
                                }
                                else if (!rowInfo.IsNull(intColName))
                                {
                                    bEditValue = true;
                                    break;
                                }
                                if (p < strValues.Count)
                                {
                                    if (rowInfo.IsNull(strColName))
                                    {
                                        bEditValue = true;
                                        break;
                                    }
                                    else if ((String)rowInfo[strColName] != strValues[p])
                                    {
                                        bEditValue = true;
                                        break;
                                    }
                                }
                                else if (!rowInfo.IsNull(strColName))
                                {
                                    bEditValue = true;
                                    break;
                                }
							}
						}
						if(bEditValue)
						{
							DataRow rowInfo = view[i].Row;
							rowInfo.BeginEdit();
							
							for(int p=0; p < 5; p++)
							{
								if(intValues == null)
									intValues = new int[0];
								if(strValues == null)
									strValues = new String[0];

								String intColName = string.Format("INT_VALUE{0}", p+1);
								String strColName = string.Format("STR_VALUE{0}", p+1);
								rowInfo[intColName] = (p < intValues.Count)? (object)intValues[p] : System.DBNull.Value;
								rowInfo[strColName] = (p < strValues.Count)? (object)strValues[p] : System.DBNull.Value;
							}
                            rowInfo["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
							rowInfo.EndEdit();
						}
					}
				}

				// The save runs whether a row was added, deleted, rewritten or left alone.
				T_INFO.Update();
			}
		}
		#endregion

		/// <summary>
		/// 指定のレコードに格納された1004_2属性値をすべて削除する
		/// </summary>
		public void DeleteAllAmgLassoInfo(ReportProgressDelegate reportProgress)
		{
			deleteAllAmgLassoInfoCore(reportProgress);
		}
		#region AMGLASSO情報のクリア
		/// <summary>
		/// The AMG check sits inside the lock here. Matching song attribute rows are cleared in
		/// place, while matching info rows are deleted.
		/// </summary>
		private void deleteAllAmgLassoInfoCore(ReportProgressDelegate reportProgress)
		{
			using (this.Lock())
			{


				if(!_initParam.EnableFunction.AMG)
				{
					return;
				}

				// Selects song attributes with ATT_ID ID_1004 and sub ID AMG_LASSO_ID whose first
				// three int values are not all zero, so rows already cleared to zero are not
				// picked again.
				String filter = string.Format("{0}={1} and {2}={3} and ({4}<>{5} or {6}<>{7} or {8}<>{9})",
					DataTables.T_SONGATT.COLNAME_ATT_ID, (int)AttIDType.ID_1004,
					DataTables.T_SONGATT.COLNAME_ATT_SUB_ID, (int)AttSubID.AMG_LASSO_ID,
					DataTables.T_SONGATT.COLNAME_INT_VALUE1, 0,
					DataTables.T_SONGATT.COLNAME_INT_VALUE2, 0,
					DataTables.T_SONGATT.COLNAME_INT_VALUE3, 0);

				DataRow[] songRows = T_SONGATT.Table.Select(filter);

				// Info rows are picked by ATT_ID ID_1004 together with any one of three sub IDs.
				filter = string.Format("{0}={1} and ({2}={3} or {4}={5} or {6}={7})",
					DataTables.T_INFO.COLNAME_ATT_ID, (int)AttIDType.ID_1004,
					DataTables.T_INFO.COLNAME_ATT_SUB_ID, (int)AttSubID.AMG_RELATING_ARTIST_ID_BEGIN,
					DataTables.T_INFO.COLNAME_ATT_SUB_ID, (int)AttSubID.AMG_LASSO_ID_ARTIST,
					DataTables.T_INFO.COLNAME_ATT_SUB_ID, (int)AttSubID.AMG_LASSO_ID_ALBUM);

				DataRow[] infoRows = T_INFO.Table.Select(filter);

				// Progress runs over both sets combined: with 4 song rows and 2 info rows the
				// total is 6, the song phase reports 1 to 4 and the info phase 5 and 6.
				long totalCount = songRows.Length + infoRows.Length;


				// Nothing to do: returns before any progress is reported.
				if (0 == totalCount)
				{
					return;
				}

				long currCount = 0;
				if (reportProgress != null)
				{
					// An initial 0-of-total report comes before any row is touched.
					reportProgress(0, (int)totalCount);
				}


				// The anonymous callbacks update the captured currCount and forward it together
				// with the combined total.
				clearLassoSontAttCore(songRows, delegate(int p, int max)
				{
					currCount = p;
					if (reportProgress != null)
					{
						reportProgress((int)currCount, (int)totalCount);
					}

				});
				deleteLassoInfoTableCore(infoRows, delegate(int p, int max)
				{
					// The second phase counts on from the number of song rows.
					currCount = songRows.Length + p;
					if (reportProgress != null)
					{
						reportProgress((int)currCount, (int)totalCount);
					}
				});

				songRows = null;
				infoRows = null;
			}
		}
		/// <summary>
		/// Keeps each row but overwrites all five int slots with 0 and all five string slots with
		/// an empty string, then stamps MODIFIED and reports 1-based progress. T_SONGATT is saved
		/// once after the loop; an empty array skips the save.
		/// </summary>
		private void clearLassoSontAttCore(DataRow[] dataRows, PrivateReportProgressDelegate reportProgress)
		{
			int totalCount = dataRows.Length;

			if (0 < totalCount)
			{
				DataRow row = null;
				String intValue;
				String strValue;

				for (int i = 0; i < totalCount; i++)
				{
					row = dataRows[i];
					row.BeginEdit();

					for (int j = 0; j < 5; ++j)
					{
						intValue = string.Format("INT_VALUE{0}", (j + 1));
						strValue = string.Format("STR_VALUE{0}", (j + 1));
						row[intValue] = 0;
						row[strValue] = string.Empty;
					}
					row["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
					row.EndEdit();

					// 処理したレコードの数を通知
					if (reportProgress != null)
					{
						reportProgress((i + 1), totalCount);
					}
				}
				T_SONGATT.Update();
			}

		}

		/// <summary>
		/// Repeats the AMG check, so nothing happens when that function is off even if rows were
		/// passed. Rows are marked deleted one by one and removed from the database by a single
		/// T_INFO.Update after the loop.
		/// </summary>
		private void deleteLassoInfoTableCore(DataRow[] dataRows, PrivateReportProgressDelegate reportProgress)
		{
			if (!_initParam.EnableFunction.AMG)
			{
				return;
			}

			int totalCount = dataRows.Length;

			if (0 < totalCount)
			{
				DataRow row = null;
				for (int i = 0; i < totalCount; ++i)
				{
					row = dataRows[i];
					row.Delete();

					// 処理したレコードの数を通知
					if (reportProgress != null)
					{
						reportProgress((i + 1), totalCount);
					}
				}
				T_INFO.Update();
			}
		}
		#endregion

        #region RefreshFilteredViewWithoutEvent
        /// <summary>
        /// 現在表示中のビューを再度フィルタリングする
        /// </summary>
        public void RefreshFilteredViewWithoutEvent()
        {
            // Rebuilds the current view from the saved selection. With a target selected, an empty
            // target playlist means the target's all-songs view; otherwise that playlist's
            // container view is set up. Without a target, container 0 is shown with
            // _currentPlaylist.
            using (this.Lock())
            {
                if (_bTargetSelected)
                {
                    //キャッシュテーブルがターゲットの場合
                    if (_currentTargetPlaylist == String.Empty)
                        setupTargetAllSongsView(_currentTergetID);
                    else
                        setupContainerView(_currentTergetID, _currentTargetPlaylist);
                }
                else
                {
                    //キャッシュテーブルが選択されている場合は、ライブラリを表示する
                    setupContainerView(0, _currentPlaylist);
                }
            }
        }
        #endregion

        #region 比較関数
        //ソート必須

        private static RowCompResult compareSongRow(DataRow rowSong, DataRow rowUSB)
		{
			// Compares two rows taken from lists sorted by SONG_ID. Equal IDs give Update when the
			// MODIFIED strings differ and None otherwise. A USB ID greater than the song ID gives
			// Delete, a smaller one Add. Example: song "B" against USB "C" gives Delete, and
			// against USB "A" gives Add.
			RowCompResult result = RowCompResult.None;

			String songIDSong = (String)rowSong["SONG_ID"];
			String modifiedSong = (string)rowSong["MODIFIED"];
			String songIDUSB = (String)rowUSB["SONG_ID"];
			String modifiedUSB = (string)rowUSB["MODIFIED"];

			if (songIDSong == songIDUSB)
			{
                if (modifiedSong != modifiedUSB)
                {
                    result = RowCompResult.Update;
                }
			}
			else if (0 < songIDUSB.CompareTo(songIDSong))
			{
				// 削除するtarget1つのみを選択する
				result = RowCompResult.Delete;
			}
			else
			{
				// ADDはtrgetの数だけある
				result = RowCompResult.Add;
			}
			return result;
		}
		#endregion

		/// <summary>
		/// ArtistAlbumとSongのフォルダとファイル名の取得
		/// </summary>
        internal partial class ArtistAlbumSongFilePathTransrator : ISongFilePathTransrator
		{
			/// <summary>
			/// フォルダ名の取得
			/// </summary>
			/// <param name="rSrc"></param>
			/// <returns></returns>
			public string CnvTargetFolder(DataRow rSrc)
			{
				// Returns the stored folder unchanged; the row must hold a non-null TARGET_FOLDER
				// string for the cast to succeed.
				return	(string)rSrc["TARGET_FOLDER"];
			}

			/// <summary>
			/// ファイル名の取得
			/// </summary>
			/// <param name="rSrc"></param>
			/// <returns></returns>
			public string CnvTargetFile(DataRow rSrc)
			{
				// FILE_NAME is returned as stored, without any conversion.
				return (string)rSrc["FILE_NAME"];
			}

            /// <summary>
            /// ターゲットの歌とデータベースに登録されている情報を比較
            /// </summary>
            /// <param name="rDst"></param>
            /// <param name="rSrc"></param>
            /// <returns></returns>
            public RowCompResult Comp(DataRow rDst, DataRow rSrc)
			{
				// Ordering compares the source SONG_ID with the destination: a smaller source ID
				// gives Add and a larger one Delete. For equal IDs the result is Update when
				// MODIFIED, the folder from CnvTargetFolder or the name from CnvTargetFile
				// differs, and None only when all match. Example: source "A" against destination
				// "B" gives Add.
				string songIDSrc = (string)rSrc["SONG_ID"];
				string songIDDst = (string)rDst["SONG_ID"];
				int compResult = songIDSrc.CompareTo(songIDDst);
				if (compResult < 0)
				{
					// ADDはtrgetの数だけある
					return RowCompResult.Add;
				}
				else if(0 < compResult)
				{
					return RowCompResult.Delete;
				}
				else
				{
					if ((string)rSrc["SONG_ID"] != (string)rDst["SONG_ID"])
					{
						return RowCompResult.Update;
					}
					if ((string)rSrc["MODIFIED"] != (string)rDst["MODIFIED"])
					{
						return RowCompResult.Update;
					}
					if (this.CnvTargetFolder(rSrc) != (string)rDst["TARGET_FOLDER"])
					{
						return RowCompResult.Update;
					}
					if (this.CnvTargetFile(rSrc) != (string)rDst["FILE_NAME"])
					{
						return RowCompResult.Update;
					}
					return RowCompResult.None;
				}
			}
		}

		#region そのほか
		/// <summary>
		/// Wraps a ProgressDelegate so that the wrapped callback is only called with a phase inside
		/// 0..nTotalPhase and is skipped when the total is zero or negative. A missing callback or
		/// a skipped call counts as continue.
		/// </summary>
		private class SafetyCallback
		{
			private readonly ProgressDelegate _progressCallback = null;

			public SafetyCallback(ProgressDelegate progressCallback)
			{
				_progressCallback = progressCallback;
			}

			public bool progressCallback(int nPhase, int nTotalPhase)
			{
				bool bContinue = true;
				if (_progressCallback != null && 0 < nTotalPhase)
				{
					// The phase is clamped before forwarding: (7, 5) is reported as (5, 5) and
					// (-2, 5) as (0, 5).
					bContinue = _progressCallback(Math.Min(Math.Max(0, nPhase), nTotalPhase), nTotalPhase);
				}
				return bContinue;
			}
		}
		#endregion
	}
}
