/*
 * An owner-drawn TreeView that shows playlists as flat top-level nodes, one of which is a fixed
 * all-songs node. Initialize stores that node's key, text and icon index; ClearNodes re-adds the
 * node from those values, and IsPlaylistNode tells playlists apart by comparing against the stored
 * key, so Initialize must run first. All row painting happens in OnPaint: DrawDisplayedItem walks
 * the visible nodes from TopNode and builds state flags from focus, selection and the drag target.
 * OwnerDrawNode then fills the background, draws the icon taken from IconImageList at the node's
 * ImageIndex, and draws the text. The drag handlers share _dragEnter and _dragPos with painting to
 * highlight the row under the cursor as a drop target.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Zalnodor.Music.Types;
using Zalnodor.Win32;

namespace Zalnodor.Controls
{
    /// <summary>
    /// プレイリスト表示用のツリービュー
    /// </summary>
    public class IxdavoTreeView : TreeView
    {
        #region "コンポーネント デザイナ生成コード"

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AllowDrop = true;
            this.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.FullRowSelect = true;
            this.ItemHeight = 20;
            this.LineColor = System.Drawing.Color.Black;
            this.ShowLines = false;
            this.ShowPlusMinus = false;
            this.ShowRootLines = false;
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// These three are set only by Initialize and reused by ClearNodes. IsPlaylistNode compares
        /// the key, while IsSamePlaylistName compares the text.
        /// </summary>
        private string _allSongNodeKey;
        private string _allSongNodeText;
        private int _allSongNodeIconIndex;
        /// <summary>
        /// Chooses between the active and inactive selection gradients in OwnerDrawNode.
        /// </summary>
        private bool _selectedView;
        /// <summary>
        /// OwnerDrawNode returns early when the base ImageList is null, so this list must stay
        /// assigned even though no icon is drawn from it.
        /// </summary>
        private ImageList _dummyImageList;
        /// <summary>
        /// This is only a flag that callers read through IsNowUpdating; unlike TreeView.BeginUpdate
        /// it does not suppress painting.
        /// </summary>
        private bool _beginUpdating;
        /// <summary>
        /// int.MaxValue means "not yet captured". The first node drawn sets it to its Bounds.Left,
        /// and it never changes after that.
        /// </summary>
        private int drawStartTextX = int.MaxValue;
        /// <summary>
        /// Icons are scaled into this box and centred vertically within ItemHeight.
        /// </summary>
        private Size _iconSize = new Size(16, 16);

        /// <summary>
        /// Default gradient colours. Each one can be changed through its matching property, which
        /// also repaints the control.
        /// </summary>
        private Color _selectionDeactiveColorStart = Color.LightGray;
        private Color _selectionDeactiveColorEnd = Color.WhiteSmoke;
        private LinearGradientMode _selectionDeactiveGradientMode;
        private Color _selectionActiveColorStart = Color.FromArgb(89, 120, 150);
        private Color _selectionActiveColorEnd = Color.FromArgb(161, 186, 224);
        private LinearGradientMode _selectionActiveGradientMode;
        private Color _hotColorStart = Color.FromArgb(224, 231, 238);
        private Color _hotColorEnd = Color.FromArgb(224, 231, 238);
        private LinearGradientMode _hotGradientMode;

        private bool _allowFileDrop;
        private IxdavoImgaeList _iconImageList;
        /// <summary>
        /// _dragEnter is true while an accepted drag is over the control. _dragPos is the index of
        /// the highlighted target row, or -1 for none. _dragPosOld holds the previous index so that
        /// DragOver repaints only when the target changes.
        /// </summary>
        private bool _dragEnter;
        private int _dragPos = -1;
        private int _dragPosOld = -1;

        #region "構築"
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IxdavoTreeView()
        {
            // InitializeComponent sets OwnerDrawAll, an ItemHeight of 20 and AllowDrop before the
            // styles below are applied.
            InitializeComponent();

            // UserPaint sends painting to OnPaint, where every visible row is drawn by this class.
            // Double buffering hides flicker from these full redraws, and ResizeRedraw is needed
            // because text width depends on the control's width.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.EnableNotifyMessage, true);

            // 行の高さを確保するためのダミーイメージリスト
            _dummyImageList = new ImageList();
            _dummyImageList.ColorDepth = ColorDepth.Depth32Bit;
            _dummyImageList.Images.Add("DummuImage", new Bitmap(16, 16));
            // Assigning this through the ImageList property makes the base control reserve an
            // image slot before each label. That changes Node.Bounds.Left, which OwnerDrawNode
            // uses to place both the icon and the text.
            ImageList = _dummyImageList;
        }

        /// <summary>
        /// 全曲ノードの情報を設定して初期化します。
        /// </summary>
        public void Initialize(string allSongNodeKey, string allSongNodeText, int allSongNodeIconIndex)
        {
            // Until this runs the stored key is null, so IsPlaylistNode cannot single out the
            // all-songs node.
            _allSongNodeKey = allSongNodeKey;
            _allSongNodeText = allSongNodeText;
            _allSongNodeIconIndex = allSongNodeIconIndex;
            ClearNodes();
        }
        #endregion

        #region "ノード操作"
        /// <summary>
        /// 全ノードを削除し、全曲ノードのみを追加します。
        /// </summary>
        public void ClearNodes()
        {
            // The all-songs node is re-added straight after clearing, so it sits at index 0. The
            // drag handling treats index 0 as that node.
            Nodes.Clear();
            AddPlaylist(_allSongNodeKey, _allSongNodeText, _allSongNodeIconIndex);
        }

        /// <summary>
        /// ツリービューが選択状態かどうかを取得/設定
        /// </summary>
        public bool SelectedTreeView
        {
            get
            {
                return _selectedView;
            }
            set
            {
                // The active or inactive selection colours depend on this flag, so the control is
                // repainted.
                _selectedView = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Returns the new node's index in Nodes. Duplicate keys are not rejected.
        /// </summary>
        public int AddPlaylist(string keyName, string displayText, int iconIndex)
        {
            return AddPlaylist(keyName, displayText, iconIndex, null);
        }

        public int AddPlaylist(string keyName, string displayText, int iconIndex, object tag)
        {
            TreeNode node = new TreeNode();
            node.Name = keyName;
            node.Text = displayText;
            node.ImageIndex = iconIndex;
            node.Tag = tag;
            return Nodes.Add(node);
        }

        /// <summary>
        /// A key that is not present is ignored rather than causing an exception.
        /// </summary>
        public void RemovePlaylist(string keyName)
        {
            if (Nodes.ContainsKey(keyName))
            {
                Nodes.RemoveByKey(keyName);
            }
        }

        /// <summary>
        /// 指定したプレイリストのアイコンを差し替えます。
        /// </summary>
        public bool ReplacePlaylistIcon(string playlistName, int iconIndex)
        {
            // Matches on the displayed Text, not the key, and skips the all-songs node. Only the
            // first match changes; false means no playlist had that text. The index is a position
            // in IconImageList.Items.
            for (int index = 0; index < Nodes.Count; index++)
            {
                TreeNode node = Nodes[index];
                if (IsPlaylistNode(node) && node.Text == playlistName)
                {
                    node.ImageIndex = iconIndex;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 同じ名前のプレイリストが存在するかどうかを判定します。
        /// </summary>
        public bool IsSamePlaylistName(string checkPlaylistName)
        {
            // Both null and empty throw ArgumentNullException.
            if (string.IsNullOrEmpty(checkPlaylistName))
            {
                throw new ArgumentNullException("checkPlaylistName");
            }

            for (int index = 0; index < Nodes.Count; index++)
            {
                TreeNode node = Nodes[index];
                // The exclusion is by text and the comparison is case-sensitive, so checking a
                // name equal to the all-songs text always returns false.
                if (node.Text != _allSongNodeText && node.Text == checkPlaylistName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定ノードがプレイリストのノード（全曲ノード以外）かどうかを判定します。
        /// </summary>
        public bool IsPlaylistNode(TreeNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            // Compares the Name key, so a playlist whose text equals the all-songs text still
            // counts as a playlist.
            return node.Name != _allSongNodeKey;
        }

        /// <summary>
        /// 選択中のプレイリスト名の編集を開始します。
        /// </summary>
        public bool BeginLabelEdit()
        {
            // LabelEdit stays on after this call, whether or not an edit starts.
            LabelEdit = true;
            TreeNode node = SelectedNode;
            if (node != null && IsPlaylistNode(node))
            {
                node.BeginEdit();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null both when nothing is selected and when the all-songs node is selected.
        /// </summary>
        public TreeNode SelectedPlaylistNode
        {
            get
            {
                TreeNode node = SelectedNode;
                if (node != null && IsPlaylistNode(node))
                {
                    return node;
                }
                return null;
            }
        }

        public int SelectedNodeIndex
        {
            get
            {
                int index = -1;
                TreeNode node = SelectedNode;
                if (node != null)
                {
                    index = node.Index;
                }
                return index;
            }
            set
            {
                // An index past the end is clamped to the last node: a value of 7 with 3 nodes
                // selects index 2. With no nodes, nothing happens.
                if (Nodes.Count > 0)
                {
                    TreeNode node;
                    if (Nodes.Count > value)
                    {
                        node = Nodes[value];
                    }
                    else
                    {
                        node = Nodes[Nodes.Count - 1];
                    }
                    SelectedNode = node;
                }
            }
        }

        public void SelectAllSongsNode()
        {
            // Looks the node up by its Name key, unlike SelectPlaylist, which matches Text.
            SelectedNode = Nodes[_allSongNodeKey];
        }

        /// <summary>
        /// 名前でプレイリストを選択します。名前が空なら先頭を選択します。
        /// </summary>
        public bool SelectPlaylist(string playlistName)
        {
            bool result = false;
            // A null or empty name selects index 0, which is the all-songs node after ClearNodes,
            // and returns true.
            if (string.IsNullOrEmpty(playlistName))
            {
                SelectedNodeIndex = 0;
                result = true;
            }
            else
            {
                for (int index = 0; index < Nodes.Count; index++)
                {
                    TreeNode node = Nodes[index];
                    // Text matching can also hit the all-songs node. Only the first match is
                    // selected; false leaves the selection unchanged.
                    if (node.Text == playlistName)
                    {
                        SelectedNodeIndex = node.Index;
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// タグ情報でプレイリストを選択します。タグ情報が空なら先頭を選択します。
        /// </summary>
        public bool SelectPlaylistByTag(string tagInfo)
        {
            bool result = false;
            if (string.IsNullOrEmpty(tagInfo))
            {
                SelectedNodeIndex = 0;
                result = true;
            }
            else
            {
                for (int index = 0; index < Nodes.Count; index++)
                {
                    TreeNode node = Nodes[index];
                    // Tags must be strings here, because a non-null Tag of another type makes the
                    // cast throw InvalidCastException.
                    if (node.Tag != null && (string)node.Tag == tagInfo)
                    {
                        SelectedNodeIndex = node.Index;
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Calls are not counted, so a single End clears the flag however many Begin calls came
        /// before it.
        /// </summary>
        public void BeginUpdateTargetTreeView()
        {
            _beginUpdating = true;
        }

        public void EndUpdateTargetTreeView()
        {
            _beginUpdating = false;
        }

        public bool IsNowUpdating
        {
            get
            {
                return _beginUpdating;
            }
        }

        public string AllSongNodeText
        {
            get
            {
                return _allSongNodeText;
            }
        }
        #endregion

        #region "描画"
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Rows are drawn before base.OnPaint raises the Paint event, so Paint handlers draw on
            // top of them.
            DrawDisplayedItem(pe.Graphics);
            base.OnPaint(pe);
        }

        /// <summary>
        /// 表示範囲内のノードを描画します。
        /// </summary>
        private void DrawDisplayedItem(Graphics g)
        {
            // Rows are placed at fixed ItemHeight steps from y = 0, starting at TopNode. Since
            // NextNode stays on the same level, only sibling nodes are drawn.
            int top = 0;
            TreeNode node = TopNode;
            while (node != null)
            {
                Rectangle bounds = new Rectangle(0, top, this.ClientSize.Width, ItemHeight);
                TreeNodeStates state = TreeNodeStates.Default;
                if (this.Focused)
                {
                    state |= TreeNodeStates.Focused;
                }
                // Hot marks the drop-target row during an accepted drag; hovering the mouse alone
                // does not set it.
                if (node.Index == _dragPos && _dragEnter)
                {
                    state |= TreeNodeStates.Hot;
                }
                if (node.IsSelected)
                {
                    state |= TreeNodeStates.Selected;
                }

                DrawTreeNodeEventArgs args = new DrawTreeNodeEventArgs(g, node, bounds, state);
                // A node with zero-width Bounds is skipped, but its row slot still advances.
                if (args.Node.Bounds.Width > 0)
                {
                    OwnerDrawNode(args);
                }

                top += ItemHeight;
                // The loop stops one row past the bottom edge. With a height of 100 and ItemHeight
                // 20, rows at y 0 through 120 are drawn, and the loop returns when top becomes
                // 140.
                if (top > this.ClientSize.Height + ItemHeight)
                {
                    return;
                }
                node = node.NextNode;
            }
        }

        /// <summary>
        /// ノードを描画します。
        /// </summary>
        private void OwnerDrawNode(DrawTreeNodeEventArgs e)
        {
            if (e.Node == null)
            {
                return;
            }
            // With no base ImageList or no icons, the row gets nothing at all: no background, no
            // icon and no text.
            if (ImageList == null || _iconImageList == null || _iconImageList.Items.Count == 0)
            {
                return;
            }
            if (e.Node.Index < 0 || e.Node.Index >= Nodes.Count)
            {
                return;
            }

            // The node's ImageIndex is used directly as a position in IconImageList.Items.
            Image icon = _iconImageList.Items[e.Node.ImageIndex].IconImage;

            // Centres the icon: with ItemHeight 20 and a 16-pixel icon, iconTop = row top + 10 - 8
            // = row top + 2.
            int iconTop = e.Bounds.Top + ItemHeight / 2 - _iconSize.Height / 2;
            if (drawStartTextX == int.MaxValue)
            {
                drawStartTextX = e.Node.Bounds.Left;
            }
            // The icon's x is the node's left edge minus the first captured left. Root nodes share
            // one left edge, so their icons are drawn at x 0.
            Rectangle iconRect = new Rectangle(e.Node.Bounds.Left - drawStartTextX, iconTop, _iconSize.Width, _iconSize.Height);

            SizeF textSize = e.Graphics.MeasureString(e.Node.Text, this.Font);
            // The text box is the measured width plus 100, but never less than the control width,
            // so the text is not cut off before the right edge.
            int textWidth = (int)textSize.Width + 100;
            if (textWidth < this.Width)
            {
                textWidth = this.Width;
            }
            Rectangle textRect = new Rectangle(e.Node.Bounds.Left, e.Bounds.Top, textWidth, e.Bounds.Height);
            Color textColor = this.ForeColor;

            bool selected = (e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected;
            bool hot = (e.State & TreeNodeStates.Hot) == TreeNodeStates.Hot;

            // 背景
            if (selected && SelectedTreeView)
            {
                FillGradient(e, SelectionActiveColorStart, SelectionActiveColorEnd, SelectionActiveGradMode);
                textColor = Color.White;
            }
            else if (hot)
            {
                FillGradient(e, HotColorStart, HotColorEnd, HotGradMode);
            }
            else if (selected)
            {
                FillGradient(e, SelectionDeactiveColorStart, SelectionDeactiveColorEnd, SelectionDeactiveGradMode);
            }
            else
            {
                using (Brush brush = new SolidBrush(this.BackColor))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
            }

            // The disabled grey overrides every other text colour, including the white of an
            // active selection.
            if (!this.Enabled)
            {
                textColor = Color.Gray;
            }

            // アイコン
            if (icon != null)
            {
                e.Graphics.DrawImage(icon, iconRect);
            }

            // テキスト
            if (!e.Node.IsEditing)
            {
                TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;
                TextRenderer.DrawText(e.Graphics, e.Node.Text, this.Font, textRect, textColor, flags);
            }
        }

        /// <summary>
        /// ノードの背景をグラデーションで塗りつぶします。
        /// </summary>
        private static void FillGradient(DrawTreeNodeEventArgs e, Color start, Color end, LinearGradientMode mode)
        {
            // The brush spans e.Bounds, the full client-width row built in DrawDisplayedItem, not
            // just the text area.
            using (LinearGradientBrush brush = new LinearGradientBrush(e.Bounds, start, end, mode))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
        }
        #endregion

        #region "プロパティ"
        /// <summary>
        /// Every gradient property setter repaints at once. The three GradMode fields start as
        /// Horizontal, the enum's zero value.
        /// </summary>
        [Category("グラデーション表示")]
        [Description("ハイライト表示（非アクティブ）で使用するグラデーションの開始色を指定します。")]
        public Color SelectionDeactiveColorStart
        {
            get
            {
                return _selectionDeactiveColorStart;
            }
            set
            {
                _selectionDeactiveColorStart = value;
                this.Invalidate();
            }
        }

        [Category("グラデーション表示")]
        [Description("ハイライト表示（非アクティブ）で使用するグラデーションの終了色を指定します。")]
        public Color SelectionDeactiveColorEnd
        {
            get
            {
                return _selectionDeactiveColorEnd;
            }
            set
            {
                _selectionDeactiveColorEnd = value;
                this.Invalidate();
            }
        }

        [Category("グラデーション表示")]
        [Description("ハイライト表示（非アクティブ）で使用するグラデーションの方向を指定します。")]
        public LinearGradientMode SelectionDeactiveGradMode
        {
            get
            {
                return _selectionDeactiveGradientMode;
            }
            set
            {
                _selectionDeactiveGradientMode = value;
                this.Invalidate();
            }
        }

        [Category("グラデーション表示")]
        [Description("ハイライト表示（アクティブ）で使用するグラデーションの開始色を指定します。")]
        public Color SelectionActiveColorStart
        {
            get
            {
                return _selectionActiveColorStart;
            }
            set
            {
                _selectionActiveColorStart = value;
                this.Invalidate();
            }
        }

        [Category("グラデーション表示")]
        [Description("ハイライト表示（アクティブ）で使用するグラデーションの終了色を指定します。")]
        public Color SelectionActiveColorEnd
        {
            get
            {
                return _selectionActiveColorEnd;
            }
            set
            {
                _selectionActiveColorEnd = value;
                this.Invalidate();
            }
        }

        [Category("グラデーション表示")]
        [Description("ハイライト表示（アクティブ）で使用するグラデーションの方向を指定します。")]
        public LinearGradientMode SelectionActiveGradMode
        {
            get
            {
                return _selectionActiveGradientMode;
            }
            set
            {
                _selectionActiveGradientMode = value;
                this.Invalidate();
            }
        }

        [Category("グラデーション表示")]
        [Description("アイテム上にマウスカーソルがあるときに使用するグラデーションの開始色を指定します。")]
        public Color HotColorStart
        {
            get
            {
                return _hotColorStart;
            }
            set
            {
                _hotColorStart = value;
                this.Invalidate();
            }
        }

        [Category("グラデーション表示")]
        [Description("アイテム上にマウスカーソルがあるときに使用するグラデーションの終了色を指定します。")]
        public Color HotColorEnd
        {
            get
            {
                return _hotColorEnd;
            }
            set
            {
                _hotColorEnd = value;
                this.Invalidate();
            }
        }

        [Category("グラデーション表示")]
        [Description("アイテム上にマウスカーソルがあるときに使用するグラデーションの方向を指定します。")]
        public LinearGradientMode HotGradMode
        {
            get
            {
                return _hotGradientMode;
            }
            set
            {
                _hotGradientMode = value;
                this.Invalidate();
            }
        }

        [Category("ドラッグドロップ")]
        [Description("ドラッグドロップでエクスプローラからのファイルのドロップの許可を指定します。")]
        public bool AllowFileDrop
        {
            get
            {
                return _allowFileDrop;
            }
            set
            {
                // Read by the drag-enter and drag-over handling. It does not change AllowDrop,
                // which InitializeComponent already enables.
                _allowFileDrop = value;
            }
        }

        [Category("アイコンイメージリスト")]
        [Description("アイコン用イメージリストを取得/設定します。")]
        public IxdavoImgaeList IconImageList
        {
            get
            {
                // Created on first read so that reading the property never returns null. The
                // setter can still store null, and OwnerDrawNode then draws nothing for any row.
                if (_iconImageList == null)
                {
                    _iconImageList = new IxdavoImgaeList();
                }
                return _iconImageList;
            }
            set
            {
                _iconImageList = value;
            }
        }
        #endregion

        #region "ドラッグドロップ"
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // Only these formats arm the drop highlight, and file drops also need AllowFileDrop.
            // Every drag still reaches base.OnDragEnter, so handlers decide the drop effect.
            if (drgevent.Data.GetDataPresent(DragDropDataFormats.SongID)
                || (drgevent.Data.GetDataPresent(DataFormats.FileDrop) && AllowFileDrop)
                || drgevent.Data.GetDataPresent(DragDropDataFormats.LibraryKeyword)
                || drgevent.Data.GetDataPresent(DragDropDataFormats.ArtistName)
                || drgevent.Data.GetDataPresent(DragDropDataFormats.AlbumName))
            {
                _dragEnter = true;
                this.Invalidate();
            }
            base.OnDragEnter(drgevent);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            // Clears the drag state, but repaints only if a row was highlighted.
            _dragEnter = false;
            if (_dragPos != -1)
            {
                _dragPos = -1;
                _dragPosOld = -1;
                this.Invalidate();
            }
            base.OnDragLeave(e);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            if (_dragEnter)
            {
                // The event's X and Y are screen coordinates, so they are converted to client
                // coordinates before hit testing.
                TreeViewHitTestInfo hitInfo = HitTest(this.PointToClient(new Point(drgevent.X, drgevent.Y)));
                _dragPosOld = _dragPos;

                if (hitInfo.Node != null)
                {
                    // File drops may target only row 0, the all-songs node. When file drops are
                    // allowed, other data may not target row 0; otherwise any row under the cursor
                    // becomes the target.
                    if (drgevent.Data.GetDataPresent(DataFormats.FileDrop) && AllowFileDrop)
                    {
                        // ファイルは全曲ノードにのみドロップ可能
                        if (hitInfo.Node.Index == 0)
                        {
                            _dragPos = hitInfo.Node.Index;
                        }
                        else
                        {
                            _dragPos = -1;
                        }
                    }
                    else if (hitInfo.Node.Index == 0 && AllowFileDrop)
                    {
                        _dragPos = -1;
                    }
                    else if (hitInfo.Node.Index != _dragPos)
                    {
                        _dragPos = hitInfo.Node.Index;
                    }
                }
                else
                {
                    _dragPos = -1;
                }

                // Repaints only when the target row changes. The drag image is hidden while
                // Refresh repaints synchronously and is shown again afterward; EnsureVisible
                // scrolls the hovered row into view.
                if (_dragPosOld != _dragPos)
                {
                    Win32API.DragHelper.ImageList_DragShowNolock(false);
                    if (hitInfo.Node != null)
                    {
                        hitInfo.Node.EnsureVisible();
                    }
                    this.Refresh();
                    Win32API.DragHelper.ImageList_DragShowNolock(true);
                }
            }
            base.OnDragOver(drgevent);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            // The state is reset before base.OnDragDrop raises the DragDrop event, so the
            // highlight is already gone when handlers run.
            _dragEnter = false;
            if (_dragPos != -1)
            {
                _dragPos = -1;
                _dragPosOld = -1;
                this.Invalidate();
            }
            base.OnDragDrop(drgevent);
        }
        #endregion
    }
}
