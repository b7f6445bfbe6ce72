/*
 * Carries the SmartPlaylistTarget whose values are requested. AutoCompleteDataList stays null
 * until a handler assigns one, so code that reads it after raising the event must allow for null.
 */
using System;
using System.Collections.Generic;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// 条件の値の入力候補を求めるイベントの引数。受け手がAutoCompleteDataListに候補を入れます。
    /// </summary>
    public class SmartPlaylistAutoCompleteDataRequestEventArgs : EventArgs
    {
        private SmartPlaylistTarget _target;

        public SmartPlaylistAutoCompleteDataRequestEventArgs(SmartPlaylistTarget target)
        {
            _target = target;
        }

        public SmartPlaylistTarget SmartPlaylistTarget
        {
            get { return _target; }
        }

        public List<string> AutoCompleteDataList { get; set; }
    }
}
