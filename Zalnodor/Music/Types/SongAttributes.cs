/*
 * A serializable list of attribute rows that also satisfies ISongAttributes.
 */
using System;
using System.Collections.Generic;

namespace Zalnodor.Music.Types
{
    [Serializable]
    public class SongAttributes : List<ISongAttribute>, ISongAttributes
    {
    }
}
