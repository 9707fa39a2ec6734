/*
 * Checks what a newly created database holds, and how ConnectDB, Setting and Manager behave on it.
 * The closing test relies on CloseConnection releasing the database file and on OpenConnection
 * building a new default database when the file is gone. The other tests write through one class
 * and read the result back through GetDatas or LoginSystem.
 */
using System.Data;
using System.IO;
using System.Linq;
using TST_ConnectDB;
using Xunit;

namespace Tests
{
    public class StartAndConnectionTests : TestDatabase
    {
        /// <summary>
        /// This is the password value that the fresh database accepts for the administrator and
        /// keeps in its Password column.
        /// </summary>
        private const string AdminMd5 = "21232f297a57a5a743894a0e4a801fc3";

        [Fact]
        public void NewDatabaseHoldsTheFirstStartRows()
        {
            Assert.Equal(1, new Manager().LoginSystem("Admin", AdminMd5, Conn).Rows.Count);
            var admin = new Manager().GetDatas("admin", Conn).Rows[0];
            Assert.Equal("Male", admin["GenderName"]);
            Assert.Equal(0.0, double.Parse(admin["Birthday"].ToString()));

            var settings = new Setting().GetDatas(Conn).Rows.Cast<DataRow>().ToDictionary(r => r["Name"].ToString(), r => r["Value"].ToString());
            // The seeded Setting table has exactly 17 rows, so adding or removing a default
            // setting changes this count.
            Assert.Equal(17, settings.Count);
            Assert.Equal("True", settings["RequiredPassword"]);
            Assert.Equal("", settings["ClientSecret"]);
            // AddUser relies on IDs from these seeded lookups: position 1, gender 2 and payee type
            // 1.
            Assert.Single(new Position().GetDatas(Conn).Rows);
            Assert.Equal(2, new Gender().GetDatas(Conn).Rows.Count);
            Assert.Equal(2, new PayeeType().GetDatas(Conn).Rows.Count);
        }

        [Fact]
        public void DefaultWorkingTimeHasFourUnsetShiftsPerWeekday()
        {
            var dt = new WorkingTime().GetDatas("where wt.[UserID] = -1 and wt.[WeekDay] = 'Monday'", Conn);
            Assert.Equal(new long[] { 1, 2, 3, 4 }, dt.Rows.Cast<DataRow>().Select(r => (long)r["WorkingShift"]));
            Assert.All(dt.Rows.Cast<DataRow>(), r => Assert.Equal(-1.0, double.Parse(r["OpenTime"].ToString())));
            Assert.True(System.Convert.ToBoolean(dt.Rows[0]["IsWorking"]));
            // Seven weekdays × four shifts gives 28 default rows.
            Assert.Equal(28, new WorkingTime().GetDatas("where wt.[UserID] = -1", Conn).Rows.Count);
        }

        [Fact]
        public void ClosingReleasesTheFileSoTheFolderCanBeReplaced()
        {
            new Setting().Update(new RalreLor.Setting("YourCompanyName", "Kept"), Conn);
            // The zip lands beside Datas inside the per-test temp folder, so Dispose removes it
            // too.
            string backup = Folder + ".zip";
            Conn.CloseConnection();
            AssertNoHandleOpenIn(Folder);
            System.IO.Compression.ZipFile.CreateFromDirectory(Folder, backup);
            Directory.Delete(Folder, true);

            // With the folder gone, opening builds a new default database, so the company name is
            // back to its default.
            Conn.OpenConnection();
            Assert.Equal("Your Company", Value("YourCompanyName"));
            Conn.CloseConnection();
            Directory.Delete(Folder, true);
            System.IO.Compression.ZipFile.ExtractToDirectory(backup, Folder);

            // The restored file still holds the value written before closing.
            Conn.OpenConnection();
            Assert.Equal("Kept", Value("YourCompanyName"));
        }

        [Fact]
        public void SettingUpdateIsReadBackAndAddsAMissingRow()
        {
            new Setting().Update(new RalreLor.Setting("CurrentLanguage", "3"), Conn);
            // Update on a name that has no row inserts that row.
            new Setting().Update(new RalreLor.Setting("NewRow", "x"), Conn);
            Assert.Equal("3", Value("CurrentLanguage"));
            Assert.Equal("x", Value("NewRow"));
        }

        [Fact]
        public void ManagerPasswordChangeRefusesTheOldOne()
        {
            // The bool tells whether a manager row matched, so the unknown user below gets false.
            Assert.True(new Manager().UpdatePassword("admin", "newhash", Conn));
            Assert.Empty(new Manager().LoginSystem("admin", AdminMd5, Conn).Rows.Cast<DataRow>());
            Assert.Single(new Manager().LoginSystem("admin", "newhash", Conn).Rows.Cast<DataRow>());
            Assert.False(new Manager().UpdatePassword("nobody", "x", Conn));
        }

        [Fact]
        public void ManagerUpdateKeepsThePassword()
        {
            var manager = new RalreLor.Manager { Username = "admin", FirstName = "Ann", GenderID = 2, SecretEmail = "a@b.c" };
            // The object carries no Password, yet the stored hash must remain unchanged
            // afterwards.
            Assert.Equal(1, new Manager().Update(manager, Conn));
            var row = new Manager().GetDatas("admin", Conn).Rows[0];
            Assert.Equal("Ann", row["FirstName"]);
            Assert.Equal("Female", row["GenderName"]);
            Assert.Equal(AdminMd5, row["Password"]);
        }

        /// <summary>
        /// Linux lists the process's open files under /proc/self/fd.
        /// </summary>
        private static void AssertNoHandleOpenIn(string _folder)
        {
            // Without /proc/self/fd the check is skipped instead of failing.
            if (!Directory.Exists("/proc/self/fd"))
                return;
            // Entries that are not links have a null LinkTarget, which is mapped to "" so that
            // StartsWith can run on it.
            var open = new DirectoryInfo("/proc/self/fd").GetFileSystemInfos().Select(fd => fd.LinkTarget ?? "");
            Assert.DoesNotContain(open, target => target.StartsWith(_folder));
        }

        private string Value(string _name)
        {
            // DataTable.Select filters the loaded settings in memory, and a missing name makes [0]
            // throw.
            return new Setting().GetDatas(Conn).Select(string.Format("Name = '{0}'", _name))[0]["Value"].ToString();
        }
    }
}
