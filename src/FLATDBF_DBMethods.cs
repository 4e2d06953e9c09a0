/*
 * Wraps one OleDbConnection to a Jet database file. OpenDBConnection sets the connection string
 * from a path, and each later database method reopens the connection if it is closed, runs its
 * work and closes it again in a finally block. Failures are not thrown: methods return false and
 * leave the exception message in errMsg. Executed SQL passes through FilterSQL first, and
 * FetchRecord builds on GetTableRecords to turn a single result value into a yes-or-no answer.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace SolvoRio.FLATDBF.DBComponents
{
    public class FLATDBF_DBMethods
    {
        /// <summary>
        /// Message of the last caught exception; successful calls do not clear it, so read it only
        /// after a false return.
        /// </summary>
        public string errMsg = "";

        public OleDbConnection AccessConnection = new OleDbConnection();

        public bool OpenDBConnection(string sDBName)
        {
            bool bOpenConn = false;
            try
            {
                // Stores the path in the shared static DBPara.ServerName before connecting, even
                // if opening then fails.
                DBPara.ServerName = sDBName;
                // The connection string cannot be changed while the connection is open, so any
                // open connection is closed first.
                CloseConnection();
                AccessConnection.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DBPara.ServerName + ";Persist Security Info=False";
                // On success the connection is left open; later methods close it after their work.
                AccessConnection.Open();
                bOpenConn = true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            finally
            { }
            return bOpenConn;
        }

        private void CloseConnection()
        {
            try
            {
                if (AccessConnection != null)
                {
                    if (AccessConnection.State == ConnectionState.Open)
                    {
                        AccessConnection.Close();
                    }
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
        }

        /// <summary>
        /// Reopens the connection if it is closed; this needs a connection string already set by
        /// OpenDBConnection, otherwise Open throws and false is returned with errMsg set.
        /// </summary>
        private bool CheckConnection()
        {
            bool bCheckConnection = false;
            try
            {
                if (AccessConnection != null)
                {
                    if (AccessConnection.State == ConnectionState.Closed)
                    {
                        AccessConnection.Open();
                        bCheckConnection = true;
                    }
                }
                bCheckConnection = true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            return bCheckConnection;
        }

        public bool CheckDBTable(string[] DBTable)
        {
            bool bDBTable = false;
            try
            {
                // Returning here still runs the finally block, which closes the connection.
                if (!CheckConnection()) return false;
                bool bAnyMissedTable = false;
                string sMissedTables = "The Following Table Not Found :- \n";
                foreach (string sTableName in DBTable)
                {
                    // The restriction array is catalog, schema, table name; an empty result means
                    // the table is absent.
                    DataTable dt = AccessConnection.GetSchema("TABLES", new string[] { null, null, sTableName });
                    if (dt.Rows.Count == 0)
                    {
                        sMissedTables += sTableName + ",";
                        bAnyMissedTable = true;
                    }
                }
                if (bAnyMissedTable)
                {
                    // Drops the trailing comma, e.g. missing tables A and B give a list ending in
                    // "A,B".
                    sMissedTables = sMissedTables.Remove(sMissedTables.Length - 1, 1);
                    MessageBox.Show(sMissedTables, "DBComponent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bDBTable = false;
                }
                else
                {
                    bDBTable = true;
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            finally
            {
                CloseConnection();
            }
            return bDBTable;
        }

        public bool GetTableRecords(string TableName, string sqlString, ref DataSet DBDataset)
        {
            bool bReturnValue = false;
            try
            {
                if (!CheckConnection()) return false;
                // Clearing an existing table keeps Fill from appending new rows after the old ones
                // when the same DataSet is reused.
                if (DBDataset.Tables.Contains(TableName))
                    DBDataset.Tables[TableName].Clear();

                FilterSQL(ref sqlString);

                OleDbDataAdapter DBCmd = new OleDbDataAdapter(sqlString, AccessConnection);
                // Fill creates the table under TableName if the DataSet lacks it.
                DBCmd.Fill(DBDataset, TableName);
                bReturnValue = true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            finally
            {
                CloseConnection();
            }
            return bReturnValue;
        }

        public bool GetTariffRecords(string TableName, ref DataSet DBDataset)
        {
            bool bReturnValue = false;
            try
            {
                if (!CheckConnection()) return false;
                if (DBDataset.Tables.Contains(TableName))
                    DBDataset.Tables[TableName].Clear();

                // The query is fixed; TableName only names the table in the DataSet.
                string sqlString = "SELECT * FROM TariffCode";
                FilterSQL(ref sqlString);

                OleDbDataAdapter DBCmd = new OleDbDataAdapter(sqlString, AccessConnection);
                DBCmd.Fill(DBDataset, TableName);
                bReturnValue = true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            finally
            {
                CloseConnection();
            }
            return bReturnValue;
        }

        public bool DBExecuteNonQuery(string sqlString)
        {
            bool bExecuteNonQuery = false;
            try
            {
                if (!CheckConnection()) return false;
                FilterSQL(ref sqlString);

                OleDbCommand DBCommand = new OleDbCommand(sqlString, AccessConnection);
                DBCommand.ExecuteNonQuery();
                bExecuteNonQuery = true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            finally
            {
                CloseConnection();
            }
            return bExecuteNonQuery;
        }

        /// <summary>
        /// Returns true only when the first column of the first row is a number above zero, e.g. a
        /// count of 3 gives true and 0 gives false; a value that cannot convert throws, is caught
        /// and gives false.
        /// </summary>
        public bool FetchRecord(string sqlString)
        {
            bool bFetch = false;
            // Results land in a throwaway DataSet under the name TEMP.
            string sTableName = "TEMP";
            DataSet ds = new DataSet();
            if (GetTableRecords(sTableName, sqlString, ref ds))
            {
                if (ds.Tables[sTableName].Rows.Count > 0)
                {
                    try
                    {
                        if (Convert.ToDouble(ds.Tables[sTableName].Rows[0][0]) > 0)
                        {
                            bFetch = true;
                        }
                    }
                    catch (Exception e)
                    {
                        errMsg = e.Message;
                    }
                }
            }
            return bFetch;
        }

        /// <summary>
        /// Brackets TABLEID unless it already appears bracketed or the text contains SMKTABLEID,
        /// e.g. "SELECT TABLEID FROM T" becomes "SELECT [TABLEID] FROM T"; if any occurrence is
        /// already bracketed, none are changed.
        /// </summary>
        public void FilterSQL(ref string SQLString)
        {
            if ((SQLString.Contains("TABLEID") && !SQLString.Contains("[TABLEID]")) && !SQLString.Contains("SMKTABLEID"))
            {
                SQLString = SQLString.Replace("TABLEID", "[TABLEID]");
            }
        }
    }
}
