using Mono.Data.Sqlite;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Xunit;

namespace TalreLio.Tests
{
    public class SqliteTests
    {
        [Fact]
        public void UserAccountRoundTripKeepsSecurePasswordOutOfPlainText()
        {
            // The app's files folder, which holds its database and the key of its Secure columns.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            DbFactory.Instance.Initialize(folder, new[] { typeof(UserAccount) });

            var account = new UserAccount { Username = "anna", Password = "hemmelig æøå", LoggedIn = 1 };
            account.Save();
            Assert.True(account.Id > 0);

            string stored;
            using (var con = DbFactory.Instance.GetConnection())
            using (var cmd = con.CreateCommand())
            {
                con.Open();
                cmd.CommandText = "SELECT Password FROM UserAccount WHERE Id = @id";
                cmd.Parameters.Add(new SqliteParameter("@id", account.Id));
                stored = (string)cmd.ExecuteScalar();
            }
            Assert.False(string.IsNullOrEmpty(stored));
            Assert.DoesNotContain("hemmelig", stored);
            foreach (var encoding in new[] { System.Text.Encoding.UTF8, System.Text.Encoding.Unicode })
                Assert.NotEqual(Convert.ToBase64String(encoding.GetBytes("hemmelig æøå")), stored);

            var loaded = UserAccount.GetFirst();
            Assert.Equal("anna", loaded.Username);
            Assert.Equal("hemmelig æøå", loaded.Password);
        }
    }
}
