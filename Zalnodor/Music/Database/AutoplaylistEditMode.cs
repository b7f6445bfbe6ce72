/*
 * Three edit modes for an auto playlist: Create, New, Propery.
 */
namespace Zalnodor.Music.Database
{
    public enum AutoplaylistEditMode
    {
        Create,
        New,
        Propery,
    }
}
