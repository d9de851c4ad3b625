using Android.App;
using TalreLio.DAL.SQLite.Entity;
using Xunit;
using Xunit.Abstractions;

namespace App.Tests
{
    [Collection("Server")]
    public class PlannerJobTests
    {
        readonly ITestOutputHelper output;
        public PlannerJobTests(ITestOutputHelper output) { this.output = output; }

        static void SignIn(int userId, int personId, string password = "x") =>
            new UserAccount { UserId = userId, PersonId = personId, Username = "u", Password = password, LoggedIn = 1 }.Save();

        /// <summary>Types into the field that follows the label.</summary>
        static void TypeAfter(string label, string text)
        {
            var l = Device.Find(label);
            var g = (Android.Views.ViewGroup)l.Parent;
            int i = 0;
            while (g.GetChildAt(i) != l) i++;
            var field = (Android.Widget.EditText)g.GetChildAt(i + 1);
            field.RequestFocus();
            field.Text = text;
            Device.RunPending();
        }

        static Android.Views.View Root(Android.Views.View v) { while (v.Parent is Android.Views.View p) v = p; return v; }

        static IEnumerable<Android.Views.View> Views(Android.Views.View v)
        {
            yield return v;
            if (v is Android.Views.ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++)
                    foreach (var d in Views(g.GetChildAt(i))) yield return d;
        }

        [Fact]
        public void Explore()
        {
            Phone.Start();
            Phone.WaitFor("Sportstasken");
            foreach (var line in File.ReadAllLines("/tmp/pl/script"))
            {
                var parts = line.Trim().Split(' ', 2);
                var arg = parts.Length > 1 ? parts[1] : "";
                try
                {
                    switch (parts[0])
                    {
                        case "signin": var u = arg.Split(' '); SignIn(int.Parse(u[0]), int.Parse(u[1])); break;
                        case "screen": output.WriteLine(Device.Dump()); break;
                        case "toasts": output.WriteLine(string.Join(" | ", Device.Toasts)); break;
                        case "tap": Device.Tap(arg); break;
                        case "longtap": Device.LongTap(arg); break;
                        case "type": var t = arg.Split(' ', 2); Device.Type(t[0], t.Length > 1 ? t[1] : ""); break;
                        case "pick": var pk = arg.Split(' ', 2); Device.Pick(pk[0], int.Parse(pk[1])); break;
                        case "back": Device.Back(); break;
                        case "typeafter": var ta = arg.Split('|'); TypeAfter(ta[0], ta[1]); break;
                        case "click": var ck = arg.Split(' ', 3); Views(Root(Device.Find(ck[2]))).Where(v => v.GetType().Name == ck[0]).ElementAt(int.Parse(ck[1])).PerformClick(); Device.RunPending(); break;
                        case "wait": Device.Wait(long.Parse(arg)); break;
                    }
                }
                catch (Exception ex) { output.WriteLine("error: " + line + ": " + ex); }
            }
        }
    }
}
