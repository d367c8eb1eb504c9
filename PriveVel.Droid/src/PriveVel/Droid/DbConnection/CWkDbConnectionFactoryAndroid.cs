/*
 * Supplies SQLite-specific SQL pieces: the "||" concatenation operator, the current time wrapped
 * in CWKLNG.HYQ, and a type name. CreateConnection returns a new CWkDbConnectionAndroid on every
 * call.
 */
using WkDbInterface;
using JalreRio;

namespace PriveVel.Droid.DbConnection
{
    public class CWkDbConnectionFactoryAndroid : IWkDbConnectionFactory
    {
        public string CONCAT { get { return CWKLNG.NOWKT(" || "); } }

        public string DATETIME_NOW { get { return CWKLNG.HYQ + COleDateTime.Current().ToSqlDateTime() + CWKLNG.HYQ; } }

        public string DBTYPE { get { return CWKLNG.NOWKT("Android.Database.Sqlite"); } }

        public IWkDbConnectionAdapter CreateConnection()
        {
            return new CWkDbConnectionAndroid();
        }
    }
}
