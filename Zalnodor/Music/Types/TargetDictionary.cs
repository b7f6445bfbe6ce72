using System.Collections.Generic;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// ReadDevicesが返すターゲットの辞書
    /// </summary>
    public class TargetDictionary : Dictionary<uint, ITargetDevice>, ITargetDictionary
    {
    }
}
