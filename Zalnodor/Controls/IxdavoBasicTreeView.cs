/*
 * Owner-draws a WinForms tree one row at a time and adds drag-and-drop, label editing and node
 * removal on top of the native tree. OnPaint walks the visible nodes from TopNode in display order
 * through GetNextNode. It hands each node, with its focus, drop-hover and selection state, to
 * DrawOneNode, which fills a gradient or plain background and then paints an icon, a plus/minus
 * glyph and the label. The drag handlers share _dragEnter and _dragPosNode with the painter, so
 * the node under the cursor shows the hot gradient until the drag leaves, drops or ends. Public
 * delegate fields let the host choose the dragged data, whether a drop is allowed and how a drag
 * image is shown, and BeginUpdateTreeView and EndUpdateTreeView must be called in pairs.
 */
#region using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using static Zalnodor.Win32.Win32API;

#endregion

namespace Zalnodor.Controls
{
    /// <summary>
    /// プレイリストを表示するTreeViewコントロールです．
    /// </summary>
    public class IxdavoBasicTreeView : TreeView
    {
        #region 定数...

        /// <summary>
        /// 水平スクロールメッセージを定義します。
        /// </summary>
        private const int WM_HSCROLL = 0x0114;
        #endregion

        #region コンポーネントデザイナにより生成されたコード
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion

        #region デリゲート...
        /// <summary>
        /// Called from OnItemDrag with this control and the dragged node's bounds, only when
        /// UseDragImage is on; its bool result is not read here.
        /// </summary>
        public delegate bool BeginDragImageDelegate(
                                                    System.Windows.Forms.Control ctl,
                                                    System.Drawing.Rectangle itemRect);

        /// <summary>
        /// Builds the object handed to DoDragDrop; when CreateDragDataMethod is null, the TreeNode
        /// itself is dragged.
        /// </summary>
        public delegate DataObject CreateDragDataDelegate(ItemDragEventArgs dragData);
        /// <summary>
        /// Decides for the hovered node whether the drop shows the Copy effect; in OnDragEnter
        /// hitNode is null when the cursor is over empty space.
        /// </summary>
        public delegate bool IsAllowedDropDelegete(DragEventArgs drgevent, TreeNode hitNode);
        /// <summary>
        /// Called after DoDragDrop returns, again only when UseDragImage is on.
        /// </summary>
        public delegate void EndDragImageDelegate();
        #endregion

        #region クラス変数...
        /// <summary>
        /// Host-assigned hooks; each is checked for null before use, so leaving one unset falls
        /// back to the behaviour of the method that reads it.
        /// </summary>
        public CreateDragDataDelegate CreateDragDataMethod;
        public IsAllowedDropDelegete IsAllowedDropMethod;

        public BeginDragImageDelegate BeginDragImageMethod;
        public EndDragImageDelegate EndDragImageMethod;
        #endregion
        #region メンバ変数
        /// <summary> ドロップ可能かどうか </summary>
        bool _dragEnter = false;
        /// <summary> ドロップ先Node </summary>
        TreeNode _dragPosNode = null;
        /// <summary> 以前のドロップ先Node </summary>
        TreeNode _dragPosNodeOld = null;
        /// <summary> 独自表示 </summary>
        ImageList _dummyImageList;
        
        // ドラッグ画像を使用するかどうか
        public bool _useDragImage = false;
        // クリックで呼ばれるフォーカスを有効にする
        private bool _selectForce = false;

        #region デフォルト値
        // グラデーション方向
        private LinearGradientMode _selectionDeactiveGradientMode = LinearGradientMode.Horizontal;
        private LinearGradientMode _selectionActiveGradientMode = LinearGradientMode.Horizontal;
        private LinearGradientMode _hotGradientMode = LinearGradientMode.Horizontal;
        #endregion

        #region 展開表示イメージ
        /// <summary>
        /// When the matching image is null, nodes with children get no expand glyph; the images are
        /// drawn at their own size, to the left of the icon.
        /// </summary>
        private Image _imagePlus = null;
        private Image _imageMinus = null;
        #endregion

        #region アイコンイメージ関連
        //アイコンイメージ
        private IxdavoImgaeList _iconImageList = null;
        private Size _iconImageSize = new Size(16, 16);
        #endregion

        // update flag
        bool _updating = false;

