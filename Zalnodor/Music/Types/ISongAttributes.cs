/*
 * A sequence of song attribute rows, read by enumeration only.
 */
using System.Collections.Generic;

namespace Zalnodor.Music.Types
{
    public interface ISongAttributes : IEnumerable<ISongAttribute>
    {
    }
}
