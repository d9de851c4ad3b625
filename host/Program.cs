// The start: does the Android host's part for the app on the stand-in device (stubs/Android).
// It boots the device, starts the [Activity(MainLauncher = true)] activity and reads one command a line:
// screen, tap VIEW, longtap VIEW, type VIEW TEXT, key VIEW KEY, pick VIEW N, open URL, location LAT LON, back, wait MS, quit.
// A VIEW is an id, a text, @IMAGE, or =N: the view numbered N in the last screen.
using System;
using System.Globalization;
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
                    case "screen": Console.WriteLine(Device.Dump(true)); break;
                    case "tap": Device.Tap(arg); break;
                    case "longtap": Device.LongTap(arg); break;
                    case "type": var t = arg.Split(' ', 2); Device.Type(t[0], t.Length > 1 ? t[1] : ""); break;
                    case "key": var k = arg.LastIndexOf(' '); Device.Key(arg.Substring(0, k), Enum.Parse<Android.Views.Keycode>(arg.Substring(k + 1), true)); break;
                    case "pick": var p = arg.Split(' ', 2); Device.Pick(p[0], int.Parse(p[1])); break;
                    case "open": Device.Open(arg); break;
                    case "location": var l = arg.Split(' '); Device.SetLocation(double.Parse(l[0], CultureInfo.InvariantCulture), double.Parse(l[1], CultureInfo.InvariantCulture)); break;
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
