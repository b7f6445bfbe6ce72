/*
 * Reads the saved lookup-song settings once and answers, for each tag field, whether that field is
 * set to be replaced. The constructor loads the settings through UserSettingAccesser and keeps
 * MaskFlag as AmgReplaceDataFlags, and each property tests one flag bit through _mask. Because the
 * flags are read only at construction, settings saved later are not seen by an existing instance.
 */
using Zalnodor.DataManager;
using Zalnodor.Controls;

namespace Zalnodor.Lasso
{
    public class LassoPropertyReplaceSettingsChecker
    {
        /// <summary>
        /// Snapshot of the stored mask, assigned only in the constructor.
        /// </summary>
        private AmgReplaceDataFlags flags;

        public LassoPropertyReplaceSettingsChecker()
        {
            UserSettingAccesser accesser = new UserSettingAccesser();
            LookupSongSettingInfo lookupInfo = accesser.LoadLookupSongSettingInfo();
            this.flags = (AmgReplaceDataFlags)lookupInfo.MaskFlag;
        }

        /// <summary>
        /// True only when every bit in mask is also set in flags; with flags holding AlbumName and
        /// Year, AlbumName gives true and Composer gives false.
        /// </summary>
        private bool _mask(AmgReplaceDataFlags mask)
        {
            return (flags & mask) == mask;
        }

        public bool IsReplaceAlbumName
        {
            get
            {
                return this._mask(AmgReplaceDataFlags.AlbumName);
            }
        }

        public bool IsReplaceArtistName
        {
            get
            {
                return this._mask(AmgReplaceDataFlags.ArtistName);
            }
        }

        public bool IsReplaceSongName
        {
            get
            {
                return this._mask(AmgReplaceDataFlags.Title);
            }
        }

        public bool IsReplaceGenreName
        {
            get
            {
                return this._mask(AmgReplaceDataFlags.GenreName);
            }
        }

        public bool IsReplaceAlbumTrack
        {
            get
            {
                return this._mask(AmgReplaceDataFlags.AlbumTrack);
            }
        }

        public bool IsReplaceYear
        {
            get
            {
                return this._mask(AmgReplaceDataFlags.Year);
            }
        }

        public bool IsReplacePublisher
        {
            get
            {
                return this._mask(AmgReplaceDataFlags.Publisher);
            }
        }

        public bool IsReplaceComposerName
        {
            get
            {
                return this._mask(AmgReplaceDataFlags.Composer);
            }
        }
    }
}
