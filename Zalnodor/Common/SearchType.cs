/*
 * Lists the targets that a search bar query can be limited to.
 */
namespace Zalnodor.Common
{
	/// <summary>
	/// 検索バーの検索対象
	/// </summary>
	public enum SearchType
	{
		All,
		Title,
		Artist,
		Album,
		Genre,
		Year,
		Rating
	}
}
