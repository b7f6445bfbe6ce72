using System.Collections.Generic;
using System.Data;
using Zalnodor.Music.Types;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// ライブラリのデータベース
    /// </summary>
    public interface IMasterDatabase2 : IMasterDatabaseBase
    {
        bool SyncToTarget(IUSBDatabase2 usb, ITargetDevice dev, ProgressDelegate progressCallback, FileSyncCallback problemCallback);

        DataTable GetInfoTable();

        void SetInfoTableValue(int attID, int subID, string key, IList<int> intValues, IList<string> strValues);
    }
}
