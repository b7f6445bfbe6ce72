using System.Collections.Generic;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// ターゲットIDからデバイスを引く辞書
    /// </summary>
    public interface ITargetDictionary : IDictionary<uint, ITargetDevice>
    {
    }
}
