/*
 * Delegate that takes the existing and the incoming ISongInfo and returns a bool decision.
 */
using Zalnodor.Music.Types;

namespace Zalnodor.Music.Database
{
    public delegate bool OverWriteConfirmDelegate(ISongInfo oldSong, ISongInfo newSong);
}
