/*
 * Column kinds; PK and PriKey are aliases with the same value as PrimaryKey.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// InstantDataTableの列の種類
    /// </summary>
    public enum ColumnKindType
    {
        Normal,
        PrimaryKey,
        PK = PrimaryKey,
        PriKey = PrimaryKey,
        AllowNull,
        Calc,
        InformationTag,
    }
}
