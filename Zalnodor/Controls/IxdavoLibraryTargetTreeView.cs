/*
 * Keeps a tree of a music library and its attached target drives. The Library root holds an All
 * Songs node and category nodes, and is followed at root level by nodes for unregistered and
 * data-update drives and by registered target nodes. Each registered target has an All Songs child
 * at index 0 and playlist children after it. SetupControl must run first, because it stores the
 * All Songs text that every later target All Songs node uses. Lookups scan root nodes by TargetID
 * and find playlists by text, searching category nodes recursively. TargetRegistration turns a
 * pending drive node into a registered target.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
  /// <summary>
  /// ライブラリターゲットツリービュークラス
  /// </summary>
  public partial class IxdavoLibraryTargetTreeView : IxdavoBasicTreeView
  {
    /// <summary>
    /// deleteキーハンドラー
    /// </summary>
    /// <param name="deleteNode">delete操作したノード</param>
    public delegate void DeleteKeyEventHandlerDelegate(IxdavoLibraryTargetTreeNode deleteNode);

    /// <summary>
    /// deleteキーイベント
    /// </summary>
    public event DeleteKeyEventHandlerDelegate DeleteKeyUp;

    /// <summary>
    /// libraryの"All Songs"表示テキスト
    /// </summary>
    private string _allSongsName = string.Empty;

    /// <summary>
    /// コンストラクター
    /// </summary>
    public IxdavoLibraryTargetTreeView()
    {
      // LabelEdit and AllowDrop are set after InitializeComponent so they apply from the start;
      // OnKeyDown turns LabelEdit back on if it is switched off later.
      InitializeComponent();

      //ラベル編集を許可する。
      LabelEdit = true;

      //ドラッグドロップを「許可する」
      AllowDrop = true;
    }

    /// <summary>
    /// ライブラリターゲットツリービュー初期化
    /// </summary>
    /// <param name="libraryName">ライブラリ名文字列</param>
    /// <param name="allSongsName">"All Songs"表示文字列</param>
    public void SetupControl(string libraryName, string allSongsName)
    {
      // CreateAllSongsNode reuses this text for every target's All Songs node, so it must be set
      // before any target is added, or those nodes show the empty initial text.
      _allSongsName = allSongsName;

      // ライブラリノード分のみ表示
      AddLibraryNode(libraryName, allSongsName);
    }

    /// <summary>
    /// ライブラリノード追加
    /// </summary>
    /// <param name="libraryName">ライブラリ名文字列</param>
    /// <param name="allSongsName">"All Songs"表示文字列</param>
    public void AddLibraryNode(string libraryName, string allSongsName)
    {
      // All root nodes, registered targets included, are removed and rebuilt inside the
      // BeginUpdateTreeView/EndUpdateTreeView bracket, so calling this after targets exist leaves
      // only the Library subtree.
      BeginUpdateTreeView();

      // ノードを全て削除
      Nodes.Clear();

      // ライブラリノード作成
      IxdavoLibraryTargetTreeNode node = new IxdavoLibraryTargetTreeNode(IxdavoLibraryTargetTreeViewNodeType.Library, libraryName, 0u, IxdavoLibraryTargetTreeViewNodeIconIndex.Library);
      // RemoveTarget(string) and IsExistUnregistTarget treat root nodes without Initialized as
      // unregistered drives, so the Library node must have the flag set to stay out of those
      // matches.
      node.Initialized = true;
      Nodes.Add(node);

      // "AllSongs"ノード作成
      IxdavoLibraryTargetTreeNode allSongsNode = new IxdavoLibraryTargetTreeNode(IxdavoLibraryTargetTreeViewNodeType.LibraryAllSongs, allSongsName, 0u, IxdavoLibraryTargetTreeViewNodeIconIndex.LibraryAllSongs);
      // The All Songs node is added first, so it sits at index 0 of the Library node and category
      // nodes added later follow it.
      node.Nodes.Add(allSongsNode);

      node.Expand();

      EndUpdateTreeView();
    }

    /// <summary>
    /// 音楽カテゴリノード追加
    /// </summary>
    /// <param name="categoryName">ノード表示文字列</param>
    /// <param name="iconIndex">アイコンイメージのインデックス</param>
    /// <param name="categoryID">カテゴリID</param>
    /// <returns>追加インデックス</returns>
    public int AddMusicCategoryNode(string categoryName, IxdavoLibraryTargetTreeViewNodeIconIndex iconIndex, string categoryID)
    {
      //ライブラリノード取得
      IxdavoLibraryTargetTreeNode libraryNode = GetLibraryNode();

      //音楽カテゴリノードのタグを作成
      IxdavoLibraryTargetTreeViewNodeTag tag =
      new IxdavoLibraryTargetTreeViewNodeTag(IxdavoLibraryTargetTreeViewNodeType.MusicCategory, iconIndex, categoryID);

      // The category ID travels only in the Tag, while the node itself is created with TargetID 0.
      IxdavoLibraryTargetTreeNode musicCategoryNode = new IxdavoLibraryTargetTreeNode(IxdavoLibraryTargetTreeViewNodeType.MusicCategory, categoryName, 0u, iconIndex);
      musicCategoryNode.Tag = tag;

      //ノードを音楽カテゴリに登録
      int index = libraryNode.Nodes.Add(musicCategoryNode);
      // The index counts within the Library node's children; with only All Songs present, the
      // first category added returns 1.
      return index;
    }

    /// <summary>
    /// 音楽カテゴリ親子ノード一括追加
    /// </summary>
    /// <param name="items">音楽カテゴリ親子ノード情報</param>
    public void AddMusicCategoryNode(MusicCategoryList items)
    {
      //ライブラリノード取得
      IxdavoLibraryTargetTreeNode libraryNode = GetLibraryNode();

      //カテゴリ親ノードのタグを作成
      IxdavoLibraryTargetTreeViewNodeTag parentTag =
      new IxdavoLibraryTargetTreeViewNodeTag(IxdavoLibraryTargetTreeViewNodeType.MusicCategory, items.ParentIconIndex, items.ParentCategoryID);

      // The parent and all its children are built before the parent is attached, so the Library
      // node gains the whole group in one Add.
      IxdavoLibraryTargetTreeNode musicCategoryParentNode = new IxdavoLibraryTargetTreeNode(IxdavoLibraryTargetTreeViewNodeType.MusicCategory, items.ParentText, 0u, items.ParentIconIndex);
      musicCategoryParentNode.Tag = parentTag;

      //カテゴリ子ノードのタグを作成
      IxdavoLibraryTargetTreeViewNodeTag childTag;
      IxdavoLibraryTargetTreeNode musicCategoryChildNode;
      foreach (MusicCategoryItemData itemData in items.Items)
      {
        // Each child tag is typed DetailMusicCategory and carries the parent's icon index, while
        // the child node takes its own IconIndex from the item data.
        childTag = new IxdavoLibraryTargetTreeViewNodeTag(IxdavoLibraryTargetTreeViewNodeType.DetailMusicCategory, items.ParentIconIndex, itemData.CategoryID);
        musicCategoryChildNode = new IxdavoLibraryTargetTreeNode(IxdavoLibraryTargetTreeViewNodeType.MusicCategory, itemData.Text, 0u, itemData.IconIndex);
        musicCategoryChildNode.Tag = childTag;

        // An empty Items list still adds the parent, just with no children.
        musicCategoryParentNode.Nodes.Add(musicCategoryChildNode);
      }

      //ノードを音楽カテゴリに登録
      libraryNode.Nodes.Add(musicCategoryParentNode);
    }

    /// <summary>
    /// ターゲットノード追加
    /// </summary>
    /// <param name="targetName">ターゲット文字列</param>
    /// <param name="targetId">ターゲットID</param>
    /// <param name="iconImage">メディア設定情報管理ファイルから取得したメディアアイコンイメージ</param>
    /// <param name="driveLetter">ドライブレター</param>
    /// <param name="userData">指定したターゲットに対するユーザーデータ</param>
    /// <returns>追加インデックス</returns>
    public int AddTargetNode(string targetName, uint targetId, Image iconImage, string driveLetter, object userData)
    {
      // Registered targets are appended at the end of the root list and expanded but not selected,
      // since forceSelected is false. Each gets an All Songs child at index 0. The return value is
      // the root index.
      int index = AddNewTarget(targetId, targetName, iconImage, driveLetter, userData, false);
      return index;
    }

    /// <summary>
    /// 登録解除ターゲット追加
    /// </summary>
    /// <param name="targetName">ターゲット文字列</param>
    /// <param name="driveLetter">ドライブレター</param>
    /// <param name="volumeSerial">ボリュームシリアル（上位16bitにアライバルデータバージョン、下位にメディアコード）</param>
    /// <param name="iconImage">メディア設定情報管理ファイルから取得したメディアアイコンイメージ</param>
    /// <returns>追加インデックス</returns>
    public int AddUnregistTarget(string targetName, string driveLetter, uint volumeSerial, Image iconImage)
    {
      // The node always goes to root index 1, so the newest unregistered drive sits above earlier
      // ones. That fixed index is returned. Its FlashUpdateTargetUserData(false) is what
      // IsUnregistTargetNode and IsFlashUpdateNode read. Its volume serial fills the TargetID
      // slot, which TargetRegistration later matches.
      int index = 1;

      // ターゲットデータが存在しないため、ダミーのターゲットID、ユーザーデータを設定
      IxdavoLibraryTargetTreeNode node =
        new IxdavoLibraryTargetTreeNode(
          IxdavoLibraryTargetTreeViewNodeType.UnresistTarget, targetName, driveLetter,
          volumeSerial, new FlashUpdateTargetUserData(false), iconImage);
      // Libraryノードの直下（1つ目のノード）に追加
      Nodes.Insert(index, node);

      return index;
    }

    /// <summary>
    /// データ更新ターゲット追加
    /// </summary>
    /// <param name="targetName">ターゲット文字列</param>
    /// <param name="driveLetter">ドライブレター</param>
    /// <param name="volumeSerial">ボリュームシリアル</param>
    /// <param name="userData">ユーザーデータ</param>
    /// <param name="iconImage">メディア設定情報管理ファイルから取得したメディアアイコンイメージ</param>
    /// <returns>追加インデックス</returns>
    public int AddFlashUpdateTarget(string targetName, string driveLetter, uint volumeSerial, object userData, Image iconImage)
    {
      // index grows by one for each leading Library or UnresistTarget root node, giving the insert
      // position just past them.
      int index = 0;

      int cnt = Nodes.Count;
      IxdavoLibraryTargetTreeNode node = null;
      for (int i = 0; i < cnt; ++i)  // ノード数ループ
      {
        node = (IxdavoLibraryTargetTreeNode)Nodes[i];

        // Libraryノードと登録解除中ノードの後ろに追加する
        if (node.Type != IxdavoLibraryTargetTreeViewNodeType.Library &&
            node.Type != IxdavoLibraryTargetTreeViewNodeType.UnresistTarget)
        {
          // Example: roots [Library, unregistered, Target] count 1, then 2, then stop at the
          // Target, so the new node is inserted at 2, ahead of registered targets and any earlier
          // data-update nodes.
          break;
        }
        ++index;
      }

      // When the root is empty or its first node is some other type, index stays 0: nothing is
      // inserted and 0 is returned.
      if (index > 0)
      {
        IxdavoLibraryTargetTreeNode flashUpdateNode =
          new IxdavoLibraryTargetTreeNode(
            IxdavoLibraryTargetTreeViewNodeType.FlashUpdateTarget, targetName, driveLetter,
            volumeSerial, userData, iconImage);
        Nodes.Insert(index, flashUpdateNode);
      }

      return index;
    }

    /// <summary>
    /// プレイリストノード追加
    /// </summary>
    /// <param name="targetId">プレイリストターゲットID</param>
    /// <param name="playlistName">プレイリスト名文字列</param>
    /// <param name="iconIndex">アイコンイメージのインデックス</param>
    /// <returns>追加インデックス</returns>
    public int AddPlaylist(uint targetId, string playlistName, IxdavoLibraryTargetTreeViewNodeIconIndex iconIndex)
    {
      // -1 tells the caller that no root node has this target ID.
      int index = -1;

      TreeNode targetNode = GetTargetNode(targetId);
      if (targetNode != null)
      {
        IxdavoLibraryTargetTreeNode node = new IxdavoLibraryTargetTreeNode(IxdavoLibraryTargetTreeViewNodeType.Playlist, playlistName, targetId, iconIndex);
        // The index counts within the target's children; All Songs holds index 0, so a target's
        // first playlist returns 1.
        index = targetNode.Nodes.Add(node);
      }

      return index;
    }

    /// <summary>
    /// ターゲットノード削除
    /// </summary>
    /// <param name="targetId">削除ターゲットID</param>
    public void RemoveTarget(uint targetId)
    {
      // GetTargetNode returns the first root node with this TargetID. An unknown ID changes
      // nothing.
      IxdavoLibraryTargetTreeNode node = GetTargetNode(targetId);
      if (node != null)
      {
        node.Nodes.Clear();
        Nodes.Remove(node);
      }
    }

    /// <summary>
    /// 登録解除ターゲットノード削除
    /// </summary>
    /// <param name="driveLetter">削除ターゲットドライブレター</param>
    public void RemoveTarget(string driveLetter)
    {
      // Only the first root node that lacks Initialized and has this drive letter is removed. The
      // break also keeps the loop from running on with a count that is stale after Remove.
      int cnt = Nodes.Count;
      IxdavoLibraryTargetTreeNode node;
      for (int i = 0; i < cnt; ++i)  // ノード数ループ
      {
        node = (IxdavoLibraryTargetTreeNode)Nodes[i];

        // 同じUnregistTargetのみ削除する。
        if (!node.Initialized && 
            node.DriveLetter == driveLetter)
        {
          // Monoは選択中のノードを削除しても選択を移さない：Windowsと同じく次（無ければ前）のノードを選択する
          bool selected = node == SelectedNode;
          node.Nodes.Clear();
          Nodes.Remove(node);
          // Example: with roots [Library, unregistered E:, Target] and i = 1 selected, two nodes
          // remain and Min(1, 1) = 1 selects the Target; removing the last of three (i = 2) gives
          // Min(2, 1) = 1.
          if (selected && Nodes.Count > 0) SelectedNode = Nodes[System.Math.Min(i, Nodes.Count - 1)];
          break;
        }
      }
    }

    /// <summary>
    /// プレイリスト削除
    /// </summary>
    /// <param name="targetId">削除ターゲットのターゲットID</param>
    /// <param name="playlistName">プレイリスト名文字列</param>
    public void RemovePlaylist(uint targetId, string playlistName)
    {
      // Nothing happens when either the target or a node with this name is missing.
      TreeNode targetNode = GetTargetNode(targetId);
      if (targetNode != null)
      {
        TreeNode playlistNode = GetPlaylistNode(targetNode, playlistName);
        if (playlistNode != null)
        {
          targetNode.Nodes.Remove(playlistNode);
        }
      }
    }

    /// <summary>
    /// ターゲット登録を行う
    /// </summary>
    /// <param name="driveLetter">ドライブレター</param>
    /// <param name="volumeSerial">ボリュームシリアル（上位16bitにアライバルデータバージョン、下位にメディアコード）</param>
    /// <param name="targetId">登録ターゲットID</param>
    /// <param name="targetName">ターゲット文字列</param>
    /// <param name="iconImage">メディア設定情報管理ファイルから取得したメディアアイコンイメージ</param>
    /// <returns>追加インデックス</returns>
    public int TargetRegistration(string driveLetter, uint volumeSerial, uint targetId, string targetName, Image iconImage)
    {
      // -1 is returned when no pending drive node matches both the drive letter and the serial.
      int index = -1;

      BeginUpdateTreeView();

      int cnt = Nodes.Count;
      IxdavoLibraryTargetTreeNode node;
      IxdavoLibraryTargetTreeNode targetNode = null;
      for (int i = 0; i < cnt; ++i)  // ノード数ループ
      {
        node = (IxdavoLibraryTargetTreeNode)Nodes[i];

        // Unregistered and data-update nodes hold the volume serial in TargetID, so it is compared
        // with volumeSerial here. There is no break, so when several nodes match, the last one
        // wins.
        if (node.DriveLetter == driveLetter && node.TargetID == volumeSerial)
        {
          if (node.Type == IxdavoLibraryTargetTreeViewNodeType.UnresistTarget)
          {
            // 該当する登録解除中ノードが存在した場合は、登録解除中ノードを削除し、ノードの変換
            targetNode = node;
          }
          else if (node.Type == IxdavoLibraryTargetTreeViewNodeType.FlashUpdateTarget)
          {
            // データ更新を行うターゲットで登録した際に、該当する登録解除中ノードが存在した場合は、
            // 登録解除中ノードを削除し、ノードの変換
            targetNode = node;
          }
        }
      }

      if (targetNode != null)
      {
        // The pending node's user data is read before the node is removed and is carried over to
        // the new Target node.
        object userData = targetNode.UserData;
        // 登録解除中ノードをターゲットへ変換
        Nodes.Remove(targetNode);
        // The new Target node is appended at the root end with a null drive letter, selected
        // because forceSelected is true, and expanded. Its root position is returned.
        index = AddNewTarget(targetId, targetName, iconImage, null, userData, true);
        ExpandTarget(targetId, true);
      }

      EndUpdateTreeView();

      return index;
    }

    /// <summary>
    /// 指定したドライブレターの"Unregist Target"が存在するか調べる
    /// </summary>
    /// <param name="driveLetter">ドライブレター</param>
    /// <returns>存在する場合はtrue</returns>
    public bool IsExistUnregistTarget(string driveLetter)
    {
      int cnt = Nodes.Count;
      IxdavoLibraryTargetTreeNode node = null;
      for (int i = 0; i < cnt; ++i)  // ノード数ループ
      {
        node = (IxdavoLibraryTargetTreeNode)Nodes[i];

        // The first root node without Initialized and with a matching drive letter yields true.
        // Library and registered Target nodes set the flag, so they never match.
        if (!node.Initialized && node.DriveLetter == driveLetter)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// ターゲット情報更新
    /// </summary>
    /// <param name="targetId">更新対象ノードのターゲットID</param>
    /// <param name="newTargetName">更新後のターゲット名文字列</param>
    /// <param name="newIconImage">メディア設定情報管理ファイルから取得したメディアアイコンイメージ</param>
    /// <param name="newUserData">ユーザーデータ</param>
    public void ChangeTargetInfo(uint targetId, string newTargetName, Image newIconImage, object newUserData)
    {
      // A null or empty name keeps the current text and a null image keeps the current icon, but
      // UserData is always replaced, even by null.
      IxdavoLibraryTargetTreeNode targetNode = GetTargetNode(targetId);
      if (targetNode != null && targetNode.TargetID == targetId)
      {
        if (!string.IsNullOrEmpty(newTargetName))
        {
          targetNode.Text = newTargetName;
        }

        if (newIconImage != null)
        {
          targetNode.IconImage = newIconImage;
        }

        targetNode.UserData = newUserData;

        // Invalidate repaints the control so the new text and icon show.
        Invalidate();
      }
    }

    /// <summary>
    /// プレイリストノードのデータタイプ入れ替え
    /// </summary>
    /// <param name="targetId">更新対象ノードのターゲットID</param>
    /// <param name="playlistName">プレイリスト名文字列</param>
    /// <param name="iconIndex">アイコンイメージのインデックス</param>
    public void ReplacePlaylistType(uint targetId, string playlistName, IxdavoLibraryTargetTreeViewNodeIconIndex iconIndex)
    {
      // The lookup goes through GetPlaylistNode, so any node it matches by text under the target
      // gets the new icon index, not only Playlist nodes.
      IxdavoLibraryTargetTreeNode playlistNode = GetPlaylistNode(targetId, playlistName);
      if (playlistNode != null)
      {
        playlistNode.IconIndex = (int)iconIndex;
      }
    }

    /// <summary>
    /// 選択中のノードを取得する。
    /// </summary>
    /// <returns>選択中のノードまたはnull</returns>
    public IxdavoLibraryTargetTreeNode GetSelectedNode()
    {
      // The cast assumes every node in this tree is an IxdavoLibraryTargetTreeNode. With nothing
      // selected the result is null.
      return (IxdavoLibraryTargetTreeNode)SelectedNode;
    }

    /// <summary>
    /// 選択中のノード種別を取得する。
    /// </summary>
    /// <returns>選択中のノード種別</returns>
    public IxdavoLibraryTargetTreeViewNodeType GetSelectedNodeType()
    {
      IxdavoLibraryTargetTreeNode node = GetSelectedNode();
      if (node != null)
      {
        return node.Type;
      }
      // None stands for "no selection".
      return IxdavoLibraryTargetTreeViewNodeType.None;
    }

    /// <summary>
    /// 選択中ターゲットID取得
    /// </summary>
    /// <remarks>
    /// 登録解除中・データ更新ターゲット以外が選択中の場合のみターゲットIDを取得する。
    /// それ以外はターゲットID0を返す。
    /// </remarks>
    /// <returns>選択中ターゲットノードのターゲットID</returns>
    public uint GetSelectedTargetID()
    {
      // The result is 0 when nothing is selected. Other nodes report the TargetID they were
      // created with, so the Library nodes, built with 0, also give 0.
      uint targetId = 0;

      IxdavoLibraryTargetTreeNode node = GetSelectedNode();
      if (node != null)
      {
        switch (node.Type)
        {
          // Both pending drive types leave 0, because their TargetID field holds a volume serial
          // rather than a target ID.
          case IxdavoLibraryTargetTreeViewNodeType.UnresistTarget:
          case IxdavoLibraryTargetTreeViewNodeType.FlashUpdateTarget:
            // 何もしない
            break;
          default:
            targetId = node.TargetID;
            break;
        }
      }

      return targetId;
    }

    /// <summary>
    /// プレイリスト選択
    /// </summary>
    /// <param name="targetId">指定ターゲットID</param>
    /// <param name="playlistName">指定プレイリスト名文字列</param>
    /// <returns>成否</returns>
    public bool SelectPlaylist(uint targetId, string playlistName)
    {
      // Setting SelectedNode raises the TreeView selection events. The method returns false when
      // no node of that name exists under the target.
      TreeNode node = GetPlaylistNode(targetId, playlistName);
      if (node != null)
      {
        SelectedNode = node;
        return true;
      }
      return false;
    }

    /// <summary>
    /// ターゲットノード下の"All Songs"ノードを選択する。
    /// </summary>
    /// <param name="targetId">指定ターゲットID</param>
    /// <returns>成否</returns>
    public bool SelectTargetAllSongs(uint targetId)
    {
      // This relies on the target's All Songs node being at index 0, which AddNewTarget and
      // ClearNodes keep. A missing target or one with no children returns false.
      TreeNode node = GetTargetNode(targetId);
      if (node != null && node.Nodes.Count > 0)
      {
        SelectedNode = node.Nodes[0];
        return true;
      }
      return false;
    }

    /// <summary>
    /// 指定ターゲットのプレイリスト名一覧を取得する
    /// </summary>
    /// <param name="targetId">指定ターゲットのターゲットID</param>
    /// <returns>プレイリスト名リスト</returns>
    public List<string> GetTargetPlaylistNames(uint targetId)
    {
      // Only direct Playlist children are listed, in tree order, and All Songs is skipped. An
      // unknown target yields an empty list, not null.
      List<string> list = new List<string>();

      IxdavoLibraryTargetTreeNode libraryNode = GetTargetNode(targetId);
      if (libraryNode != null)
      {
        int cnt = libraryNode.Nodes.Count;
        IxdavoLibraryTargetTreeNode targetNode;
        for (int i = 0; i < cnt; ++i)
        {
          targetNode = (IxdavoLibraryTargetTreeNode)libraryNode.Nodes[i];
          if (targetNode.Type == IxdavoLibraryTargetTreeViewNodeType.Playlist)
          {
            list.Add(targetNode.Text);
          }
        }
      }

      return list;
    }

    /// <summary>
    /// ターゲットノードの展開
    /// </summary>
    /// <param name="targetId">ターゲットID</param>
    /// <param name="isExpanded">展開の有無</param>
    public void ExpandTarget(uint targetId, bool isExpanded)
    {
      // The node changes state only when it differs from the request, and an unknown ID is
      // ignored.
      TreeNode node = GetTargetNode(targetId);
      if (node != null)
      {
        if (isExpanded)
        {
          if (!node.IsExpanded)
          {
            node.Expand();
          }
        }
        else
        {
          if (node.IsExpanded)
          {
            node.Collapse();
          }
        }
      }
    }

    /// <summary>
    /// "LibraryAllSongs"ノードが選択中かを判定
    /// </summary>
    public bool IsLibraryAllSongsNodeSelected
    {
      get
      {
        // With no selection the result is false.
        IxdavoLibraryTargetTreeNode node = GetSelectedNode();
        if (node != null && node.Type == IxdavoLibraryTargetTreeViewNodeType.LibraryAllSongs)
        {
          return true;
        }
        return false;
      }
    }


    /// <summary>
    /// プレイリストが選択中かを判定
    /// </summary>
    public bool IsPlaylistNodeSelected
    {
      get
      {
        IxdavoLibraryTargetTreeNode node = GetSelectedNode();
        if (node != null && node.Type == IxdavoLibraryTargetTreeViewNodeType.Playlist)
        {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// ターゲットノードの子ノードを削除する
    /// </summary>
    /// <param name="targetNode">対象ターゲットノード</param>
    public void ClearNodes(IxdavoLibraryTargetTreeNode targetNode)
    {
      // targetNode must not be null. Every child, playlists included, is removed, then a fresh All
      // Songs node with the target's ID and the current _allSongsName is added, so it is back at
      // index 0.
      targetNode.Nodes.Clear();

      // "TargetAllSongs" ノードを再設定
      IxdavoLibraryTargetTreeNode targetAllSongsNode = CreateAllSongsNode(targetNode.TargetID);
      targetNode.Nodes.Add(targetAllSongsNode);
    }

    /// <summary>
    /// ターゲットノード取得
    /// </summary>
    /// <param name="targetId">検索ターゲットID</param>
    /// <returns>ターゲットノードまたはnull</returns>
    public IxdavoLibraryTargetTreeNode GetTargetNode(uint targetId)
    {
      // A failed scan (-1) becomes null.
      int index = GetTargetNodeIndex(targetId);
      if (index < 0)
      {
        return null;
      }
      return (IxdavoLibraryTargetTreeNode)Nodes[index];
    }

    /// <summary>
    /// プレイリストノード取得
    /// </summary>
    /// <param name="targetId">検索ターゲットID</param>
    /// <param name="playlistName">プレイリスト名文字列</param>
    /// <returns>プレイリストノードまたはnull</returns>
    public IxdavoLibraryTargetTreeNode GetPlaylistNode(uint targetId, string playlistName)
    {
      // A missing target passes null on, and the overload then returns null.
      TreeNode targetNode = GetTargetNode(targetId);
      return GetPlaylistNode(targetNode, playlistName);
    }

    /// <summary>
    /// プレイリストノード取得
    /// </summary>
    /// <param name="targetNode">検索対象ノード</param>
    /// <param name="playlistName">プレイリスト名文字列</param>
    /// <returns>プレイリストノードまたはnull</returns>
    public IxdavoLibraryTargetTreeNode GetPlaylistNode(TreeNode targetNode, string playlistName)
    {
      // Direct children are checked in order and the first match is returned. Playlist and
      // DetailMusicCategory nodes match on Text; a MusicCategory node matches on Text, and if it
      // does not, its subtree is searched before its next sibling. The comparison is exact and
      // case-sensitive.
      if (targetNode != null)
      {
        int cnt = targetNode.Nodes.Count;
        IxdavoLibraryTargetTreeNode node = null;
        for (int i = 0; i < cnt; ++i)  // ノード数ループ
        {
          node = (IxdavoLibraryTargetTreeNode)targetNode.Nodes[i];

          if (node.Type == IxdavoLibraryTargetTreeViewNodeType.Playlist)
          {
            if (node.Text == playlistName)
            {
              return node;
            }
          }
          else if (node.Type == IxdavoLibraryTargetTreeViewNodeType.MusicCategory)
          {
            if (node.Text == playlistName)
            {
              return node;
            }

            // 子ノードを検索
            if (node.Nodes.Count > 0)
            {
              // The depth-first recursion means a match inside a category's subtree wins over a
              // later sibling with the same text.
              IxdavoLibraryTargetTreeNode childNode = GetPlaylistNode(node, playlistName);
              if (childNode != null)
              {
                return childNode;
              }
            }
          }
          else if (node.Type == IxdavoLibraryTargetTreeViewNodeType.DetailMusicCategory && node.Text == playlistName)
          {
            return node;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// プレイリストノードのデータタイプ取得
    /// </summary>
    /// <param name="targetId">ターゲットID</param>
    /// <param name="playlistName">プレイリスト名文字列</param>
    /// <returns>アイコンイメージのインデックス</returns>
    public IxdavoLibraryTargetTreeViewNodeIconIndex GetPlaylistType(uint targetId, string playlistName)
    {
      // None is returned when no node matches the name.
      IxdavoLibraryTargetTreeNode playlistNode = GetPlaylistNode(targetId, playlistName);
      if (playlistNode != null)
      {
        return playlistNode.ImageIconIndex;
      }
      return IxdavoLibraryTargetTreeViewNodeIconIndex.None;
    }

    /// <summary>
    /// データ更新を行うノードかを判定
    /// </summary>
    /// <param name="node">判定ノード</param>
    /// <returns>判定結果</returns>
    public bool IsFlashUpdateNode(IxdavoLibraryTargetTreeNode node)
    {
      // True for a FlashUpdateTarget node, or for any node whose user data has bUpdateMedia set.
      // Any non-null UserData must be a FlashUpdateTargetUserData, or the cast throws
      // InvalidCastException.
      if (node.Type == IxdavoLibraryTargetTreeViewNodeType.FlashUpdateTarget)
      {
        return true;
      }

      if (node.UserData != null)
      {
        FlashUpdateTargetUserData userData = (FlashUpdateTargetUserData)node.UserData;
        if (userData.bUpdateMedia)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// 登録解除中ノードが選択中かを判定
    /// </summary>
    public bool IsUnregistTargetNode
    {
      get
      {
        // True for an unregistered node, or for a data-update node whose bUpdateMedia is false.
        // With nothing selected it is false.
        IxdavoLibraryTargetTreeNode node = GetSelectedNode();
        if (node == null)
        {
          return false;
        }

        if (node.Type == IxdavoLibraryTargetTreeViewNodeType.UnresistTarget)
        {
          return true;
        }

        if (node.Type == IxdavoLibraryTargetTreeViewNodeType.FlashUpdateTarget)
        {
          // The cast expects the caller of AddFlashUpdateTarget to have passed a
          // FlashUpdateTargetUserData, because that method stores userData as given.
          FlashUpdateTargetUserData userData = (FlashUpdateTargetUserData)node.UserData;
          if (!userData.bUpdateMedia)
          {
            return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// ノードの左側の領域がクリックされたかを判定
    /// </summary>
    /// <param name="node">判定ノード</param>
    /// <param name="location">クリック位置</param>
    /// <returns>判定結果</returns>
    public bool IsNodeLeftAreaClick(TreeNode node, Point location)
    {
      // Only nodes with children count. The click counts as left-area when it is more than 20
      // pixels left of the node's bounds. Example: with Bounds.X 60, a click at X 30 gives 60 > 50
      // (true), while a click at X 45 gives 60 > 65 (false).
      if (node != null && node.Nodes.Count > 0)
      {
        if (node.Bounds.X > location.X + 20)
        {
          return true;
        }
      }
      return false;
    }

    #region privateメソッド

    /// <summary>
    /// ターゲットノードのインデックス取得
    /// </summary>
    /// <param name="targetId">検索ターゲットID</param>
    /// <returns>ターゲットノードのインデックス</returns>
    private int GetTargetNodeIndex(uint targetId)
    {
      // This is a linear scan of root nodes only, returning the first TargetID match. Pending
      // drive nodes keep a volume serial in TargetID, so an ID equal to such a serial also matches
      // them.
      int cnt = Nodes.Count;
      IxdavoLibraryTargetTreeNode node;
      for (int i = 0; i < cnt; ++i)  // ノード数ループ
      {
        node = (IxdavoLibraryTargetTreeNode)Nodes[i];

        if (node.TargetID == targetId)
        {
          return i;
        }
      }

      return -1;
    }

    /// <summary>
    /// "TargetAllSongs"ノード作成
    /// </summary>
    /// <param name="targetId">ターゲットID</param>
    /// <returns>作成したノード</returns>
    private IxdavoLibraryTargetTreeNode CreateAllSongsNode(uint targetId)
    {
      // The text comes from _allSongsName, which SetupControl set.
      IxdavoLibraryTargetTreeNode node = new IxdavoLibraryTargetTreeNode(IxdavoLibraryTargetTreeViewNodeType.TargetAllSongs, _allSongsName, targetId, IxdavoLibraryTargetTreeViewNodeIconIndex.TargetAllSongs);
      return node;
    }

    /// <summary>
    /// ターゲットノードを新規追加
    /// </summary>
    /// <param name="targetId">ターゲットID</param>
    /// <param name="targetName">ターゲット文字列</param>
    /// <param name="iconImage">メディアアイコンイメージ</param>
    /// <param name="driveLetter">ドライブレター</param>
    /// <param name="userData">ユーザーデータ</param>
    /// <param name="forceSelected">追加したノードを選択するか</param>
    /// <returns>追加インデックス</returns>
    private int AddNewTarget(uint targetId, string targetName, Image iconImage, string driveLetter, object userData, bool forceSelected)
    {
      // Initialized marks the node as registered, keeping it out of the unregistered-drive checks.
      IxdavoLibraryTargetTreeNode node = new IxdavoLibraryTargetTreeNode(IxdavoLibraryTargetTreeViewNodeType.Target, targetName, driveLetter, targetId, userData, iconImage);
      node.Initialized = true;
      int index = Nodes.Add(node);

      // "TargetAllSongs" ノードを設定
      IxdavoLibraryTargetTreeNode targetAllSongsNode = CreateAllSongsNode(targetId);
      node.Nodes.Add(targetAllSongsNode);

      // The selection happens after the All Songs child is attached, so selection handlers see the
      // complete node.
      if (forceSelected)
      {
        SelectedNode = node;
      }

      node.Expand();

      return index;
    }

    /// <summary>
    /// ライブラリノード取得
    /// </summary>
    /// <returns>ライブラリノード</returns>
    private IxdavoLibraryTargetTreeNode GetLibraryNode()
    {
      // Returns the first Library-type root node. If there is none, node is left holding the last
      // root node scanned, or null when the root is empty, and that is returned.
      IxdavoLibraryTargetTreeNode node = null;
      foreach (TreeNode treeNode in Nodes)
      {
        node = (IxdavoLibraryTargetTreeNode)treeNode;
        if (node.Type == IxdavoLibraryTargetTreeViewNodeType.Library)
        {
          return node;
        }
      }
      return node;
    }

    #endregion

    /// <summary>
    /// 選択中ノードのAfterSelectイベントを発生させる
    /// </summary>
    public void SelectNodeChangedEvent()
    {
      // Raises AfterSelect again for the current selection without changing it, so listeners can
      // refresh. Nothing happens when nothing is selected.
      TreeNode node = SelectedNode;
      if (node != null)
      {
        TreeViewEventArgs e = new TreeViewEventArgs(node);
        base.OnAfterSelect(e);
      }
    }

    #region protectedメソッド

    /// <summary>
    /// ラベル編集可能なノードかを判定
    /// </summary>
    /// <param name="node">判定ノード</param>
    /// <returns>判定結果</returns>
    protected override bool IsAvailableLabelEditNode(TreeNode node)
    {
      // Only Target and Playlist labels are editable. Any other type, or a node of another class,
      // gives false.
      IxdavoLibraryTargetTreeNode musicNode = node as IxdavoLibraryTargetTreeNode;

      if (musicNode != null)
      {
        switch (musicNode.Type)
        {
          case IxdavoLibraryTargetTreeViewNodeType.Target:
          case IxdavoLibraryTargetTreeViewNodeType.Playlist:
            return true;
        }
      }

      return false;
    }

    /// <summary>
    /// ドラッグ可能なノードかを判定
    /// </summary>
    /// <param name="node">判定ノード</param>
    /// <returns>判定結果</returns>
    protected override bool IsAvailableDragNode(TreeNode node)
    {
      // LibraryAllSongs, Playlist and both category types can be dragged. The pending drive types
      // are listed explicitly as false, and Library, Target and TargetAllSongs reach the final
      // false.
      IxdavoLibraryTargetTreeNode musicNode = node as IxdavoLibraryTargetTreeNode;

      if (musicNode != null)
      {
        switch (musicNode.Type)
        {
          case IxdavoLibraryTargetTreeViewNodeType.LibraryAllSongs:
          case IxdavoLibraryTargetTreeViewNodeType.Playlist:
          case IxdavoLibraryTargetTreeViewNodeType.MusicCategory:
          case IxdavoLibraryTargetTreeViewNodeType.DetailMusicCategory:
            return true;

          case IxdavoLibraryTargetTreeViewNodeType.UnresistTarget:
          case IxdavoLibraryTargetTreeViewNodeType.FlashUpdateTarget:
            return false;
        }
      }
      return false;
    }

    /// <summary>
    /// KeyDownイベント
    /// </summary>
    /// <param name="e">イベント引数</param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      // ラベル編集を許可する
      if (!LabelEdit)
      {
        // LabelEdit is switched back on at every key press, before base handling, in case it was
        // turned off elsewhere.
        LabelEdit = true;
      }

      base.OnKeyDown(e);
    }

    /// <summary>
    /// KeyUpイベント
    /// </summary>
    /// <param name="e">イベント引数</param>
    protected override void OnKeyUp(KeyEventArgs e)
    {
      // Delete is handled at key-up. Only Target, TargetAllSongs and Playlist nodes raise
      // DeleteKeyUp with the selected node, and the tree itself is not changed here. Base OnKeyUp
      // runs for every key afterwards.
      if (e.KeyCode == Keys.Delete)
      {
        IxdavoLibraryTargetTreeNode node = GetSelectedNode();
        if (node != null)
        {
          switch (node.Type)
          {
            case IxdavoLibraryTargetTreeViewNodeType.Target:
            case IxdavoLibraryTargetTreeViewNodeType.TargetAllSongs:
            case IxdavoLibraryTargetTreeViewNodeType.Playlist:
              if (DeleteKeyUp != null)
              {
                DeleteKeyUp(node);
              }
              break;
          }
        }
      }

      base.OnKeyUp(e);
    }

    /// <summary> 
    /// マウスボタンが押された時に発生するイベント
    /// </summary>
    /// <param name="e">Event引数</param>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      // The hit node and the selection are captured before base handling, because the base call
      // may change the selection.
      TreeViewHitTestInfo info = this.HitTest(e.Location);
      IxdavoLibraryTargetTreeNode hitNode = info.Node as IxdavoLibraryTargetTreeNode;  // nullの場合もあり
      IxdavoLibraryTargetTreeNode beforeNode = GetSelectedNode();

      base.OnMouseDown(e);

      IxdavoLibraryTargetTreeNode afterNode = GetSelectedNode();
      // TreeView raises no AfterSelect when the already-selected node is clicked again. So when
      // the click lands on a node and the selection is unchanged, a data-update node gets
      // AfterSelect raised here.
      if (hitNode != null && beforeNode == afterNode)
      {
        if (afterNode.IsFlashUpdateNode)
        {
          TreeViewEventArgs ee = new TreeViewEventArgs(afterNode);
          base.OnAfterSelect(ee);
        }
      }
    }


    #endregion
  }
}
