/*
 * A component that holds an ordered list of named images, which the tree view in this document
 * uses for node icons. A node's ImageIndex is used as the position in this list. Each entry pairs
 * a Name string with an Image. The list is exposed as a settable List, so callers can edit it in
 * place or replace it entirely. The only resource the component owns is its designer Container,
 * which Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 独自仕様のイメージリスト
    /// </summary>
    public class IxdavoImgaeList : Component
    {
        #region "構築/破棄"
        public IxdavoImgaeList()
        {
            // この呼び出しはコンポーネント デザイナで必要です。
            InitializeComponent();
        }

        /// <summary>
        /// Adding to the container first means the container disposes this component along with its
        /// other members. A null container throws NullReferenceException before initialization.
        /// </summary>
        public IxdavoImgaeList(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// 指定するコンポーネントによって使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here. The Image objects held in Items are
            // not disposed, so whoever created them keeps ownership.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region "コンポーネント デザイナ生成コード"

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        #region "イメージアイテムコレクション関連"
        /// <summary>
        /// Starts as an empty list. The Items setter stores whatever list it is given, so after a
        /// replacement, changes to the old list no longer affect this component.
        /// </summary>
        private List<IxdavoImageItem> _imageCollection = new List<IxdavoImgaeList.IxdavoImageItem>();

        /// <summary>
        /// Content visibility makes the designer serialize the entries inside the list rather than
        /// the list reference itself.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<IxdavoImageItem> Items
        {
            get
            {
                return _imageCollection;
            }
            set
            {
                _imageCollection = value;
            }
        }

        /// <summary>
        /// イメージアイテム
        /// </summary>
        [Serializable()]
        public class IxdavoImageItem
        {
            /// <summary>
            /// Name defaults to an empty string rather than null. The image stays null until it is
            /// set, and the tree view simply draws no icon for a null image.
            /// </summary>
            private string _name = string.Empty;
            private Image _image;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public IxdavoImageItem()
            {
            }

            /// <summary>
            /// 名前を取得/設定
            /// </summary>
            /// <returns></returns>
            /// <remarks></remarks>
            public string Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    _name = value;
                }
            }

            /// <summary>
            /// アイコンイメージを取得/設定
            /// </summary>
            /// <returns></returns>
            /// <remarks></remarks>
            public Image IconImage
            {
                get
                {
                    return _image;
                }
                set
                {
                    _image = value;
                }
            }

        }
        #endregion
    }
}
