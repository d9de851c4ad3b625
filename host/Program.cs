// The start: does the Android host's part for the app on the stand-in device (stubs/Android).
// It boots the device, starts the [Activity(MainLauncher = true)] activity and reads one command a line:
// screen, tap ID|TEXT|@IMAGE, longtap ID|TEXT|@IMAGE, type ID TEXT, pick ID N, back, wait MS, quit.
using System;
using Android.App;

class Program
{
    static void Main()
    {
        var app = typeof(SyteRo.Resource).Assembly;
        Device.Boot(app);
        Device.StartLauncher(app);
        Device.Wait(500);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var parts = line.Trim().Split(' ', 2);
            var arg = parts.Length > 1 ? parts[1] : "";
            try
            {
                switch (parts[0])
                {
                    case "screen": Console.WriteLine(Device.Dump()); break;
                    case "tap": Device.Tap(arg); break;
                    case "longtap": Device.LongTap(arg); break;
                    case "type": var t = arg.Split(' ', 2); Device.Type(t[0], t.Length > 1 ? t[1] : ""); break;
                    case "pick": var p = arg.Split(' ', 2); Device.Pick(p[0], int.Parse(p[1])); break;
                    case "back": Device.Back(); break;
                    case "wait": Device.Wait(long.Parse(arg)); break;
                    case "quit": return;
                    case "": break;
                    default: Console.WriteLine("unknown command: " + parts[0]); break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
            }
        }
    }
}
