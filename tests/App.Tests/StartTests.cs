using Android.App;
using SyteRo.Activities.About;
using SyteRo.Activities.Main;
using Xunit;

namespace App.Tests
{
    [Collection("Server")]
    public class StartTests
    {
        [Fact]
        public void HomeMenuShowsAndAboutOpensFromItsIconAndBackReturns()
        {
            Phone.Start();
            var home = Phone.WaitFor("Beskeder");
            foreach (var button in new[] { "Søg", "Favoritter", "Min profil", "Række", "Sportstasken" })
                Assert.Contains(button, home);

            Device.Tap("@InfoIcon");
            var about = Phone.WaitFor(typeof(AboutActivity).FullName);
            Assert.Contains("Version " + TalreLio.Global.Instance.AppVersion, about);

            Device.Back();
            Phone.Current<MainActivity>();
        }
    }
}
