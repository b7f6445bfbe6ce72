namespace Zalnodor.Music.Database
{
    /// <summary>
    /// デバイス上のデータベース
    /// </summary>
    public interface IUSBDatabase2 : IMasterDatabaseBase
    {
    }
}
