/*
 * Table, sort expression and row filter: three DataView properties with the same names and types.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// DataViewの表示条件(DataViewはそのまま満たします)
    /// </summary>
    public interface IDataViewParams
    {
        System.Data.DataTable Table { get; set; }
        string Sort { get; set; }
        string RowFilter { get; set; }
    }
}
