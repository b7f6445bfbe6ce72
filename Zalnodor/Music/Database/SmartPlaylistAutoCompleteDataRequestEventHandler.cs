/*
 * Event delegate in the sender-plus-args shape for autocomplete requests.
 */
namespace Zalnodor.Music.Database
{
    public delegate void SmartPlaylistAutoCompleteDataRequestEventHandler(object sender, SmartPlaylistAutoCompleteDataRequestEventArgs e);
}
