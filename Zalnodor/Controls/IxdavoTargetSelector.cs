/*
 * Draws a vertically scrolling list of target devices as a Windows Forms control, each entry shown
 * as an icon with its name below, between an up button at the top and a down button at the bottom.
 * The device list, the selected index, the top visible index and the last valid index are shared
 * state. The add, remove, initialize and select methods change that state, then call
 * UpdateButtonEnabled and Invalidate so the buttons and items repaint. A mouse press on a button
 * scrolls by one item, and a press on an item maps its y position to a list index and raises
 * OnTargetSelectedChanged, whose handler may cancel the selection. A 20 ms timer watches for the
 * pointer resting over an item to raise a tooltip event, and drag-over paints the item under the
 * pointer with red text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using System.Drawing.Drawing2D;
using Zalnodor.Music.Database;
using Zalnodor.Win32;


namespace Zalnodor.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using Zalnodor.Win32;

    /// <summary>
    /// ターゲットデバイスをアイコンとデバイス名のリストで表示するコンポーネント
    /// </summary>
    public class IxdavoTargetSelector : System.Windows.Forms.Control
    {
        #region　フィールド
        /// <summary>
        /// リストアップボタンイメージ見出しレクト
        /// </summary>
        private Rectangle _upButtonRect = Rectangle.Empty;

        /// <summary>
        /// リストダウンボタンイメージ見出しレクト
        /// </summary>
        private Rectangle _downButtonRect = Rectangle.Empty;

        /// <summary>
        /// ターゲットアイインフォメーションのレクト
        /// </summary>
        private Rectangle _targetInfoRect = Rectangle.Empty;

        /// <summary>
        /// リストアップ用の通常イメージ
        /// </summary>
        private System.Drawing.Image _buttonUpNormalImage;

        /// <summary>
        /// リストアップ用の押下イメージ
        /// </summary>
        private System.Drawing.Image _buttonUpPressedImage;

        /// <summary>
        /// リストアップ用のホバーイメージ
        /// </summary>
        private System.Drawing.Image _buttonUpHoverImage;

        /// <summary>
        /// リストアップ用のInactiveイメージ
        /// </summary>
        private System.Drawing.Image _buttonUpInactiveImage;

        /// <summary>
        /// リストダウン用の通常イメージ
        /// </summary>
        private System.Drawing.Image _buttonDownNormalImage;

        /// <summary>
        /// リストダウン用の押下イメージ
        /// </summary>
        private System.Drawing.Image _buttonDownPressedImage;

        /// <summary>
        /// リストダウン用のホバーイメージ
        /// </summary>
        private System.Drawing.Image _buttonDownHoverImage;

        /// <summary>
        /// リストダウン用のInactiveーイメージ
        /// </summary>
        private System.Drawing.Image _buttonDownInactiveImage;

        /// <summary>
        /// ボタン高さ
        /// </summary>
        private int _buttonHight = 20;

        /// <summary>
        /// ボタン幅
        /// </summary>
        private int _buttonWidth = 20;

        /// <summary>
        /// 選択中のタブイメージ
        /// </summary>
        private Image _selectedTabImage;

        /// <summary>
        /// アイコンの最小サイズ
        /// </summary>
        private int _iconImageMin = 12;

        /// <summary>
        /// アイコンの最大サイズ
        /// </summary>
        private int _iconImageMax = 48;

        /// <summary>
        /// アイコンサイズ
        /// </summary>
        private Size _iconImageSize = new Size(32, 32);

        /// <summary>
        /// ターゲットデバイスリスト
        /// </summary>
        private List<TargetDeviceListInfo> _tagetDeviceList = new List<TargetDeviceListInfo>();

        /// <summary>
        /// 選択中を表すインデックス
        /// </summary>
        private int _selectedIndex = -1;

        /// <summary>
        /// リストインデックスの上限値
        /// </summary>
        private int _maxIndex;

        /// <summary>
        /// 現在表示しているリストの最上位を表すインデックス
        /// </summary>
        private int _displayTopIndex;

        /// <summary>
        /// ターゲットデバイス情報１件の表示高さ
        /// </summary>
        private int _targetInfoDisplayHight = 60;

        /// <summary>
        /// リストアップ押下状態
        /// </summary>
        private bool _upButtonPressed = false;

        /// <summary>
        /// リストアップホバー状態
        /// </summary>
        private bool _upButtonHovering = false;

        /// <summary>
        /// リストアップ非活性状態
        /// </summary>
        private bool _upButtonInactive = false;

        /// <summary>
        /// リストダウン押下状態
        /// </summary>
        private bool _downButtonPressed = false;

        /// <summary>
        /// リストダウンホバー状態
        /// </summary>
        private bool _downButtonHovering = false;

        /// <summary>
        /// リストダウン非活性状態
        /// </summary>
        private bool _downButtonInactive = false;

        /// <summary>
        /// 背景色のグラデーション開始色
        /// </summary>
        private Color _backColorStart = Color.White;

        /// <summary>
        /// 背景色のグラデーション中間色
        /// </summary>
        private Color _backColorMid = Color.SteelBlue;

        /// <summary>
        /// 背景色のグラデーション終了色
        /// </summary>
        private Color _backColorEnd = Color.Black;

        /// <summary>
        /// 背景色のグラデーション方向
        /// </summary>
        private LinearGradientMode _backColorGradientMode;

        /// <summary>
        /// 背景色グラデーションのブレンド中間位置
        /// </summary>
        private float _blendPosition = 0.5F;

        /// <summary>
        /// ツールチップ表示カウンタ
        /// </summary>
        private int _timeCounter = 0;

        /// <summary>
        /// ツールチップを選択中のデバイスインデックス
        /// </summary>
        private int _selectedDeviceIndex = -1;

        /// <summary>
        /// ツールチップ処理用に参照しているマウスポインタ位置
        /// </summary>
        private Point mousePoint = Point.Empty;

        /// <summary>
        /// ツールチップ表示可能状態に設定する
        /// </summary>
        private bool _enableToolTip = false;

        /// <summary>
        /// ドラッグドロップ中かを示すフラグ
        /// </summary>
        private bool _dragging = false;

        /// <summary>
        /// ドラッグドロップ処理中にマウスポインタが乗っているデバイスのインデックス. 
        /// </summary>
        /// <value>
        /// デバイスが選択されていない場合は　-1 
        /// </value>
        private int _hotTargetIndex = -1;
        #endregion　フィールド
        /// <summary>
        /// Container that owns timerHover, so Dispose can release the timer through it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Runs every 20 ms only between MouseEnter and MouseLeave; timerHover_Tick counts ticks to
        /// tell whether the pointer has stopped over an item.
        /// </summary>
        private System.Windows.Forms.Timer timerHover;

        #region Disposeメソッド
        /// <summary>
        /// コンポーネントが使用しているすべてのリソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing) {
            // timerHover was created with this container, so disposing the container also disposes
            // the timer.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region コンポーネント デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.timerHover = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timerHover
            // 
            this.timerHover.Interval = 20;
            this.timerHover.Tick += new System.EventHandler(this.timerHover_Tick);
            // 
            // IxdavoTargetSelector
            // 
            this.MouseLeave += new System.EventHandler(this.IxdavoTargetSelector_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.IxdavoTargetSelector_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IxdavoTargetSelector_MouseUp);
            this.MouseEnter += new System.EventHandler(this.IxdavoTargetSelector_MouseEnter);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Raised after an entry is appended or removed, with Added or Deleted status and that
        /// entry's name and guid; it is not raised when InitializedTarget replaces an entry in
        /// place.
        /// </summary>
        public event TargetDeviceListUpdateEventHandler OnUpdateTargetDeviceList;

        /// <summary>
        /// Raised on item clicks, on the first selection after an add, on InitializedTarget, on
        /// SelectTarget with notification, and after a notifying removal; only for clicks does a
        /// handler's Cancel keep the selection from moving.
        /// </summary>
        public event TargetDeivceSelectedChangedEventHandler OnTargetSelectedChanged;

        /// <summary>
        /// Raised by the device info context menu handler with empty arguments.
        /// </summary>
        public event EventHandler OnContextMenuSelectedDeviceInfoMenu;

        /// <summary>
        /// Raised by the delete context menu handler with the current selection's name and guid;
        /// the handler itself decides whether to call RemoveTargetDeviceInfo.
        /// </summary>
        public event TargetInfoRemoveEventhandler OnContextMenuSelectedDeleteMenu;

        /// <summary>
        /// Raised by the create-folder context menu handler with empty arguments.
        /// </summary>
        public event EventHandler OnContextMenuSelectedCreateCdrMenu;

        /// <summary>
        /// Raised at most once per item each time the pointer comes to rest over a different item
        /// while tooltips are enabled.
        /// </summary>
        public event TargerDeviceHoverToolTipEventHandler OnTargetDeviceToolTip;

        #region コンストラクタ

        /// <summary>
        /// InitializeComponent must run first, because it creates timerHover and wires the mouse
        /// handlers that the rest of the control relies on.
        /// </summary>
        public IxdavoTargetSelector() {
           
            InitializeComponent();
            SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);          //ダブルバッファを有効化
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);             //オーナー描画を有効化
            SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);  //背景消去を行わずWM_PAINTで描画する
            SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);          //リサイズ時の再描画を有効化
            // The list is empty at this point, so both predicates return false and both buttons
            // start in their inactive images.
            UpdateButtonEnabled();
        }
        #endregion　コンストラクタ

        #region イベントハンドラ
        #region オーバーライドイベントハンドラ

        /// <summary>
        /// ペイント時のコールバック
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaint(PaintEventArgs pe) {
            // The buttons and the item area do not overlap, because OnResize places the items 2 px
            // inside the two button rectangles.
            DrawUpButton(pe.Graphics);
            DrawDownButton(pe.Graphics);
            DrawTargetItem(pe.Graphics);
        }

        /// <summary>
        /// Recomputes the three layout rectangles that painting and every hit test read; until the
        /// first resize they are empty, so clicks and hovers match nothing.
        /// </summary>
        protected override void OnResize(EventArgs e) {
            int x0;
            int buttonAreaWidth = this.Width >> 1;
            // Centres the buttons horizontally: Width 100 and ButtonWidth 20 give x0 = 50 - 10 =
            // 40.
            x0 = buttonAreaWidth - (this.ButtonWidth >> 1);

            // A control narrower than a button pins the buttons to the left edge instead of a
            // negative x.
            if (x0 < 0) {
                x0 = 0;
            }
            _upButtonRect = new Rectangle(x0, 0, ButtonWidth, ButtonHight);
            _downButtonRect = new Rectangle(x0, Height - ButtonHight, ButtonWidth, ButtonHight);
            // The item area starts 2 px below the up button and stops 2 px above the down button:
            // Height 300 with 20 px buttons gives y = 22 and height 300 - 44 = 256.
            _targetInfoRect = new Rectangle(0, _upButtonRect.Bottom + 2, Width, Height - (_upButtonRect.Height + _downButtonRect.Height + 4));

            // When a taller control leaves empty slots after the last item, scrolls back one step:
            // with 5 items, top 2 and 4 slots, 2 + 4 > 5, so top becomes 1. Each resize event
            // moves at most one step.
            if ((_tagetDeviceList.Count > 0) && ((_displayTopIndex + GetDisplayItemCount()) > (_maxIndex + 1)) && (_displayTopIndex > 0)) {
                this._displayTopIndex -= 1;

            }

            // Scrolling and layout may have changed, so button states are recomputed and any
            // half-finished hover tooltip countdown restarts.
            UpdateButtonEnabled();
            ResetMouseHover();
            base.OnResize(e);
        }//end of OnResiaze

        #endregion　オーバーライドイベントハンドラ

        #region 描画メソッド

        /// <summary>
        /// リストアップボタンのイメージを描画する
        /// </summary>
        /// <param name="g">対象のグラフィックスオブジェクト</param>
        private void DrawUpButton(Graphics g) {
            //ボタン描画可能な場合
            System.Drawing.Image backgoundImage = null;

            //ボタンの表示状態を決定する
            if (_upButtonInactive) {
                // Inactive is checked first, so a disabled button shows its inactive image even
                // while pressed or hovered.
                backgoundImage = this.ButtonUpInactiveImage;
            } else {
                if (_upButtonPressed) {
                    backgoundImage = this.ButtonUpPressed;
                } else {
                    if (_upButtonHovering) {
                        backgoundImage = this.ButtonUpHoverImage;
                    } else {
                        if (_upButtonInactive) {
                            backgoundImage = this.ButtonUpInactiveImage;
                        } else {
                            backgoundImage = this.ButtonUpNormal;
                        }
                    }
                }
            }

            //リストアップボタンの表示
            if (backgoundImage != null) {
                // A null image leaves the button area unpainted, but OnMouseDown still reacts to
                // presses inside _upButtonRect.
                g.DrawImage(backgoundImage, _upButtonRect);
            }

        }//end of DrawUpButton

        /// <summary>
        /// リストダウンボタン部分を描画する
        /// </summary>
        /// <param name="g">対象のグラフィックスオブジェクト</param>
        private void DrawDownButton(Graphics g) {
            System.Drawing.Image backgoundImage = null;

            //ボタンの表示状態を決定する
            if (_downButtonInactive) {
                // Same precedence as the up button: inactive, then pressed, then hover, then
                // normal.
                backgoundImage = this.ButtonDownInactiveImage;
            } else {
                if (_downButtonPressed) {
                    backgoundImage = this.ButtonDownPressed;
                } else {
                    if (_downButtonHovering) {
                        backgoundImage = this.ButtonDownHoverImage;
                    } else {
                        if (_downButtonInactive) {
                            backgoundImage = this.ButtonDownInactiveImage;
                        } else {
                            backgoundImage = this.ButtonDownNormal;
                        }
                    }
                }
            }

            //リストダウンボタンの表示
            if (backgoundImage != null) {
                // A null image skips drawing; the rectangle still takes presses.
                g.DrawImage(backgoundImage, _downButtonRect);
            }            
        }//end of DrawDownButton

        /// <summary>
        /// バックグラウンドイメージ描画.
        /// </summary>
        /// <param name="g">対象となるグラフィックスオブジェクト</param>
        private void DrawBackground(Graphics g) {
            // Paints a fixed 250 px wide horizontal gradient from SteelBlue to White over the full
            // height, independent of the BackColorStart, BackColorMid and BackColorEnd properties.
            System.Drawing.Rectangle rectAll = new Rectangle(0, 0, 250, this.Height);
            using (LinearGradientBrush backgroundBrush = new LinearGradientBrush(rectAll, Color.SteelBlue, Color.White, LinearGradientMode.Horizontal)) {
                g.FillRectangle(backgroundBrush, rectAll);
            }
        }//end of DrawBackground
      
        /// <summary>
        /// ターゲットアイテムを描画するメソッド. 
        /// </summary>
        /// <param name="g">対象となるグラフィックスオブジェクト</param>
        private void DrawTargetItem(Graphics g) {
            // Nothing is drawn for an empty list, which also keeps DrawTargetIcon from indexing
            // into it.
            int deviceCount = _tagetDeviceList.Count;
            if(deviceCount > 0) {
                int displayItemCount = GetDisplayItemCount();
                // displayIndex is the slot counted from the top and _displayTopIndex +
                // displayIndex is the list index. With 6 devices, top 3 and 4 slots, slots 0 to 2
                // draw items 3 to 5, and slot 3 is skipped by the bound check below.
                for (int displayIndex = 0; displayIndex < deviceCount; displayIndex++) {
                    if (displayIndex >= displayItemCount) {
                        break;
                    }
                    if (_displayTopIndex + displayIndex < _tagetDeviceList.Count) {
                        DrawTargetIcon(g, displayIndex, _displayTopIndex + displayIndex);
                    }
                }
            }
        }//end of DrawTargetItem

        /// <summary>
        /// ターゲット1件分のアイコン画像を描画する
        /// </summary>
        /// <param name="g">対象のグラフィックスオブジェクト</param>
        /// <param name="displayIndex">表示インデックス</param>
        /// <param name="index">対象となるデバイスリストインデックス</param>
        private void DrawTargetIcon(Graphics g, Int32 displayIndex, Int32 index) {
            
            // The list index is always the top index plus the slot, and the top index starts at 0,
            // so an index smaller than the slot means the caller swapped or miscomputed the
            // arguments.
            if (index < displayIndex) {
                throw new ArgumentOutOfRangeException("displayIndex is too big.");
            }

            // Each slot is _targetInfoDisplayHight px tall: with 20 px buttons, slot 2 starts at
            // 22 + 2 * 60 = 142.
            int y0 = _targetInfoRect.Top + (_targetInfoDisplayHight * displayIndex);
            int iconAreaWidth = this.Width >> 1;
            // Centres the icon box: Width 100 with a 32 px icon gives x0 = 50 - 16 = 34, which the
            // +3 below shifts to 37.
            int x0 = iconAreaWidth - (this.TargetIconSize.Width >> 1);

            // The selection tab image is drawn only when the selected entry is initialized, so a
            // selected uninitialized entry shows no highlight.
            if (_selectedIndex.Equals(index)) {
                if (_tagetDeviceList[_selectedIndex]._initialized.Equals(true)) {
                    // The highlight covers the whole slot from x = 2 across the control's width,
                    // behind the icon and the text drawn afterwards.
                    Rectangle backRect = new Rectangle(2, y0, this.Width, this._targetInfoDisplayHight);
                    if (_selectedTabImage != null) {
                        g.DrawImage(_selectedTabImage, backRect);
                    }
                }
            }
            // Leaves a 5 px top margin inside the slot before the icon.
            y0 += 5;
            System.Drawing.Rectangle iconRect = new System.Drawing.Rectangle(x0 + 3, y0, this.TargetIconSize.Width, this.TargetIconSize.Height);                       
            // An entry with a null icon gets no image, but its name is still drawn under the empty
            // icon box.
            System.Drawing.Image targetImage = _tagetDeviceList[index]._iconImage;
            Rectangle drawIconRect;
            if (targetImage != null) {
                drawIconRect = System.Drawing.Rectangle.Empty;                                                                                                                                                                                               
                // アイコンサイズが正方形でない場合，アスペクト比を維持して描画する
                if (targetImage.Width != targetImage.Height) {
                    int xx = iconRect.Width / 2;
                    int yy = iconRect.Height / 2;
                    if (targetImage.Width > targetImage.Height) {
                        // 横長画像の場合，X軸に合わせて縮小する
                        float scaleRate = (float)iconRect.Width / (float)targetImage.Width;
                        int height = (int)((float)targetImage.Height * scaleRate);
                        // A 64x32 image in a 32x32 box scales by 0.5 to height 16 and is drawn 16
                        // - 8 = 8 px below the box top, so it sits vertically centred.
                        drawIconRect = new Rectangle(iconRect.X, iconRect.Y + yy - (height >> 1), iconRect.Width, height);
                    } else {
                        // 縦長画像の場合,Y軸に合わせて縮小する
                        float scaleRate = (float)iconRect.Height / (float)targetImage.Height;
                        int width = (int)((float)targetImage.Width * scaleRate);
                        // A 24x48 image in a 32x32 box scales by 32/48 to width 16 and is drawn 16
                        // - 8 = 8 px right of the box left edge.
                        drawIconRect = new Rectangle(iconRect.X + xx - (width >> 1), iconRect.Y, width, iconRect.Height);
                    }
                } else {
                    // 正方形の画像の場合はそのまま描画する
                    drawIconRect = iconRect;
                }
                g.DrawImage(targetImage, drawIconRect);
            }

            string targetText = _tagetDeviceList[index]._targetText;
            if (targetText != null) {
                StringFormat strfmt = new StringFormat();
                strfmt.Alignment = StringAlignment.Center;          //中央で
                strfmt.LineAlignment = StringAlignment.Center;      //縦方向も中央で
                strfmt.Trimming = StringTrimming.EllipsisCharacter; //文字トリミングの方法
                strfmt.FormatFlags = StringFormatFlags.NoWrap;      //折り返しなし

                // The text box spans nearly the full width under the icon, with its height taken
                // from the control Font plus 4, even though the text is drawn in an 8 point font
                // of the same family.
                Rectangle textRect = new Rectangle(5, iconRect.Bottom + 2, this.Width - 6, Convert.ToInt32(Font.GetHeight(g)) + 4);
                // While a drag hovers over this entry, its name is drawn in red to mark the drop
                // target set by OnDragOver.
                if (_dragging && (_hotTargetIndex == index)) {
                    using (System.Drawing.Font fnt = new Font(this.Font.FontFamily, 8)) {
                        g.DrawString(targetText, fnt, Brushes.Red, textRect, strfmt);
                    }
                } else {
                    Brush textBrush;
                    // Gray text shows that the whole control is disabled; the icon is drawn the
                    // same either way.
                    if (this.Enabled) {
                        textBrush = Brushes.Black;
                    } else {
                        textBrush = Brushes.Gray;
                    }
                    using (Font fnt = new Font(this.Font.FontFamily, 8)) {
                        g.DrawString(targetText, fnt, textBrush, textRect, strfmt);
                    }
                }
            }//end of if
        }



        #endregion　描画メソッド

        #region ユーティリティ

        /// <summary>
        /// 指定したデバイスリストインデックスのターゲットアイコンを取得する
        /// </summary>
        /// <param name="index">対象デバイスのインデックス</param>
        /// <returns>対象のデバイス識別アイコン</returns>
        private Image GetTargetIcon(int index) {
            // Returns null for an empty list whatever index is given.
            Image ret = null;

            if (_tagetDeviceList.Count > 0) {
                if (_tagetDeviceList.Count < index) {
                    throw new ArgumentOutOfRangeException("index is too big.");
                }
                ret = _tagetDeviceList[index]._iconImage;
            }
            return ret;
        }

        /// <summary>
        /// 現在の表示ハイトでの表示可能件数を割り出す
        /// </summary>
        /// <returns>表示可能最大表示件数</returns>
        private int GetDisplayItemCount() {

            // Space left between the buttons and the two 2 px gaps; integer division drops a
            // partly visible slot. Height 300 and ButtonHight 20 give (300 - 44) / 60 = 4.
            int itemArea = Height - ((this.ButtonHight << 1) + 4);

            // A very short control gives a count of 0 or less, because C# division truncates
            // toward zero, and then nothing is drawn or clickable.
            int itemCount = itemArea / this._targetInfoDisplayHight;

            return itemCount;
        }

        /// <summary>
        /// ボタンイメージの状態をリストの内容に合わせて変更する
        /// </summary>
        private void UpdateButtonEnabled() {
            // Turns the two predicates into inactive flags; each call invalidates, so the button
            // images refresh on the next paint.
            ButtonUpEnable(IsUpButtonEnabled());
            ButtonDownEnable(IsDownButtonEnabled());
        }

        /// <summary>
        /// リストアップボタンが有効かどうかを判定する
        /// </summary>
        private bool IsUpButtonEnabled() {
            bool ret = false;
            int targetCount = _tagetDeviceList.Count;
            int displayCount = GetDisplayItemCount();
            // An empty list never scrolls up.
            if (targetCount.Equals(0)) {
                ret = false;
            } else if (targetCount > 0) {
                // Up is possible whenever the list is scrolled at all, whatever the slot count.
                if (_displayTopIndex.Equals(0)) {
                    ret = false;
                } else {
                    ret = true;
                }
            }
            return ret;
        }//end of IsUpButtonEnabled


        /// <summary>
        /// リストダウンボタンが有効かどうかを判定する
        /// </summary>
        private bool IsDownButtonEnabled() {
            bool ret = false;
            int targetCount = _tagetDeviceList.Count;
            int displayCount = GetDisplayItemCount();
            if (targetCount.Equals(0)) {
                ret = false;
            } else if (targetCount > 0) {
                // When all entries fit in the visible slots, there is nothing to scroll down to.
                if (targetCount <= displayCount) {
                    ret = false;
                } else {
                    // Down stays possible while an item exists past the last visible slot: with 6
                    // items (_maxIndex 5) and 4 slots, top 1 gives 5 <= 5, so it is enabled, and
                    // top 2 gives 6, so it is disabled.
                    if ((_displayTopIndex + displayCount) <= _maxIndex) {
                        ret = true;
                    }
                }
            }
            return ret;
        }//end of IsDownButtonEnabled
        #endregion ユーティリティ

        #region パラメータプロパティ

        #region ボタンイメージ関連
        /// <summary>
        /// ボタンUp用の通常イメージを取得および設定する
        /// </summary>
        [Category("ボタンイメージ"), Description("リストアップ用の通常イメージを設定します。")]
        public System.Drawing.Image ButtonUpNormal {
            get {
                return this._buttonUpNormalImage;
            }
            set {
                // Each image setter invalidates so the new image shows on the next paint; the
                // button's state flags decide which of the four images is used.
                this._buttonUpNormalImage = value;                
                this.Invalidate();
            }
        }//end of ButtonUpNormalImage

        /// <summary>
        /// ボタンUp用の押下イメージを取得および設定する
        /// </summary>
        [Category("ボタンイメージ"), Description("リストアップ用の押下イメージを設定します。")]
        public System.Drawing.Image ButtonUpPressed {
            get {
                return this._buttonUpPressedImage;
            }
            set {
                this._buttonUpPressedImage = value;
                this.Invalidate();
            }
        }//end of ButtonUpPressedImage

        /// <summary>
        /// ボタンUp用のHoverイメージを取得および設定する
        /// </summary>
        [Category("ボタンイメージ"), Description("リストアップ用のHoverイメージを設定します。")]
        public System.Drawing.Image ButtonUpHoverImage {
            get {
                return this._buttonUpHoverImage;
            }
            set {
                this._buttonUpHoverImage = value;
                this.Invalidate();
            }
        }//end of ButtonUpHoverImage

        /// <summary>
        /// ボタンUp用のInactiveイメージを取得および設定する
        /// </summary>
        [Category("ボタンイメージ"), Description("リストアップ用のInactiveイメージを設定します。")]
        public System.Drawing.Image ButtonUpInactiveImage {
            get {
                return this._buttonUpInactiveImage;
            }
            set {
                this._buttonUpInactiveImage = value;
                this.Invalidate();
            }
        }//end of ButtonUpInactiveImage

        /// <summary>
        /// ボタンDown用の通常イメージを取得および設定する
        /// </summary>
        [Category("ボタンイメージ"), Description("リストダウン用の通常イメージを設定します。")]
        public System.Drawing.Image ButtonDownNormal {
            get {
                return this._buttonDownNormalImage;
            }
            set {
                this._buttonDownNormalImage = value;
                this.Invalidate();
            }
        }//end of ButtonDownNormalImage

        /// <summary>
        /// ボタンDown用の押下イメージを取得および設定する
        /// </summary>
        [Category("ボタンイメージ"), Description("リストダウン用の押下イメージを設定します。")]
        public System.Drawing.Image ButtonDownPressed {
            get {
                return this._buttonDownPressedImage;
            }
            set {
                this._buttonDownPressedImage = value;
                this.Invalidate();
            }
        }//end of ButtonDownPressedImage

        /// <summary>
        /// ボタンDown用のHoverイメージを取得および設定する
        /// </summary>
        [Category("ボタンイメージ"), Description("リストダウン用のHoverイメージを設定します。")]
        public System.Drawing.Image ButtonDownHoverImage {
            get {
                return this._buttonDownHoverImage;
            }
            set {
                this._buttonDownHoverImage = value;
                this.Invalidate();
            }
        }//end of ButtonDownHoverImage

        /// <summary>
        /// ボタンDown用のInactiveイメージを取得および設定する
        /// </summary>
        [Category("ボタンイメージ"), Description("リストダウン用のInactiveイメージを設定します。")]
        public System.Drawing.Image ButtonDownInactiveImage {
            get {
                return this._buttonDownInactiveImage;
            }
            set {
                this._buttonDownInactiveImage = value;
                this.Invalidate();
            }
        }//end of ButtonDownInactiveImage

        /// <summary>
        /// ボタンの高さを取得および設定する
        /// </summary>
        [Category("ボタンイメージ"), Description("ボタンの高さを設定します。")]
        public int ButtonHight {
            get { return _buttonHight; }
            set {
                // Values of 12 or less become 12. The button rectangles are rebuilt only in
                // OnResize, so a new height takes effect at the next resize, while
                // GetDisplayItemCount uses it at once.
                if (value > 12) {
                    _buttonHight = value;
                } else {
                    _buttonHight = 12;
                }
                this.Invalidate();
            }
        }//end of ButtonHight

        /// <summary>
        /// ボタンの幅を取得および設定する
        /// </summary>
        [Category("ボタンイメージ"), Description("ボタンの幅を設定します。")]
        public int ButtonWidth {
            get { return _buttonWidth; }
            set {
                // Values of 12 or less become 12; like the height, the rectangles pick it up only
                // at the next OnResize.
                if (value > 12) {
                    _buttonWidth = value;
                } else {
                    _buttonWidth = 12;
                }
                this.Invalidate();
            }
        }//end of ButtonWidth

        /// <summary>
        /// 選択中タブの画像を取得および設定する
        /// </summary>
        [Category("ボタンイメージ"),Description("選択中を表すタブイメージを設定します。")]
        public System.Drawing.Image SelectedTabImage {
            get {
                return this._selectedTabImage;
            }
            set {
                // DrawTargetIcon stretches this image over the selected slot, or draws no
                // highlight when it is null.
                this._selectedTabImage = value;
                this.Invalidate();
            }
        }

        #endregion　ボタンイメージ部品

        #region コントロール背景色プロパティ
        /// <summary>
        /// 背景色のグラデーション開始色を取得および設定する
        /// </summary>
        [Category("セレクタカラー"), Description("背景色のグラデーション開始色を設定します。")]
        public Color BackColorStart {
            get {
                return _backColorStart;
            }
            set {
                // The colour and gradient setters only store the value and invalidate.
                _backColorStart = value;
                this.Invalidate();
            }
        }//end of BackColorStart

        /// <summary>
        /// 背景色のグラデーション中間色を取得および設定する
        /// </summary>
        [Category("セレクタカラー"), Description("背景色のグラデーション中間色を設定します。")]
        public Color BackColorMid {
            get {
                return _backColorMid;
            }
            set {
                _backColorMid = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 背景色のグラデーション終了色を取得および設定する
        /// </summary>
        [Category("セレクタカラー"), Description("背景色のグラデーション終了色を設定します。")]
        public Color BackColorEnd {
            get {
                return _backColorEnd;
            }
            set {
                _backColorEnd = value;
                this.Invalidate();
            }
        }//end of BackColorEnd

        /// <summary>
        /// 背景色のグラデーション方向を取得および設定する
        /// </summary>
        [Category("セレクタカラー"), Description("背景色のグラデーション方向を設定します。")]
        public LinearGradientMode BackColorGradientMode {
            get {
                return _backColorGradientMode;
            }
            set {
                _backColorGradientMode = value;
                this.Invalidate();
            }
        }//end of BackColorGradientMode

        /// <summary>
        /// 背景色グラデーションの中間ブレンド位置を取得および設定する
        /// </summary>
        [Category("セレクタカラー"), Description("背景色グラデーションの中間ブレンド位置を設定します。")]
        public float BlendPosition {
            get {
                return _blendPosition;
            }
            set {
                // Clamped to the range 0 to 1: 1.5 becomes 1 and -0.2 becomes 0.
                if (value >= 1.0F) {
                    _blendPosition = 1.0F;
                } else if (value < 0.0F) {
                    _blendPosition = 0.0F;
                } else {
                    _blendPosition = value;
                }
                this.Invalidate();
            }
        }//end of BlendPosition
        #endregion　コントロール背景色プロパティ

        #region ターゲットアイコンプロパティ

        /// <summary>
        /// ターゲットアイコンの表示サイズを取得および設定する
        /// </summary>
        [Category("ターゲットアイコン"), Description("ターゲットアイコンのサイズを設定します。")]
        public Size TargetIconSize {
            get {
                return this._iconImageSize;
            }
            set {
                // An out-of-range size becomes a square at the nearer bound, and the minimum check
                // runs first: (10, 40) becomes 12x12, (20, 60) becomes 48x48, (10, 60) becomes
                // 12x12, and (20, 40) is kept. No repaint is requested here.
                if (value.IsEmpty) {
                    _iconImageSize = new Size(_iconImageMin, _iconImageMin);
                } else if (value.Width < _iconImageMin || value.Height < _iconImageMin) {
                    _iconImageSize = new Size(_iconImageMin, _iconImageMin);
                } else if (value.Width > _iconImageMax || value.Height > _iconImageMax) {
                    _iconImageSize = new Size(_iconImageMax, _iconImageMax);
                } else {
                    _iconImageSize = value;
                }
            }
        }
        #endregion　ターゲットアイコンプロパティ                
        #endregion　プロパティ

        #region　パブリックメソッド
        /// <summary>
        /// ターゲットデバイス情報を追加する
        /// </summary>
        /// <param name="driveLetter">対象となるドライブレター文字列</param>
        /// <param name="targetName">表示名称</param>
        /// <param name="iconImage">ターゲットアイコンイメージ</param>
        /// <param name="targetGuid">ターゲット機器GUID文字列</param>
        /// <param name="initialized">初期化ステータス</param>
        public void AddTargetDeviceInfo(String driveLetter, String targetName, Image iconImage, String targetGuid, bool initialized, object userData) {
            // The drive letter is the duplicate key: adding an entry whose non-null letter is
            // already listed is silently ignored and raises no event. Entries with a null letter
            // are never compared, so they can repeat.
            if (driveLetter != null) {
                foreach (TargetDeviceListInfo deviceInfo in _tagetDeviceList) {
                    if (deviceInfo._driveLetter == driveLetter) {
                        return;
                    }
                }//end of foreach
            }
            TargetDeviceListInfo info = new TargetDeviceListInfo(driveLetter, targetName, iconImage, targetGuid, initialized, userData);
            // New entries are always appended, so existing indices, the selection and the scroll
            // position stay valid.
            _tagetDeviceList.Add(info);

            //ターゲットリストの件数増減の通知
            if (OnUpdateTargetDeviceList != null) {
                TargetDeviceListUpdateEvent updateEvent = new TargetDeviceListUpdateEvent(targetName, targetGuid, TargetDeviceListUpdateStatus.Added);                
                OnUpdateTargetDeviceList(this, updateEvent); //通知                
            }

            // _maxIndex is the last valid list index, used by IsDownButtonEnabled and OnResize.
            _maxIndex = _tagetDeviceList.Count - 1;

            // With no current selection, the new first entry becomes selected, but the selection
            // event fires only if that entry is already initialized.
            if (this._selectedIndex < 0) {
                _selectedIndex = 0;
                if (_tagetDeviceList[_selectedIndex]._initialized.Equals(true)) {
                    SelectedTargetEventExecute(_selectedIndex);
                }
            }

            UpdateButtonEnabled();
            Invalidate();
        }//end of AddTargetDeviceInfo

        /// <summary>
        /// ターゲットデバイス情報をコントロールから削除する処理を行う
        /// </summary>
        /// <param name="targetGuid">対象のデバイスGUIDを指定する</param>
        /// <param name="needNotify">削除処理に際して通知処理を行うか</param>
        /// <returns>対象が存在した場合true,存在しない場合false</returns>
        public bool RemoveTargetDeviceInfo(String targetGuid, bool needNotify) {
            bool ret = false;

            foreach (TargetDeviceListInfo info in this._tagetDeviceList) {
                // Guids are compared as strings. The loop breaks right after the removal so the
                // foreach never advances over the list it just changed, which would throw.
                if (info._targetGuid.Equals(targetGuid)) {

                    RemoveDeviceInfo(info, needNotify);
                    ret = true;
                    break;
                }
            }//end of foreach            
            return ret;
        }//end of RemoveTargetDeviceInfo

        /// <summary>
        /// 指定したドライブレター文字列のターゲットデバイスを未初期化ターゲット中から削除する
        /// </summary>
        /// <param name="driveLetter">削除対象となるドライブレター文字列</param>
        /// <returns>対象があった場合はtrue,対象がなかった場合はfalse</returns>
        public bool RemoveUnresisteredTargetDeviceInfo(String driveLetter) {
            bool ret = false;
            foreach (TargetDeviceListInfo deviceInfo in this._tagetDeviceList) {

                // An uninitialized entry with this letter is removed, and always with
                // notification.
                if (deviceInfo._initialized.Equals(false)) {
                    if (deviceInfo._driveLetter == driveLetter) {
                        RemoveDeviceInfo(deviceInfo, true);
                        ret = true;
                        break;
                    }
                } else {
                    // An initialized entry keeps its place but loses its drive letter, which frees
                    // that letter for AddTargetDeviceInfo's duplicate check. The loop continues
                    // past it.
                    if (deviceInfo._driveLetter == driveLetter) {
                        deviceInfo._driveLetter = null;
                    }
                }
            }//end of foreach          

            return ret;
        }//end of RemoveUnresisteredTargetDeviceInfo

        /// <summary>
        /// ターゲットデバイスを初期化する
        /// </summary>
        /// <param name="targetGuid">機器特有ＧＵＩＤ</param>
        /// <param name="targetId">登録キーに使用するデバイスID</param>
        /// <param name="targetName">表示名</param>
        /// <param name="iconImage">表示アイコン</param>
        /// <returns>処理結果</returns>
        public bool InitializedTarget(String targetGuid, String targetId, String targetName, Image iconImage,object userData) {
            bool ret = false;
            TargetDeviceListInfo target = null;
            int index = 0;
            // Replaces the entry with a matching guid by a new initialized entry in the same
            // position, keeping its drive letter. The new entry stores targetId in its guid field,
            // which SelectTarget, ChangeTargetInfo and the id getters later parse as a UInt32.
            foreach (TargetDeviceListInfo deviceInfo in this._tagetDeviceList) {
                if (deviceInfo._targetGuid.Equals(targetGuid)) {
                    target = new TargetDeviceListInfo(deviceInfo._driveLetter, targetName, iconImage, targetId, true,userData);
                    // Removal is followed at once by break, so the enumerator is not used again
                    // after the list changed.
                    this._tagetDeviceList.Remove(deviceInfo);
                    ret = true;
                    break;
                }
                // index counts entries before the match, so it is the matched entry's position
                // when the loop breaks.
                index += 1;
            }//end of foreach
            if (target != null) {
                // Putting the new entry at the old position keeps the other indices and the scroll
                // position unchanged, and the count does not change, so no list update event is
                // raised.
                this._tagetDeviceList.Insert(index, target);
                this._selectedIndex = index;
                // The newly initialized device becomes the selection; the returned Cancel result
                // is ignored here.
                SelectedTargetEventExecute(_selectedIndex);
                UpdateButtonEnabled();
                Invalidate();
            }
            return ret;
        }//end of InitializedTarget

        /// <summary>
        /// ターゲットデバイスの情報を削除する
        /// </summary>
        /// <param name="info">TargetDeviceListInfo</param>
        /// <param name="needNotify">通知処理を行うかどうか</param>
        private void RemoveDeviceInfo(TargetDeviceListInfo info, bool needNotify) {
            if (info == null) {
                return;
            }
            // Removes by reference, so only this exact entry goes even if another has equal
            // fields.
            this._tagetDeviceList.Remove(info);
            // ターゲットリストの件数増減の通知
            if (OnUpdateTargetDeviceList != null) {
                // The event carries the removed entry's own name and guid, read before the
                // selection is recomputed.
                TargetDeviceListUpdateEvent updateEvent = new TargetDeviceListUpdateEvent(info._targetText, info._targetGuid, TargetDeviceListUpdateStatus.Deleted);
                OnUpdateTargetDeviceList(this, updateEvent); //通知                
            }

            //選択項目インデックスの再設定
            int updatedIndex = this.UpdateSelectedIndex();            

            //削除されたものが現在選択中デバイスであったステータスの変更の通知
            if (needNotify && OnTargetSelectedChanged != null) {
                TargetSelectedChagedEvent selectedChangedEvent;
                // Handlers receive either the nearest initialized entry at or before the old
                // selection, or an event with null fields and initialized false when no
                // initialized entry remains.
                if (updatedIndex >= 0) {
                    selectedChangedEvent = new TargetSelectedChagedEvent(this._tagetDeviceList[updatedIndex]._driveLetter, this._tagetDeviceList[updatedIndex]._targetText, this._tagetDeviceList[updatedIndex]._targetGuid, true);
                    selectedChangedEvent.UserData = this._tagetDeviceList[updatedIndex]._userData;
                } else {
                    selectedChangedEvent = new TargetSelectedChagedEvent(null, null, null, false);
                }               
                OnTargetSelectedChanged(this, selectedChangedEvent);
            }

            //表示コントロールの再描画
            this.UpdateButtonEnabled();
            Invalidate();
        }//end of RemoveDeviceInfo

        /// <summary>
        /// 選択項目インデックスを解消する
        /// </summary>
        /// <returns>選択中の初期化済みデバイスのインデックス. 存在しない場合は-1</returns>
        private int UpdateSelectedIndex() {
            int ret = -1;

            if (_tagetDeviceList.Count > 0) {
                _maxIndex = _tagetDeviceList.Count - 1;
                // Clamps the selection after the list shrank: with 3 items and selection 2,
                // removing one makes the selection 1.
                if (this._selectedIndex > this._maxIndex) {
                    _selectedIndex = this._maxIndex;
                }

                // Walks backward to the nearest initialized entry: [initialized, uninitialized,
                // uninitialized] with selection 2 ends at 0 and returns 0. If none is initialized,
                // the selection is left at 0 and -1 is returned.
                while (true) {
                    if (!this._tagetDeviceList[this._selectedIndex]._initialized.Equals(false)) {
                        ret = _selectedIndex;
                        break;
                    }
                    if (_selectedIndex <= 0) {
                        break;
                    }
                    _selectedIndex -= 1;
                }
            } else {
                // An empty list has no selection; _maxIndex is set to 0.
                this._maxIndex = 0;
                this._selectedIndex = -1;
            }
            return ret;
        }//end of UpdateSelectedIndex

        /// <summary>
        /// リストアップボタンイメージの活性状態状態を切り替える
        /// </summary>
        /// <param name="enabled">true：有効，false：無効状態</param>
        public void ButtonUpEnable(bool enabled) {
            // Only flips the flag that DrawUpButton reads; OnMouseDown still checks
            // IsUpButtonEnabled itself before scrolling, so forcing the image active does not
            // allow scrolling past the top.
            if (enabled) {
                _upButtonInactive = false;
            } else {
                _upButtonInactive = true;
            }
            this.Invalidate();
        }

        /// <summary>
        /// リストダウンボタンイメージの活性状態を切り替える
        /// </summary>
        /// <param name="enabled">true：有効，false：無効状態</param>
        public void ButtonDownEnable(bool enabled) {
            // Only changes the down image; scrolling in OnMouseDown is still decided by
            // IsDownButtonEnabled.
            if (enabled) {
                _downButtonInactive = false;
            } else {
                _downButtonInactive = true;
            }
            this.Invalidate();
        }

        /// <summary>
        /// 現在選択しているターゲットデバイスのIDを取得する
        /// </summary>
        public UInt32 SelectedTargetDeviceId {
            get {
                UInt32 ret = 0;

                // Returns 0 for an empty list or an uninitialized selection. Otherwise the stored
                // guid string is parsed by Convert.ToUInt32, which throws if it is not a decimal
                // number in UInt32 range.
                if (_tagetDeviceList.Count > 0 && _tagetDeviceList[_selectedIndex]._initialized) {
                    ret = Convert.ToUInt32(_tagetDeviceList[_selectedIndex]._targetGuid);
                }
                return ret;
            }
        }

        public Image SelectedTargetDeviceIconImage {
            get {
                Image ret = null;

                // Returns null for an empty list or an uninitialized selection, even when that
                // entry has an icon.
                if (_tagetDeviceList.Count > 0 && _tagetDeviceList[_selectedIndex]._initialized) {
                    ret = _tagetDeviceList[_selectedIndex]._iconImage;
                }
                return ret;
            }
        }

        #endregion　パブリックメソッド
        #region マウスイベント
        /// <summary>
        /// マウスボタンが押されたときのオーバーライドイベント
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnMouseDown(MouseEventArgs e) {
            Point p = new Point(e.X, e.Y);

            if (e.Button.Equals(MouseButtons.Left)) {
                //Upボタン
                if (_upButtonRect.Contains(p)) {
                    // The pressed flag is set even when the button cannot scroll, which suppresses
                    // hovering until MouseUp; the inactive image still takes precedence when
                    // drawing.
                    _upButtonPressed = true;
                    if (IsUpButtonEnabled()) {
                        // Each press scrolls by exactly one item, and the predicate guarantees the
                        // top index stays at or above 0.
                        _displayTopIndex -= 1;
                        UpdateButtonEnabled();
                    }
                }//Downボタン
                else if (_downButtonRect.Contains(p)) {
                    _downButtonPressed = true;
                    int displayCount = GetDisplayItemCount();
                    if (IsDownButtonEnabled()) {
                        // The predicate guarantees that an item still exists below the last
                        // visible slot, so this never scrolls into empty space.
                        _displayTopIndex += 1;
                        UpdateButtonEnabled();
                    }
                }//表示リスト部
                else if (_targetInfoRect.Contains(p)) {
                    // Maps y to a slot: y = 150 with the area top at 22 and 60 px slots gives (150
                    // - 22) / 60 = 2, the third visible item.
                    int posIndex = (p.Y - _targetInfoRect.Top) / _targetInfoDisplayHight;
                    int displayItemCount = GetDisplayItemCount();
                    // When fewer entries exist than slots, clicks on empty slots below them are
                    // ignored.
                    if (displayItemCount > _tagetDeviceList.Count) {
                        displayItemCount = _tagetDeviceList.Count;
                    }
                    if (posIndex < displayItemCount) {
                        int referIndex = _displayTopIndex + posIndex;
                        if (referIndex < this._tagetDeviceList.Count) {
                            // The event fires before the selection moves; a handler that sets
                            // Cancel keeps the old selection. With no handler attached, the click
                            // always selects.
                            bool needSelectChangeEvent = SelectedTargetEventExecute(referIndex);
                            if (needSelectChangeEvent.Equals(true)) {
                                _selectedIndex = referIndex;
                            }
                        }
                    }
                }
            } else if (e.Button.Equals(MouseButtons.Right)) {
                // A right click selects an item the same way as a left click, but presses on the
                // buttons are ignored.
                if (_targetInfoRect.Contains(p)) {
                    int posIndex = (p.Y - _targetInfoRect.Top) / _targetInfoDisplayHight;
                    int displayItemCount = GetDisplayItemCount();
                    
                    if (displayItemCount > _tagetDeviceList.Count) {
                        displayItemCount = _tagetDeviceList.Count;
                    }
                    if (posIndex < displayItemCount) {
                        int referIndex = _displayTopIndex + posIndex;
                        if (referIndex < this._tagetDeviceList.Count) {
                            bool needSelectChangeEvent = SelectedTargetEventExecute(referIndex);
                            if (needSelectChangeEvent.Equals(true)) {
                                _selectedIndex = referIndex;

                            }
                        }
                    }
                }                

            } //end of if
            // Repaints after every press so the pressed images and any new highlight show.
            this.Invalidate();
            base.OnMouseDown(e);
        }



        /// <summary>
        /// コンポーネント上でマウスポインタが移動した時のイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元の識別オブジェクト</param>
        /// <param name="e">イベント引数MouseEventArgsクラスのインスタンス: 
        /// <see cref="System.Windows.Forms.MouseEventArgs"/> </param>
        private void IxdavoTargetSelector_MouseMove(object sender, MouseEventArgs e) {
            Point pos = new Point(e.X, e.Y);
            // Hover is set only while the button is not pressed, so the pressed image is not
            // replaced before MouseUp.
            if (this._upButtonRect.Contains(pos)) {
                if (!this._upButtonPressed) {
                    this._upButtonHovering = true;
                }
            } else if (this._downButtonRect.Contains(pos)) {
                if (!this._downButtonPressed) {
                    this._downButtonHovering = true;
                }
            } else {
                // Hover flags are cleared only when the pointer is over neither button.
                this._upButtonHovering = false;
                this._downButtonHovering = false;
            }
            // Invalidates on every move, even when no flag changed.
            Invalidate();
        }

        /// <summary>
        /// マウスボタンが離されたときのイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元の識別オブジェクト</param>
        /// <param name="e">イベント引数MouseEventArgsクラスのインスタンス: 
        /// <see cref="System.Windows.Forms.MouseEventArgs"/> </param>
        private void IxdavoTargetSelector_MouseUp(object sender, MouseEventArgs e) {
            // Releasing any mouse button clears both pressed states wherever the pointer is.
            this._upButtonPressed = false;
            this._downButtonPressed = false;
            Invalidate();
        }

        /// <summary>
        /// マウスポインタが表示領域に入ったときのイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元の識別オブジェクト</param>
        /// <param name="e">イベント引数EventArgsクラスのインスタンス</param>
        private void IxdavoTargetSelector_MouseEnter(object sender, EventArgs e) {
            // Restarts the rest detection and enables tooltips for as long as the pointer stays
            // inside.
            ResetMouseHover();
            _enableToolTip = true;
            this.timerHover.Start();
        }

        /// <summary>
        /// マウスポインタが表示領域から外れたときのイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元の識別オブジェクト</param>
        /// <param name="e">イベント引数EventArgsクラスのインスタンス</param>
        private void IxdavoTargetSelector_MouseLeave(object sender, EventArgs e) {
            // Disables tooltips and hover images, and stops the timer so no ticks run while the
            // pointer is outside.
            _enableToolTip = false;
            _upButtonHovering = false;
            _downButtonHovering = false;
            Invalidate();
            this.timerHover.Stop();
        }

        #endregion マウスイベント

        /// <summary>
        /// 選択イインデックスの変更/データの変更イベント
        /// </summary>
        /// <param name="selectedIndex"></param>
        private bool SelectedTargetEventExecute(int selectedIndex) {
            bool ret = true;
            // With no handler attached, returns true, so every click selects.
            if (OnTargetSelectedChanged != null) {
                // An index past the end is reported as not selectable and raises no event.
                if (selectedIndex < _tagetDeviceList.Count) {
                    String driveLetter = this._tagetDeviceList[selectedIndex]._driveLetter;
                    String targetName = this._tagetDeviceList[selectedIndex]._targetText;
                    String targetGuid = this._tagetDeviceList[selectedIndex]._targetGuid;
                    bool initialized = this._tagetDeviceList[selectedIndex]._initialized;

                    TargetSelectedChagedEvent selectedChange = new TargetSelectedChagedEvent(driveLetter, targetName, targetGuid, initialized);
                    // UserData is passed on so handlers can get back the object given to
                    // AddTargetDeviceInfo or InitializedTarget.
                    selectedChange.UserData = _tagetDeviceList[selectedIndex]._userData;
                    OnTargetSelectedChanged(this, selectedChange);
                    //選択はまずは可能,実際に変更されるかどうかは通知先に依存する
                    if (selectedChange.Cancel.Equals(true)) {
                        ret = false;
                    }
                } else {
                    ret = false;
                }
            }else{
                return ret;
            }
            return ret;
        }//end of SelectedTargetEventExecute


        #region コンテキストメニューイベントハンドラ
        private void targetSelectorContextMenu_DeviceInfo_Click(Object sender, EventArgs e) {
            // Forwards the menu choice with empty arguments; the receiver reads the current
            // selection itself if it needs it.
            if (OnContextMenuSelectedDeviceInfoMenu != null) {
                OnContextMenuSelectedDeviceInfoMenu(this, EventArgs.Empty);
            }
        }

        private void targetSelectorContextMenu_Delete_Click(Object sender, EventArgs e) {
            if (OnContextMenuSelectedDeleteMenu != null) {
                // Builds the event from the current selection, so _selectedIndex must point at an
                // existing entry when this menu is used.
                String targetName = this._tagetDeviceList[_selectedIndex]._targetText;
                String targetGuid = this._tagetDeviceList[_selectedIndex]._targetGuid;
                TargetInfoRemoveEvent eventData = new TargetInfoRemoveEvent(targetName, targetGuid);
                OnContextMenuSelectedDeleteMenu(this, eventData);
            }
        }

        private void targetSelectorContextMenu_CreateCdrFolder_Click(Object sender, EventArgs e) {
            // Forwards the menu choice with empty arguments.
            if (OnContextMenuSelectedCreateCdrMenu != null) {
                OnContextMenuSelectedCreateCdrMenu(this, EventArgs.Empty);
            }
        }
        #endregion コンテキストメニューイベントハンドラ

        /// <summary>
        /// Overridden without calling base, so the standard MouseHover event is never raised; hover
        /// is detected by timerHover instead.
        /// </summary>
        protected override void OnMouseHover(EventArgs e) {
        }



        #region　マウスホバーによるツールチップ機能

        /// <summary>
        /// Forgets the tracked item and restarts the counter, so the next rest period starts over
        /// and a tooltip for the same item can be raised again.
        /// </summary>
        private void ResetMouseHover() {
            _selectedDeviceIndex = -1;
            _timeCounter = 0;
            this.mousePoint = Point.Empty;
        }

        private void timerHover_Tick(object sender, EventArgs e) {
            _timeCounter++;
            // Control.MousePosition is in screen coordinates, so it is converted to client
            // coordinates to compare with the layout rectangles.
            Point sp = new Point(Control.MousePosition.X, Control.MousePosition.Y);    //スクリーンポインタを取る
            Point cp = this.PointToClient(sp);                                          //コントロールクライアント領域のポインタを取る
            // The first tick records the position; each later tick checks the pointer is on
            // exactly the same pixel.
            if (_timeCounter.Equals(1)) {
                this.mousePoint = cp;
            } else {
                if (!this.mousePoint.Equals(cp)) {
                    // Any movement restarts the count but keeps _selectedDeviceIndex, so moving
                    // within the same item does not raise its tooltip again.
                    _timeCounter = 0;
                    return;
                } else {
                    // The tooltip is considered from the sixth tick on, about 100 ms after the
                    // position was recorded, and on every tick after that while the pointer stays
                    // still.
                    if (_timeCounter > 5) {
                        if (_targetInfoRect.Contains(this.mousePoint)) {
                            //マウスポインタがターゲット選択領域内にある場合
                            int posIndex = (mousePoint.Y - _targetInfoRect.Top) / _targetInfoDisplayHight;    //選択中のターゲット
                            int displayItemCount = GetDisplayItemCount();
                            if (displayItemCount > _tagetDeviceList.Count) {
                                displayItemCount = _tagetDeviceList.Count;      //表示件数が現在登録デバイス数よりも多い場合は登録デバイス件数とする
                            }
                            if (posIndex < displayItemCount) {
                                int referIndex = _displayTopIndex + posIndex;
                                if (referIndex < this._tagetDeviceList.Count) {
                                    // Raised once per item: later ticks over the same item do
                                    // nothing until the pointer rests on another item or the state
                                    // is reset.
                                    if (!_selectedDeviceIndex.Equals(referIndex)) {
                                        this._selectedDeviceIndex = referIndex;
                                        String deviceName = null;
                                        try {
                                            deviceName = this._tagetDeviceList[_selectedDeviceIndex]._targetText;
                                        } catch (Exception ex) {
                                           // A failed name lookup is shown in a message box, and
                                           // the event is then raised with a null name.
                                           MessageBox.Show(ex.Message);
                                        }
                                        TargetDeviceToolTipExecute(deviceName);
                                    }
                                } else {
                                    // Resting over an empty slot forgets the tracked item, so
                                    // returning to the previous item raises its tooltip again.
                                    ResetMouseHover();
                                }
                            } else {
                                ResetMouseHover();
                            }
                        }
                    }
                }
            }
        }//end of timerHover_Tick

        private void TargetDeviceToolTipExecute(String targetName) {
            // Nothing is raised after MouseLeave, even if a last tick is already queued.
            if (this._enableToolTip) {
                if (OnTargetDeviceToolTip != null) {
                    TargerDeviceHoverToolTipEvent overEvent = new TargerDeviceHoverToolTipEvent(targetName);
                    OnTargetDeviceToolTip(this, overEvent);
                }
            }
        }
        #endregion　マウスホバーツールチップ
        #endregion

        /// <summary>
        /// True only while the pointer is inside the control and an item's tooltip has been raised
        /// since the last reset.
        /// </summary>
        public Boolean EnableToolTip() {
            Boolean ret = false;
            if (_enableToolTip && !this._selectedDeviceIndex.Equals(-1)) {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 指定した座標位置がどのデバイス上にあるかを判定する; IDropTargetインターフェイス用
        /// </summary>
        /// <param name="x">対象となるＸ座標</param>
        /// <param name="y">対象となるＹ座標</param>
        /// <returns>対象となるデバイスのインデックス</returns>
        /// <remarks>
        /// 0～           有効なのインデックス値が入る
        /// -1            座標が無効位置の場合
        /// </remarks>
        public int HitTestTarget(int x, int y) {
            // Takes client coordinates and uses the same slot mapping as the click handler: (10,
            // 150) with the area top at 22 gives slot 2, so the result is top + 2 when that entry
            // exists. Otherwise returns -1.
            int ret = -1;
            Point p = new Point(x, y);
            if (_targetInfoRect.Contains(p)) {
                int posIndex = (p.Y - _targetInfoRect.Top) / _targetInfoDisplayHight;    //選択中のターゲット
                int displayItemCount = GetDisplayItemCount();
                if (displayItemCount > _tagetDeviceList.Count) {
                    displayItemCount = _tagetDeviceList.Count;      //表示件数が現在登録デバイス数よりも多い場合は登録デバイス件数とする
                }
                if (posIndex < displayItemCount) {
                    int referIndex = _displayTopIndex + posIndex;
                    if (referIndex < this._tagetDeviceList.Count) {
                        ret = referIndex;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 指定したインデックスのデバイスIDを取得する
        /// </summary>
        /// <param name="index">対象となるデバイスのインデックス</param>
        /// <returns>
        /// デバイスID
        /// </returns>
        public UInt32 GetTargetIDByIndex(Int32 index) {
            UInt32 ret = 0;
            // Returns 0 for an index past the end or an uninitialized entry; otherwise the guid
            // string is parsed as a UInt32.
            if (index < this._tagetDeviceList.Count) {
                if (this._tagetDeviceList[index]._initialized) {
                    ret = Convert.ToUInt32(_tagetDeviceList[index]._targetGuid);
                }
            }
            return ret;
        }


        protected override void OnDragOver(DragEventArgs drgevent) {
            int oldHotIndex = this._hotTargetIndex;
            // Drag coordinates arrive in screen coordinates and are converted before the hit test.
            Point p = this.PointToClient(new Point(drgevent.X, drgevent.Y));
            int hotIndex = this.HitTestTarget(p.X, p.Y);

            if (hotIndex >= 0) {
                this._hotTargetIndex = hotIndex;
                // _dragging is true only while an actual item is under the pointer, which makes
                // DrawTargetIcon paint that item's name in red.
                this._dragging = true;
            } else {
                _dragging = false;
                this._hotTargetIndex = -1;
            }
            // Repaints only when the hot item changes, since drag-over is raised repeatedly while
            // the pointer moves.
            if (oldHotIndex != this._hotTargetIndex) {
                this.Invalidate();
            }
            base.OnDragOver(drgevent);
        }

        protected override void OnDragLeave(EventArgs e) {
            // Clears the red highlight when the drag leaves the control.
            _dragging = false;
            _hotTargetIndex = -1;
            this.Invalidate();
            base.OnDragLeave(e);
        }
        protected override void OnDragDrop(DragEventArgs drgevent) {
            // Clears the highlight before base raises DragDrop, so handlers see the control in its
            // normal state.
            _dragging = false;
            _hotTargetIndex = -1;
            this.Invalidate();
            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// 指定したIDのデバイスを選択する
        /// </summary>
        /// <param name="targetId">対象となるデバイスGUID (UInt32として解釈)</param>
        /// <param name="needEventNotify">イベント通知を行うかどうか</param>
        /// <return>処理結果. 対象のデバイスが見つからない場合はfalse,それ以外はtrue
        /// </return>
        public bool SelectTarget(UInt32 targetId,bool needEventNotify) {
            int index = -1;
            int i=0;
            //ターゲットIDと一致するインデックス情報を拾う
            foreach (TargetDeviceListInfo info in this._tagetDeviceList) {
                // Only initialized entries are considered, and their guid strings are parsed as
                // UInt32 until the first match.
                if (info._initialized && Convert.ToUInt32(info._targetGuid) == targetId) {
                    index = i;
                    break;
                }
                i++;
            }
            if (index >= 0) {
                this._selectedIndex=index;
                int displayItemCount = GetDisplayItemCount();               

                //表示インデックスの前後処理
                if (_selectedIndex < _displayTopIndex) {
                    _displayTopIndex = _selectedIndex;                    
                } else if((_displayTopIndex + displayItemCount) <= _selectedIndex){   
                    _displayTopIndex = _selectedIndex - (displayItemCount - 1);                   
                }
                //今一度再表示する
                Invalidate();
                if (needEventNotify) {
                    // The selection has already moved, so a handler's Cancel has no effect here.
                    SelectedTargetEventExecute(_selectedIndex);
                }
                return true;
            }
            return false;
        }//end of SelectTarget

        /// <summary>
        /// ターゲットデバイスの情報を更新する
        /// </summary>
        /// <param name="targetId">対象のデバイスID</param>
        /// <param name="newTargetName">新しいターゲットデバイス名。名称を変更しない場合はnull</param>
        /// <param name="newIcon">新しいターゲットデバイスのアイコン。アイコンを変更しない場合はnull</param>
        /// <param name="userData">ユーザ任意のデータ。不要の場合はnull</param>
        /// <returns>処理結果。対象のデバイスが見つからない場合はfalse, 見つかった場合はtrue</returns>
        public bool ChangeTargetInfo(UInt32 targetId, String newTargetName, Image newIcon,object userData) {
            bool ret = false;
            foreach (TargetDeviceListInfo target in this._tagetDeviceList) {
                // Only initialized entries' guids are parsed here, and only the
                // first match is changed. A null argument leaves that field unchanged, so no value
                // can be cleared through this method.
                if (target._initialized && Convert.ToUInt32(target._targetGuid) == targetId) {
                    if (newTargetName != null) target._targetText = newTargetName;
                    if (newIcon != null) target._iconImage = newIcon;
                    if (userData!=null)target._userData = userData;
                    ret = true;
                    break;                    
                }
            }

            // Repaints only when an entry was found and changed.
            if(ret.Equals(true)){
                Invalidate();
            }
            return ret;
        }//end of ChangeTargetInfo

        #region コンテキストメニュー状態
        private enum TargerSelectorContextMenuState {
            None,
            OnlyCDR,
            All
        }
        #endregion

        #region デリゲート定義
        /// <summary>
        /// ターゲットデバイスリスト更新イベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="updateInfo">イベント情報</param>
        public delegate void TargetDeviceListUpdateEventHandler(object sender, TargetDeviceListUpdateEvent updateInfo);


        /// <summary>
        /// ターゲットデバイス選択インデックス変更イベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="selectedChnaged">イベント情報</param>
        public delegate void TargetDeivceSelectedChangedEventHandler(object sender, TargetSelectedChagedEvent selectedChnaged);

        /// <summary>
        /// Handler signature for OnContextMenuSelectedDeleteMenu, which carries the selected
        /// entry's name and guid.
        /// </summary>
        public delegate void TargetInfoRemoveEventhandler(object sender, TargetInfoRemoveEvent remove);

        /// <summary>
        /// Handler signature for OnTargetDeviceToolTip, which carries the name of the item under
        /// the resting pointer.
        /// </summary>
        public delegate void TargerDeviceHoverToolTipEventHandler(object sender, TargerDeviceHoverToolTipEvent e);

        #endregion
    }//end of class
}//end of namespace
