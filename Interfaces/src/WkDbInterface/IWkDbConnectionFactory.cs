/*
 * Creates database connections and exposes engine-specific SQL fragments and the engine type as
 * strings.
 */
namespace WkDbInterface
{
    public interface IWkDbConnectionFactory
    {
        IWkDbConnectionAdapter CreateConnection();
        string CONCAT { get; }
        string DATETIME_NOW { get; }
        string DBTYPE { get; }
    }
}
