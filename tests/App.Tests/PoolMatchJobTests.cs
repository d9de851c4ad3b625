using Android.App;
using TalreLio.DAL.SQLite.Entity;
using Xunit;
using Xunit.Abstractions;

namespace App.Tests
{
    [Collection("Server")]
    public class PoolMatchJobTests
    {
        readonly ITestOutputHelper output;
        public PoolMatchJobTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Explore()
        {
            if (!File.Exists("/tmp/pm/script")) return;
            Phone.Start();
            Phone.WaitFor("Sportstasken");
            foreach (var line in File.ReadAllLines("/tmp/pm/script"))
            {
                var a = line.Split('|');
                try
                {
                    switch (a[0])
                    {
                        case "signin": new UserAccount { UserId = int.Parse(a[1]), PersonId = int.Parse(a[2]), Username = "u", Password = "", LoggedIn = 1 }.Save(); break;
                        case "usertype": UserType.Save(new List<UserType> { new UserType { TypeID = int.Parse(a[1]) } }); break;
                        case "fav": new FavoriteTeam { TeamId = a[1], TeamName = a[2], PoolId = a[3], PoolName = "Pulje 1", RowId = "301", RowName = "Herre 2. division Øst", SinglePooledRow = 1 }.Save(); break;
                        case "screen": output.WriteLine(Device.Dump()); break;
                        case "toasts": output.WriteLine(string.Join(" | ", Device.Toasts)); break;
                        case "tap": Device.Tap(a[1]); break;
                        case "longtap": Device.LongTap(a[1]); break;
                        case "type": Device.Type(a[1], a[2]); break;
                        case "pick": Device.Pick(a[1], int.Parse(a[2])); break;
                        case "back": Device.Back(); break;
                        case "wait": Device.Wait(long.Parse(a[1])); break;
                        case "waitfor": Phone.WaitFor(a[1]); break;
                        case "ext": foreach (var i in Device.ExternalIntents) output.WriteLine("" + i.Data); break;
                    }
                }
                catch (Exception ex) { output.WriteLine("error: " + line + ": " + ex); }
            }
        }
    }
}
