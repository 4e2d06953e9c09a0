/*
 * Runs a database file through FLATDBF_DBMethods from the command line. Each extra argument
 * starting with SELECT is filled into a "Result" table and printed, and any other statement is
 * executed, with failures reported. Then, if a TariffCode table exists, its rows and a row-count
 * check are printed.
 */
using System;
using System.Data;
using System.Linq;
using SolvoRio.FLATDBF.DBComponents;

// Usage: example DBFILE [STATEMENT...]
class Program
{
    static int Main(string[] args)
    {
        FLATDBF_DBMethods db = new FLATDBF_DBMethods();
        if (!db.OpenDBConnection(args[0]))
        {
            Console.WriteLine(db.errMsg);
            return 1;
        }
        foreach (string sql in args.Skip(1))
        {
            // Leading spaces and letter case are ignored, so "  select * from T" takes the query
            // path.
            if (sql.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
            {
                DataSet ds = new DataSet();
                if (db.GetTableRecords("Result", sql, ref ds))
                    Print(ds.Tables["Result"]);
            }
            else if (!db.DBExecuteNonQuery(sql))
            {
                Console.WriteLine(db.errMsg);
            }
        }
        if (db.CheckDBTable(new string[] { "TariffCode" }))
        {
            DataSet ds = new DataSet();
            if (db.GetTariffRecords("TariffCode", ref ds))
                Print(ds.Tables["TariffCode"]);
            // FetchRecord yields a bool, so this prints True when TariffCode has any rows.
            Console.WriteLine(db.FetchRecord("SELECT COUNT(*) FROM TariffCode"));
        }
        return 0;
    }

    static void Print(DataTable table)
    {
        foreach (DataRow row in table.Rows)
            Console.WriteLine(string.Join("\t", row.ItemArray));
    }
}
