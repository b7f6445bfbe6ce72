/*
 * A tree node that records which kind of library or target entry it is, a target ID, an optional
 * drive letter and free user data; the text, IconIndex and IconImage come from the base class. One
 * constructor picks an icon by index into the tree's icon list and leaves DriveLetter null. The
 * other sets an Image directly and also takes a drive letter and user data. Type, TargetID and
 * DriveLetter are fixed at construction, while UserData and Initialized can be changed later.
 */
using System.Drawing;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ライブラリターゲットツリービューのノード
    /// </summary>
    public class IxdavoLibraryTargetTreeNode : IxdavoBasicTreeNode
    {
        private IxdavoLibraryTargetTreeViewNodeType _type;
        private uint _targetID;
        private string _driveLetter = null;
        private object _userData = null;
        private bool _initialized = false;

        /// <param name="type">ノード種別</param>
        /// <param name="text">表示文字列</param>
        /// <param name="targetId">ターゲットID（ライブラリは0）</param>
        /// <param name="iconIndex">アイコンのインデックス</param>
        public IxdavoLibraryTargetTreeNode(IxdavoLibraryTargetTreeViewNodeType type, string text, uint targetId, IxdavoLibraryTargetTreeViewNodeIconIndex iconIndex)
            : base(text)
        {
            _type = type;
            _targetID = targetId;
            // The enum is stored as the inherited integer IconIndex, and ImageIconIndex casts it
            // back.
            IconIndex = (int)iconIndex;
        }

        /// <param name="type">ノード種別</param>
        /// <param name="text">表示文字列</param>
        /// <param name="driveLetter">ドライブレター</param>
        /// <param name="targetId">ターゲットID（登録解除中・データ更新ノードはボリュームシリアル）</param>
        /// <param name="userData">ユーザーデータ</param>
        /// <param name="iconImage">アイコンイメージ</param>
        public IxdavoLibraryTargetTreeNode(IxdavoLibraryTargetTreeViewNodeType type, string text, string driveLetter, uint targetId, object userData, Image iconImage)
            : base(text)
        {
            _type = type;
            _driveLetter = driveLetter;
            _targetID = targetId;
            _userData = userData;
            IconImage = iconImage;
        }

        public IxdavoLibraryTargetTreeViewNodeType Type
        {
            get { return _type; }
        }

        public uint TargetID
        {
            get { return _targetID; }
        }

        public string DriveLetter
        {
            get { return _driveLetter; }
        }

        public object UserData
        {
            get { return _userData; }
            set { _userData = value; }
        }

        /// <summary>
        /// 登録済み（ライブラリ・ターゲット）ノードか
        /// </summary>
        public bool Initialized
        {
            get { return _initialized; }
            set { _initialized = value; }
        }

        public IxdavoLibraryTargetTreeViewNodeIconIndex ImageIconIndex
        {
            get { return (IxdavoLibraryTargetTreeViewNodeIconIndex)IconIndex; }
        }

        /// <summary>
        /// データ更新を行うノードか
        /// </summary>
        public bool IsFlashUpdateNode
        {
            get
            {
                // A node is an update node by its type, or by having UserData that is a
                // FlashUpdateTargetUserData with bUpdateMedia set. Any other UserData, including
                // null, gives false.
                if (_type == IxdavoLibraryTargetTreeViewNodeType.FlashUpdateTarget)
                {
                    return true;
                }
                FlashUpdateTargetUserData userData = _userData as FlashUpdateTargetUserData;
                return userData != null && userData.bUpdateMedia;
            }
        }
    }
}