        #endregion

        #region デフォルト値

        // 色
        private Color _selectionDeactiveColorStart = Color.LightGray;
        private Color _selectionDeactiveColorEnd = Color.WhiteSmoke;
        private Color _selectionActiveColorStart = Color.FromArgb(89, 120, 150);
        private Color _selectionActiveColorEnd = Color.FromArgb(161, 186, 224);
        private Color _hotColorStart = Color.FromArgb(224, 231, 238);
        private Color _hotColorEnd = Color.FromArgb(224, 231, 238);
        #endregion

        /// <summary>
        ///デストラクタ
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs in every case, after the designer container has been released on
            // the managed path.
            if (disposing && components != null) 
                components.Dispose();
            
            base.Dispose(disposing);
        }
        /// <summary>
        /// デザイナサポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.LineColor = Color.Black;
            this.ResumeLayout(false);
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IxdavoBasicTreeView()
        {
            InitializeComponent();

            // UserPaint with AllPaintingInWmPaint routes row drawing to OnPaint, and the double
            // buffer avoids flicker because every visible row is repainted on each pass.
            // ResizeRedraw repaints the whole client on resize because row backgrounds follow
            // ClientSize.Width.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            _dummyImageList = new ImageList();
            _dummyImageList.ColorDepth = ColorDepth.Depth32Bit;
            _dummyImageList.Images.Add("DummuImage", new Bitmap(16, 16));

            // Assigning an ImageList makes the native tree reserve image space to the left of each
            // label, so node Bounds start after that gap. DrawOneNode paints its own icon into the
            // gap, and OwnerDrawAll leaves the rows to this control.
            this.ImageList = _dummyImageList;
            this.DrawMode = TreeViewDrawMode.OwnerDrawAll;

        }
        #region オーバーライドメソッド...
        /// <summary>
        /// OnPaint
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // base.OnPaint is not called, so handlers on the Paint event do not run; all visible
            // rows are drawn here.
            DrawDisplayedItem(pe.Graphics);
        }
        /// <summary>
        /// WndProc
        /// 表示更新用
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // A horizontal scroll shifts every node's Bounds.X, and the owner-drawn rows use those
            // bounds, so the whole client is invalidated before the native control handles the
            // message.
            if ( m.Msg == WM_HSCROLL) {
                // 再描画
                this.Invalidate();
            }
            base.WndProc(ref m);
        }
        #endregion
        #region プロパティ

        /// <summary>
        /// ハイライト表示（非アクティブ）で使用するグラデーションの開始色
        /// </summary>
        [Category("グラデーション表示"),Description("ハイライト表示（非アクティブ）で使用するグラデーションの開始色を指定します。")]
        public Color SelectionDeactiveColorStart
        {
            get { return _selectionDeactiveColorStart; }
            // Like every appearance setter below, storing the value is followed by Invalidate so
            // the next paint uses it; no value is validated.
            set
            {
                _selectionDeactiveColorStart = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// ハイライト表示（非アクティブ）で使用するグラデーションの終了色
        /// </summary>
        [Category("グラデーション表示"), Description("ハイライト表示（非アクティブ）で使用するグラデーションの終了色を指定します。")]
        public Color SelectionDeactiveColorEnd
        {
            get { return _selectionDeactiveColorEnd; }
            set
            {
                _selectionDeactiveColorEnd = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// ハイライト表示（非アクティブ）で使用するグラデーションの方向
        /// </summary>
        [Category("グラデーション表示"), Description("ハイライト表示（非アクティブ）で使用するグラデーションの方向を指定します。")]
        public LinearGradientMode SelectionDeactiveGradMode
        {
            get { return _selectionDeactiveGradientMode; }
            set
            {
                _selectionDeactiveGradientMode = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// ハイライト表示（アクティブ）で使用するグラデーションの開始色
        /// </summary>
        [Category("グラデーション表示"), Description("ハイライト表示（アクティブ）で使用するグラデーションの開始色を指定します。")]
        public Color SelectionActiveColorStart
        {
            get { return _selectionActiveColorStart; }
            set
            {
                _selectionActiveColorStart = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// ハイライト表示（アクティブ）で使用するグラデーションの終了色
        /// </summary>
        [Category("グラデーション表示"), Description("ハイライト表示（アクティブ）で使用するグラデーションの終了色を指定します。")]
        public Color SelectionActiveColorEnd
        {
            get { return _selectionActiveColorEnd; }
            set
            {
                _selectionActiveColorEnd = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// ハイライト表示（アクティブ）で使用するグラデーションの方向
        /// </summary>
        [Category("グラデーション表示"), Description("ハイライト表示（アクティブ）で使用するグラデーションの方向を指定します。")]
        public LinearGradientMode SelectionActiveGradMode
        {
            get { return _selectionActiveGradientMode; }
            set
            {
                _selectionActiveGradientMode = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// アイテム上にマウスカーソルがあるときに使用するグラデーションの開始色
        /// </summary>
        [Category("グラデーション表示"), Description("アイテム上にマウスカーソルがあるときに使用するグラデーションの開始色を指定します。")]
        public Color HotColorStart
        {
            get { return _hotColorStart; }
            set
            {
                _hotColorStart = value; this.
                Invalidate();
            }
        }
        /// <summary>
        /// アイテム上にマウスカーソルがあるときに使用するグラデーションの終了色
        /// </summary>
        [Category("グラデーション表示"), Description("アイテム上にマウスカーソルがあるときに使用するグラデーションの終了色を指定します。")]
        public Color HotColorEnd
        {
            get { return _hotColorEnd; }
            set
            {
                _hotColorEnd = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// アイテム上にマウスカーソルがあるときに使用するグラデーションの方向
        /// </summary>
        [Category("グラデーション表示"), Description("アイテム上にマウスカーソルがあるときに使用するグラデーションの方向を指定します。")]
        public LinearGradientMode HotGradMode
        {
            get { return _hotGradientMode; }
            set
            {
                _hotGradientMode = value;
                this.Invalidate();
            }
        }
        #region 展開表示イメージ
        /// <summary>
        /// 展開表示の＋を表すイメージオブジェクト
        /// </summary>
        public Image ImagePlus
        {
            get { return _imagePlus; }
            set
            {
                _imagePlus = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 展開表示の－を表すイメージオブジェクト
        /// </summary>
        public Image ImageMinus
        {
            get { return _imageMinus; }
            set
            {
                _imageMinus = value;
                this.Invalidate();
            }
        }
        #endregion
        #region アイコンイメージ関連
        /// <summary>
        /// アイコンイメージリスト
        /// </summary>
        public IxdavoImgaeList IconImageList
        {
            get { return _iconImageList; }
            set
            {
                // Until this is set, DrawOneNode returns before drawing anything, so no rows are
                // painted.
                _iconImageList = value;
                this.Invalidate();
            }
        }
        #endregion
        /// <summary>
        /// ドラッグ画像を使用するかどうか
        /// </summary>
        public bool UseDragImage
        {
            get { return _useDragImage; }
            // Only gates the BeginDragImageMethod and EndDragImageMethod calls in OnItemDrag; the
            // drag itself runs either way.
            set { _useDragImage = value; }
        }
        #endregion

        #region パブリック・メソッド...
        /// <summary>
        /// ツリービューの更新開始
        /// </summary>
        public void BeginUpdateTreeView()
        {
            // BeginUpdate suspends native redraw, and _updating also makes OnAfterSelect skip the
            // AfterSelect event, so selection changes made in between are silent. Each call must
            // be matched by EndUpdateTreeView.
            this.BeginUpdate();
            _updating = true;
        }
        /// <summary>
        /// ツリービューの更新終了
        /// </summary>
        public void EndUpdateTreeView()
        {
            // The flag is cleared before EndUpdate so any selection notification that follows is
            // raised normally.
            _updating = false;
            this.EndUpdate();
        }
        /// <summary>
        /// 選択ノードを削除
        /// </summary>
        public void RemoveSelectedNode()
        {
            // With no selection the method does nothing and raises no event.
            TreeNode delNode = this.SelectedNode;
            if (delNode == null) {
                return;
            }

            BeginUpdateTreeView();

            TreeNode selectNode = null;
            // サブノードがあったら先にクリアする
            if (delNode.Nodes.Count > 0) {
                delNode.Nodes.Clear();
            }

            // 次のノードがなかったらPrevNodeを取得
            if (delNode.NextNode == null) {
                // A new selection is picked here only when the node is last among its siblings;
                // otherwise the selection is left to the tree's own handling of the removal.
                selectNode = delNode.PrevNode;
            }

            // ノードを削除
            this.Nodes.Remove(delNode);


            // 選択を新しい場所に移動
            if (selectNode != null) {
                TreeNode newSelectNode = null;
                // If the previous sibling has children, its first child is selected instead of the
                // sibling; for example, removing C from A, B, C where B has child B1 selects B1.
                if (selectNode.Nodes.Count > 0) {
                    newSelectNode = selectNode.Nodes[0];
                } else {
                    newSelectNode = selectNode;
                }
                this.SelectedNode = newSelectNode;
            }

            EndUpdateTreeView();
            // Raised after EndUpdateTreeView has cleared _updating, so handlers get this
            // AfterSelect with the final selection, which may be null.
            OnAfterSelect(new TreeViewEventArgs(this.SelectedNode));
        }
        /// <summary>
        /// 選択ノードの見た目のイメージクローンを取得
        /// </summary>
        public Image GetDragImage()
        {
          
            // Returns null when nothing is selected.
            TreeNode selectNode = this.SelectedNode;
            Image image = null;
            if (selectNode != null) {
                
                using (Bitmap tree = new Bitmap(this.Width, this.Height)) {

                    // The whole control is rendered once, then a strip one ItemHeight tall is
                    // copied from the selected node's Bounds.Y. With ItemHeight 16 and Bounds.Y
                    // 48, that strip is rows 48 to 63 across the full width.
                    this.DrawToBitmap(tree, new Rectangle(0, 0, this.Width, this.Height));
                    Bitmap drag = new Bitmap(this.Width, ItemHeight);
                    using (Graphics g = Graphics.FromImage(drag)) {
                        g.DrawImage(tree,
                            new Rectangle(0, 0, drag.Width, drag.Height),
                            new Rectangle(0, selectNode.Bounds.Y, drag.Width, drag.Height),
                            GraphicsUnit.Pixel);
                    }
                    // The full-size bitmap is disposed by the using block, but the strip bitmap is
                    // returned undisposed and belongs to the caller.
                    image = drag;
                }
            }
            return image;
        }
        #endregion

        #region プロテクテッド・メソッド...
        /// <summary>
        /// 編集可能かどうか
        /// </summary>
        virtual protected bool IsAvailableLabelEditNode(TreeNode node)
        {
            // By default any node is editable when LabelEdit is on; subclasses can narrow this per
            // node, and OnBeforeLabelEdit cancels the edit when this returns false.
            return LabelEdit;
        }
        /// <summary>
        /// ドラッグ可能かどうか
        /// </summary>
        virtual protected bool IsAvailableDragNode(TreeNode node)
        {
            // Consulted by OnItemDrag; returning false means no drag starts for that node.
            return AllowDrop;
        }
        /// <summary>
        /// With no IsAllowedDropMethod, every position allows the Copy effect; otherwise the
        /// delegate's answer is returned as is.
        /// </summary>
        virtual protected bool IsAllowedDrop(DragEventArgs drgevent, TreeNode hitNode)
        {
            if (this.IsAllowedDropMethod != null) {
                if ( this.IsAllowedDropMethod(drgevent, hitNode) == true) {
                    return true;
                }
                return false;                    
            } else {
                return true;
            }
        }
        /// <summary>
        /// ドロップ可能かどうか
        /// </summary>
        virtual protected bool IsAvailableDropNode(TreeNode node)
        {
            return AllowDrop;
        }
        /// <summary>
        /// 新しいノードを作成
        /// </summary>
        protected TreeNode CreateNewNode(string name, string text, IxdavoBasicTreeViewNodeTag tag)
        {
            // An empty name or text, or a null tag, yields null instead of a node, so callers must
            // check the result.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(text) || tag == null) {
                return null;
            }
            TreeNode newNode = new TreeNode();
            newNode.Name = name;
            newNode.Text = text;
            newNode.Tag = tag;
            return newNode;
        }
        #endregion

        #region プライベートメソッド...

        /// <summary>
        /// 描画処理
        /// </summary>
        private void DrawDisplayedItem(Graphics g)
        {
            // posY counts rows from the top of the client area, starting at TopNode, the first
            // visible node.
            int posY = 0;
            TreeNode node = this.TopNode;

            // An empty tree draws nothing.
            if (node == null) {
                return;
            }

            do {
                Rectangle bounds = new Rectangle(0, posY, ClientSize.Width, ItemHeight);

                // Focused is set on every row while the control has focus, and DrawOneNode uses it
                // only to choose the active or inactive selection gradient. Hot is set only on the
                // node under an ongoing drag.
                TreeNodeStates stsate = TreeNodeStates.Default;

                // Focus
                if (Focused)
                    stsate |= TreeNodeStates.Focused;

                // Hot
                if ((object)(node) == (object)(_dragPosNode) && _dragEnter == true)
                    stsate |= TreeNodeStates.Hot;

                // Selected
                if (node.IsSelected)
                    stsate |= TreeNodeStates.Selected;

                // The cast throws InvalidCastException if any visible node is not a
                // IxdavoBasicTreeNode; all nodes added to this tree must be of that type.
                DrawOneNode(g, (IxdavoBasicTreeNode)node, stsate);

                                
                // The walk stops once posY passes the client height plus one row. With height 100
                // and ItemHeight 16, rows at 0 through 112 are drawn and the loop breaks when posY
                // reaches 128; it also ends when GetNextNode returns null.
                posY += ItemHeight;
                if (posY > ClientSize.Height + ItemHeight) {
                    break;
                }

                node = GetNextNode(node);

            } while ( node != null );
        }

        // ツリーを表示順にたどる
        private TreeNode GetNextNode(TreeNode node)
        {
            // Visits nodes in display order: the first child of an expanded node, else the next
            // sibling, else the next sibling of the nearest ancestor that has one. For A expanded
            // with children A1 and A2, followed by B, the order is A, A1, A2, B; children of
            // collapsed nodes are skipped.
            TreeNode nextNode = null;
            if (node.IsExpanded && node.Nodes.Count > 0) {
                nextNode = node.Nodes[0];
            }
            if (nextNode == null) {
                nextNode = node.NextNode;
                if (nextNode == null) {
                    nextNode = GetParentNextNode(node);
                }
            }
            return nextNode;
        }
        private TreeNode GetParentNextNode(TreeNode node)
        {
            TreeNode nextNode = null;
            // Climbs one parent per call; reaching a root node with no parent ends the walk with
            // null.
            if (node.Parent != null) {
                if (node.Parent.NextNode != null) {
                    nextNode = node.Parent.NextNode;
                } else {
                    nextNode = GetParentNextNode(node.Parent);
                }
            }
            return nextNode;
        }
                /// <summary>
        /// 一つの項目を描画します．
        /// </summary>
        private void DrawOneNode(Graphics g, IxdavoBasicTreeNode drawNode, TreeNodeStates state)
        {
            // Both lists must be set or the row is skipped entirely, background included; the
            // constructor assigns ImageList, so rows in practice depend on IconImageList being
            // set.
            if (this.ImageList == null || _iconImageList == null) {
                return;
            }
            
            Color foreColor = this.ForeColor;
            // A transparent text background lets the row fill painted below show through the
            // label.
            Color backColor = Color.Transparent;

            //使用不可色
            if (this.Enabled == false) {
                foreColor = Color.Gray;
            }
            // NoPrefix keeps ampersands in node text literal, and NoClipping lets long labels run
            // past the node bounds.
            TextFormatFlags flags = TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;

            // The row fill spans the full client width at the node's own Y, so highlights run edge
            // to edge whatever the indent.
            Rectangle bounds = new Rectangle(0, drawNode.Bounds.Y, ClientSize.Width, ItemHeight);




            // 選択時
            if (drawNode.IsSelected) {
                // Selected rows use the active gradient and white text only while the control has
                // focus, and the inactive gradient otherwise. The hot gradient applies only to
                // unselected rows under a drag.
                if ((state & TreeNodeStates.Focused) == TreeNodeStates.Focused) {  
                    // 選択時のフォント色
                    foreColor = Color.White;
                    using (LinearGradientBrush brush = new LinearGradientBrush(bounds, this.SelectionActiveColorStart, this.SelectionActiveColorEnd, this.SelectionActiveGradMode)) {

                        g.FillRectangle(brush, bounds);
                    }
                } else {
                    using (LinearGradientBrush brush =
                        new LinearGradientBrush(bounds,
                          this.SelectionDeactiveColorStart,
                          this.SelectionDeactiveColorEnd, this.SelectionDeactiveGradMode)) {

                        g.FillRectangle(brush, bounds);
                    }
                }
            } else if ((state & TreeNodeStates.Hot) == TreeNodeStates.Hot) {
                // ホット時
                using (LinearGradientBrush brush = new LinearGradientBrush(bounds
                              , this.HotColorStart
                              , this.HotColorEnd
                              , this.HotGradMode)) {
                    g.FillRectangle(brush, bounds);
                }
            } else {
                // Rows that are neither selected nor hot get a solid BackColor fill over their
                // full width.
                using (SolidBrush brush = new SolidBrush(this.BackColor)) {
                    g.FillRectangle(brush, bounds);
                }
            }

            //展開イメージ
            float halfItemHeight = ItemHeight / 2f;



            //アイコンイメージ描画
            Image iconImage = GetIconImage(drawNode);//get
            // The icon square is ItemHeight-1 on each side and is placed ItemHeight+2 pixels left
            // of the label bounds. With Bounds.X 40 and ItemHeight 16, it covers x 22 to 36,
            // leaving a three-pixel gap before the text.
            Rectangle iconBounds = drawNode.Bounds;
            Rectangle iconImageRect = new Rectangle(
                                          iconBounds.X,
                                          drawNode.Bounds.Y,
                                          ItemHeight - 1,
                                          ItemHeight - 1
                                      );
            iconImageRect.Offset(-ItemHeight - 2, 0);

            // An icon larger than the square is scaled down to fit, and any icon is centered
            // within the square.
            Rectangle drawIconImageRectCentering = GetDrawCenteringImageRect(iconImage, iconImageRect);

            // Icon
            g.DrawImage(iconImage, drawIconImageRectCentering);

            // Only nodes with children get a glyph, chosen by expansion state.
            if (drawNode.Nodes.Count > 0) {

                Image drawImage = null;
                if (drawNode.IsExpanded) {
                    drawImage = this.ImageMinus;
                } else {
                    drawImage = this.ImagePlus;
                }

                if (drawImage != null) {
                    // The glyph sits 5 pixels left of the icon square, and its Y subtracts half
                    // the image width from the row's midpoint. A 9-pixel glyph in a 16-pixel row
                    // at Bounds.Y 32 starts at 35 after truncation, and with the icon at x 22 it
                    // starts at x 8.
                    Rectangle plusMinusRect = new Rectangle(
                        iconImageRect.X,
                        (int)(drawNode.Bounds.Y + halfItemHeight - drawImage.Width / 2f),
                        drawImage.Width,
                        drawImage.Height
                    );
                    plusMinusRect.Offset(-drawImage.Width - 5, 0);
                    g.DrawImage(drawImage, plusMinusRect);
                }


            }
            // The text is skipped while the node is being edited, so it does not show behind the
            // edit box.
            if (!drawNode.IsEditing) {
                TextRenderer.DrawText(g, drawNode.Text, this.Font, drawNode.Bounds, foreColor, backColor, flags);
            }

        }
        #region OnDragEnter, OnDragOver, OnDragDrop, OnItemDrag
        /// <summary>
        /// OnDragEnter
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // The drag reports screen coordinates, hence PointToClient before HitTest; ht.Node is
            // null over empty space.
            TreeViewHitTestInfo ht = HitTest(this.PointToClient(new Point(drgevent.X, drgevent.Y)));

            // Set even when the drop is refused, so OnDragOver keeps tracking the hovered node.
            _dragEnter = true;

            // When the drop is refused, Effect keeps the value it arrived with.
            if (IsAllowedDrop(drgevent,ht.Node) == true) {
                    drgevent.Effect = DragDropEffects.Copy;
                    this.Invalidate();
            }


            base.OnDragEnter(drgevent);
        }
        /// <summary>
        /// OnDragLeave 
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            // Clearing the hovered node removes the hot highlight; a repaint is requested only if
            // a node was highlighted.
            _dragEnter = false;
            if (_dragPosNode != null) {
                _dragPosNode = null;
                _dragPosNodeOld = null;

                this.Invalidate();

            }
            base.OnDragLeave(e);
        }
        /// <summary>
        /// OnDragOver. ドロップ可能場所チェック
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            if (_dragEnter == true) {
                // 位置取得
                TreeViewHitTestInfo ht = HitTest(this.PointToClient(new Point(drgevent.X, drgevent.Y)));

                // 今持っているTreeNodeを保存
                _dragPosNodeOld = _dragPosNode;

                // Over empty space the hovered node becomes null and the drop is refused without
                // asking IsAllowedDrop.
                if (ht.Node != null) {
                    _dragPosNode = ht.Node;
                    if (IsAllowedDrop(drgevent, ht.Node) == true) {
                        drgevent.Effect = DragDropEffects.Copy;
                    } else {
                        drgevent.Effect = DragDropEffects.None;
                    }
                } else {
                    _dragPosNode = null;
                    drgevent.Effect = DragDropEffects.None;
                }
                // DragOver fires repeatedly while the cursor moves, so the control repaints only
                // when the hovered node changes. Refresh paints synchronously between the two
                // DragHelper calls, and EnsureVisible may scroll first.
                if ((object)_dragPosNode != (object)_dragPosNodeOld) {

                    DragHelper.ImageList_DragShowNolock(false);
                    if (ht.Node != null) {
                        ht.Node.EnsureVisible();
                    }
                    this.Refresh();
                    DragHelper.ImageList_DragShowNolock(true);

                }
            }

            // 親呼び出し
            base.OnDragOver(drgevent);
        }
        /// <summary>
        /// OnDragDrop
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {

            // base runs first so DragDrop handlers still see the hovered node before it is reset.
            // The reset only runs if this control saw a DragEnter or started the drag.
            base.OnDragDrop(drgevent);

            if (_dragEnter == true) {
                _dragPosNode = null;
                _dragPosNodeOld = null;
                _dragEnter = false;

                this.Invalidate();
            }
        }
        /// <summary>
        /// OnItemDrag
        /// </summary>
        protected override void OnItemDrag(System.Windows.Forms.ItemDragEventArgs e)
        {
            // e.Item is cast to TreeNode, the item type the tree supplies for node drags.
            TreeNode treeNode = (TreeNode)e.Item;
            if (IsAvailableDragNode(treeNode) == true) {
                // Marks the drag as inside this control before DoDragDrop, so hovering over its
                // own nodes is tracked even before a DragEnter arrives.
                _dragEnter = true;

                // ドラッグ画像表示設定
                if (BeginDragImageMethod != null && _useDragImage) {
                    // デリゲート呼び出し
                    BeginDragImageMethod(this, treeNode.Bounds);
                }


                // ドラッグ開始
                if (CreateDragDataMethod != null) {
                    // DoDragDrop blocks until the drop or cancel, so the lines after it run once
                    // the whole drag is over; only Copy is offered either way.
                    DoDragDrop(CreateDragDataMethod(e), DragDropEffects.Copy);
                } else {
                    // Default
                    DoDragDrop(treeNode, DragDropEffects.Copy);
                }

                // Clears the hover state whether or not the drop landed here, and the later
                // Refresh repaints without the hot highlight. base.OnItemDrag is not called, so
                // the ItemDrag event is not raised.
                _dragPosNode = null;
                _dragPosNodeOld = null;
                _dragEnter = false;

                // ドラッグ画像消去設定
                if (EndDragImageMethod != null && _useDragImage) {
                    // デリゲート呼び出し
                    EndDragImageMethod();
                }

                this.Refresh();
            }
        }
        #endregion

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The node under a click is selected here, before the base handler sees the button.
            TreeViewHitTestInfo ht = HitTest(e.Location);
            if (ht.Node != null) {
                if ((object)this.SelectedNode != (object)ht.Node) {
                    // 選択状態が異なる場合
                    this.SelectedNode = ht.Node;//選択状態に
                    // クリックで呼ばれるようにするときはフラグを立てる
                    if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                        // A left click that changes the selection sets _selectForce, so
                        // OnBeforeLabelEdit cancels the next label edit once. A click on the
                        // already selected node clears the flag and allows editing. Other buttons
                        // that change the selection leave the flag as it was.
                        _selectForce = true;
                    }
                } else {
                    _selectForce = false;
                }
            }
            base.OnMouseDown(e);
        }
        /// <summary>
        /// OnMouseUp
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }
        /// <summary>
        /// OnBeforeLabelEdit
        /// </summary>
        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            // Either check can cancel the edit; the flag is used up on its first use, even when
            // the node was not editable anyway.
            if (IsAvailableLabelEditNode(e.Node)==false) {
                e.CancelEdit = true;
            }
            // クリックによるフォーカス時は編集を開始しない
            if (_selectForce) {
                _selectForce = false;
                e.CancelEdit = true;
            }
            base.OnBeforeLabelEdit(e);
        }

        /// <summary>
        ///  キーを押してない時
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            Keys key = e.KeyCode;

            switch (key) {
                // With a node selected, F2 never reaches base.OnKeyUp, so KeyUp handlers do not
                // see it, and BeginEdit still passes through OnBeforeLabelEdit. With no selection,
                // F2 is handled like any other key.
                case Keys.F2: //Rename

                    if (this.SelectedNode != null) {

                        if (this.LabelEdit)
                            this.SelectedNode.BeginEdit();
                        break;
                    }
                    // 基本クラスのメソッドの呼び出し
                    base.OnKeyUp(e);
                    break;
                default:
                    // 基本クラスのメソッドの呼び出し
                    base.OnKeyUp(e);
                    break;
            }
        }

        /// <summary>
        /// OnAfterSelect
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            // 更新中の間は親を呼ばないように変更2007/2/3
            if (_updating == false) {
                // Suppressed while _updating, so changes made between BeginUpdateTreeView and
                // EndUpdateTreeView do not raise AfterSelect one by one.
                base.OnAfterSelect(e);
            }
        }

        #endregion

        #region ヘルパーメソッド

        /// <summary>
        /// アイコンイメージの取得
        /// </summary>
        private Image GetIconImage(IxdavoBasicTreeNode node)
        {
            Image drawIconImage = null;

            // The node's own IconImage wins; otherwise IconIndex picks from IconImageList when in
            // range. An IconIndex of -1, or one equal to Items.Count, falls through to a new blank
            // 16x16 bitmap, so DrawOneNode always has an image to draw.
            if (node.IconImage != null) {
                drawIconImage = node.IconImage;
            } else {
                int iconIndex = node.IconIndex;
                if (iconIndex >= 0 && iconIndex < _iconImageList.Items.Count) {
                    drawIconImage = _iconImageList.Items[iconIndex].IconImage;

                }
            }
            if (drawIconImage == null) {
                drawIconImage = new Bitmap(16, 16);
            }

            return drawIconImage;
        }
        

        /// <summary>
        /// 表示領域に指定されたイメージを中央寄せで返す
        /// </summary>
        /// <param name="drawImage"></param>
        /// <param name="drawArea"></param>
        /// <returns></returns>
        Rectangle GetDrawCenteringImageRect(Image drawImage, Rectangle drawArea)
        {
            // A null image or an empty area yields an empty rectangle.
            if (drawImage == null || drawArea == Rectangle.Empty) {
                return Rectangle.Empty;
            }

            float width;
            float height;
            // An image larger than the area in either dimension is scaled by its longer side,
            // keeping its aspect ratio, while smaller images keep their size. For example, a 32x16
            // image in a 15x15 area gives percent 15/32 = 0.46875, so 15 by 7.5.
            if (drawImage.Width > drawArea.Width ||
                drawImage.Height > drawArea.Height) {
                width = drawArea.Width;
                height = drawArea.Height;
                if (drawImage.Width > drawImage.Height) {
                    float percent = (float)drawArea.Width / (float)drawImage.Width;
                    height = drawImage.Height * percent;
                } else {
                    float percent = (float)drawArea.Height / (float)drawImage.Height;
                    width = drawImage.Width * percent;
                }
            } else {
                width = drawImage.Width;
                height = drawImage.Height;
            }

            // Centering subtracts half the image size from half the area size. The 15 by 7.5
            // example in an area at (22, 32) lands at (22, 35.75), which is truncated to (22, 35)
            // with size 15 by 7.
            float midX = drawArea.Width / 2f;
            float midY = drawArea.Height / 2f;
            float halfImageW = width / 2;
            float halfImageH = height / 2;



            Rectangle drawImageRect = new Rectangle(
                (int)(drawArea.X + midX - halfImageW),
                (int)(drawArea.Y + midY - halfImageH),
                (int)width,
                (int)height
                );

            return drawImageRect;
        }
        #endregion
    }
}
