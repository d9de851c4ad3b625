using Android.App;
using Android.Views;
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

        /// <summary>The banner comes from the server and opens its link; back on the home screen a signed-in user's unread posts show as the badge.</summary>
        [Fact]
        public void BannerOpensItsLinkAndTheBadgeCountsUnreadPosts()
        {
            Phone.Start();
            var main = Phone.Current<MainActivity>();
            var banner = (View)typeof(MainActivity).GetField("bannerLayout", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(main);
            var until = DateTime.Now.AddSeconds(10);
            while (!banner.PerformClick())
            {
                Assert.True(DateTime.Now < until, "the banner never became tappable");
                Device.Wait(100);
            }
            Device.Wait(100);
            Assert.Equal("https://haandbold.example/vinterstaevne", Device.ExternalIntents.Last().Data.ToString());

            Phone.SignIn(9002, 731, "peterl", "Træner7");
            Device.Tap("@InfoIcon");
            Phone.Current<AboutActivity>();
            Device.Back();
            Phone.Current<MainActivity>();
            Assert.Matches(@"@BadgeBackground\n\s+TextView '[1-9]\d*'", Phone.WaitFor("@BadgeBackground"));
        }
    }
}
