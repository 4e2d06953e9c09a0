/*
 * Holds shared static connection settings; FLATDBF_DBMethods.OpenDBConnection stores the opened
 * database path in ServerName.
 */
namespace SolvoRio.FLATDBF.DBComponents
{
    public class DBPara
    {
        public DBPara()
        {
        }
        public static string DBType = "";
        public static string ServerName = "";
        public static string DatabaseName = "";
        public static string UserID = "";
        public static string Password = "";
    }
}
