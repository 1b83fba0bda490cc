/*
 * Tests AccountInfoRepo on a SQLite database under a data folder that each test points at a new
 * temp directory. The tests cover a repeat login updating one row, newest-first listing and the
 * CreateBy filter, deletion, and upgrading an older AccountInfo table; one test checks AreasRepo.
 * xUnit runs tests of one collection one at a time, which the shared folder and settings need.
 */
using Microsoft.Data.Sqlite;
using MiriNo.Models;
using MiriNo.Models.Entities;
using MiriNo.Properties;
using MiriNo.Repositories;
using Xunit;

namespace MiriNo.Tests;

[Collection("DB")]
public class AccountRepoTests
{
    readonly AccountInfoRepo repo = new();

    public AccountRepoTests()
    {
        DataFolder = Directory.CreateTempSubdirectory().FullName;
        // Settings.Default is shared, so clearing CreateBy keeps a value set by an earlier test
        // from filtering this test's lists.
        Settings.Default.CreateBy = "";
    }

    static UserInfo User(string id, string name = "n") => new() { userId = id, nickname = name };

    [Fact]
    public void SecondLoginOfAnAccountUpdatesItsRow()
    {
        Assert.True(repo.InsertRange(User("1", "a"), "acc", "pw", "", ""));
        Assert.True(repo.InsertRange(User("1", "b"), "acc", "pw2", "qr", "key"));
        var row = Assert.Single(repo.GetAccount("1"));
        Assert.Equal(("b", "pw2", "qr", "key"), (row.NickName, row.Password, row.GoogleQrURL, row.GoogleKey));
    }

    [Fact]
    public void GetAccountListsNewestFirstAndFollowsTheCreateBySetting()
    {
        repo.InsertRange(User("1"), "old", "", "", "");
        repo.InsertRange(User("1"), "new", "", "", "");
        // Forcing old's LastLoginTime to 1 makes it the older row, whatever times InsertRange
        // stamped on the two rows.
        SystemDBContext.Updateable<AccountInfoEntity>().SetColumns(it => new AccountInfoEntity { LastLoginTime = 1 }).Where(it => it.Account == "old").ExecuteCommand();
        Assert.Equal(["new", "old"], repo.GetAccount("1").Select(a => a.Account));

        // With CreateBy set, GetAccount("1") is expected to return only the row saved under that
        // setting, although that row belongs to user 2.
        Settings.Default.CreateBy = "pc";
        repo.InsertRange(User("2"), "mine", "", "", "");
        Assert.Equal(["mine"], repo.GetAccount("1").Select(a => a.Account));
    }

    [Fact]
    public void DeleteByUserIdRemovesTheLogins()
    {
        repo.InsertRange(User("1"), "acc", "", "", "");
        Assert.Equal(1, repo.DeleteByUserId("1"));
        Assert.Empty(repo.GetAccount("1"));
    }

    [Fact]
    public void AnOlderAccountTableGainsTheQrColumnAndKeepsItsRows()
    {
        // Builds the table without the isScanQRcode column and closes the connection before the
        // repo opens the same System.db file.
        using (var c = new SqliteConnection($"Data Source={Path.Combine(DataFolder, "System.db")}"))
        {
            c.Open();
            new SqliteCommand("CREATE TABLE AccountInfo (UserId TEXT, NickName TEXT, Account TEXT, Password TEXT, LastLoginTime INTEGER, CreateBy TEXT); INSERT INTO AccountInfo VALUES ('1', 'n', 'acc', 'pw', 5, '1')", c).ExecuteNonQuery();
        }
        Assert.Equal("acc", Assert.Single(repo.GetAccount("1")).Account);
        Assert.True(SystemDBContext.Queryable<sqlite_master>().Where(s => s.Name == "AccountInfo" && s.Sql.Contains("isScanQRcode")).Any());
    }

    [Fact]
    public void UnknownAreaIsAnEmptyEntity() => Assert.Equal(0, new AreasRepo().GetAreas(7).id);
}
