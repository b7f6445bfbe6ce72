namespace Zalnodor.Controls
{
    /// <summary>
    /// Lookup state of a song row in the lookup form (fingerprint, track, album, done).
    /// </summary>
    public enum AmgLookupState
    {
        None,
        FpGetStart,
        FpGetNow,
        TrackGetStart,
        TrackGetNow,
        AlbumGetStart,
        AlbumGetNow,
        Lookup,
        NoData,
        Fail,
    }
}
