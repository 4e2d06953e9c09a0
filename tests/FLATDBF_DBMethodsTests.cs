/*
 * xUnit tests for FLATDBF_DBMethods. Each test gets a fresh temporary database file: the
 * constructor opens it and fills it with a two-row TariffCode table, and Dispose deletes it. Rows
 * are inserted through a separate SQLite connection, while every assertion goes through the class
 * under test and reports its errMsg when a call fails.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using SolvoRio.FLATDBF.DBComponents;
using Xunit;

public class FLATDBF_DBMethodsTests : IDisposable
{
    /// <summary>
    /// GetTempFileName creates an empty file, so opening succeeds even though opening a missing
    /// file is expected to fail. SQLite treats the empty file as an empty database.
    /// </summary>
    private readonly string dbFile = Path.GetTempFileName();
    private readonly FLATDBF_DBMethods db = new FLATDBF_DBMethods();

    public FLATDBF_DBMethodsTests()
    {
        Assert.True(db.OpenDBConnection(dbFile), db.errMsg);
        Assert.True(db.DBExecuteNonQuery("CREATE TABLE TariffCode (TABLEID INTEGER, Name TEXT)"), db.errMsg);
        Insert(1, "Day");
        Insert(2, "Night");
    }

    public void Dispose()
    {
        File.Delete(dbFile);
    }

    private void Insert(int tableId, string name)
    {
        // Uses its own connection with bound parameters rather than DBExecuteNonQuery, and the
        // using blocks close that connection after each row.
        using (var conn = new SqliteConnection("Data Source=" + dbFile))
        using (var cmd = new SqliteCommand("INSERT INTO TariffCode VALUES (@id, @name)", conn))
        {
            conn.Open();
            cmd.Parameters.AddWithValue("@id", tableId);
            cmd.Parameters.AddWithValue("@name", name);
            cmd.ExecuteNonQuery();
        }
    }

    [Fact]
    public void OpenDBConnection_OpensExistingFileAndRefusesMissingOne()
    {
        Assert.Equal(dbFile, DBPara.ServerName);
        var other = new FLATDBF_DBMethods();
        Assert.False(other.OpenDBConnection(dbFile + ".missing"));
        Assert.NotEqual("", other.errMsg);
    }

    [Fact]
    public void CheckDBTable_IsTrueOnlyWhenEveryTableExists()
    {
        Assert.True(db.CheckDBTable(new[] { "TariffCode" }));
        Assert.False(db.CheckDBTable(new[] { "TariffCode", "Customer" }));
    }

    [Fact]
    public void GetTableRecords_FillsTableAndReplacesEarlierRows()
    {
        var ds = new DataSet();
        Assert.True(db.GetTableRecords("Tariff", "SELECT TABLEID, Name FROM TariffCode", ref ds), db.errMsg);
        Assert.Equal(2, ds.Tables["Tariff"].Rows.Count);
        // Reusing the name "Tariff" with a narrower query must leave only the new single row, so
        // earlier rows are expected to be replaced rather than appended.
        Assert.True(db.GetTableRecords("Tariff", "SELECT Name FROM TariffCode WHERE TABLEID > 1", ref ds), db.errMsg);
        Assert.Equal("Night", Assert.Single(ds.Tables["Tariff"].Rows.Cast<DataRow>())["Name"]);
    }

    [Fact]
    public void GetTariffRecords_FillsNamedTableFromTariffCode()
    {
        var ds = new DataSet();
        Assert.True(db.GetTariffRecords("Tariffs", ref ds), db.errMsg);
        // SQLite returns INTEGER columns as Int64, hence 1L rather than 1.
        Assert.Equal(new object[] { 1L, "Day" }, ds.Tables["Tariffs"].Rows[0].ItemArray);
        Assert.Equal(2, ds.Tables["Tariffs"].Rows.Count);
    }

    [Fact]
    public void DBExecuteNonQuery_ChangesRowsAndReportsBadSql()
    {
        Assert.True(db.DBExecuteNonQuery("DELETE FROM TariffCode WHERE TABLEID > 1"), db.errMsg);
        Assert.False(db.FetchRecord("SELECT COUNT(*) FROM TariffCode WHERE TABLEID > 1"));
        Assert.False(db.DBExecuteNonQuery("DELETE FROM NoSuchTable"));
        Assert.Contains("NoSuchTable", db.errMsg);
    }

    [Fact]
    public void FetchRecord_IsTrueOnlyForFirstCellAboveZero()
    {
        Assert.True(db.FetchRecord("SELECT COUNT(*) FROM TariffCode"));
        Assert.False(db.FetchRecord("SELECT COUNT(*) FROM TariffCode WHERE TABLEID > 2"));
        // MAX over no rows yields NULL rather than zero, and FetchRecord is expected to report
        // that as false as well.
        Assert.False(db.FetchRecord("SELECT MAX(TABLEID) FROM TariffCode WHERE TABLEID > 2"));
    }

    /// <summary>
    /// A bare TABLEID gets brackets. A query that already holds [TABLEID] is left whole, including
    /// its bare copy. A query containing SMKTABLEID is left unchanged, bare TABLEID included.
    /// </summary>
    [Theory]
    [InlineData("SELECT TABLEID FROM T", "SELECT [TABLEID] FROM T")]
    [InlineData("SELECT [TABLEID], TABLEID FROM T", "SELECT [TABLEID], TABLEID FROM T")]
    [InlineData("SELECT SMKTABLEID, TABLEID FROM T", "SELECT SMKTABLEID, TABLEID FROM T")]
    public void FilterSQL_BracketsTableIdUnlessBracketedOrSmkTableId(string sql, string expected)
    {
        db.FilterSQL(ref sql);
        Assert.Equal(expected, sql);
    }
}
