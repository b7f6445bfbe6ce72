namespace Zalnodor.Common
{
    /// <summary>
    /// Device의 ID
    /// NewDevice:Library = 0
    /// </summary>
    public class TargetId
    {
        /// <summary>Library</summary>
        public const uint Library = 0;
        /// <summary>
        /// Static, so one selection is shared across the whole process. Both read as Library (0)
        /// until set.
        /// </summary>
        private static uint _selecetedFileListViewTargetId;
        private static uint _selectedTargetId;

        /// <summary>
        /// FileListView에 선택된 장치의 Target ID
        /// </summary>
        public static uint SelectedFileListTargetID
        {
            set{ _selecetedFileListViewTargetId = value; }
            get { return _selecetedFileListViewTargetId; }
        }

        /// <summary>
        /// FolderTreeView에 선택된 장치의 Target ID
        /// </summary>
        public static uint SelectedTargetID
        {
            set { _selectedTargetId = value; }
            get { return _selectedTargetId; }
        }
    }
}
