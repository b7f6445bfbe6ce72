/*
 * Kinds of song data that autocomplete can be asked to supply, with None as the empty choice.
 */
namespace Zalnodor.Common
{
	/// <summary>
	/// オートコンプリートで要求するデータの種類
	/// </summary>
	public enum AutoCompleteDataType
	{
		None,
		SongName,
		AritstName,
		AlbumName,
		GenreName,
		TrackNo,
		Year,
		ArtistAndComposer,
		ComposerName,
		WritterName,
		Publisher
	}
}
