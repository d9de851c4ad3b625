using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Xunit;

namespace DeviceTests
{
    public class Resource
    {
        public class Layout { public const int Sample = 0x7f0a0001; }
        public class Id { public const int title = 0x7f0b0001; public const int ok = 0x7f0b0002; public const int missing = 0x7f0b0003; }
    }

    [Activity(MainLauncher = true)]
    public class FirstActivity : Activity
    {
        public (int request, Result result, int value)? Received;
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data) =>
            Received = (requestCode, resultCode, data.GetIntExtra("value", 0));
    }

    public class SecondActivity : Activity
    {
    }

    public class DeviceTests
    {
        public DeviceTests()
        {
            Device.Boot();
            Device.ResourceType = typeof(Resource);
            Device.ResourceDirectory = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        [Fact]
        public void FinishedActivityDeliversItsResultToTheActivityThatStartedIt()
        {
            var first = (FirstActivity)Device.StartLauncher(typeof(FirstActivity).Assembly);
            first.StartActivityForResult(new Intent(first, typeof(SecondActivity)), 7);
            Device.RunPending();
            var second = Assert.IsType<SecondActivity>(Device.CurrentActivity);

            second.SetResult(Result.Ok, new Intent().PutExtra("value", 42));
            second.Finish();
            Device.RunPending();

            Assert.Same(first, Device.CurrentActivity);
            Assert.Equal((7, Result.Ok, 42), first.Received);
        }

        [Fact]
        public void LayoutInflatesWithItsIdsAndAMissingIdFindsNothing()
        {
            var activity = Device.StartLauncher(typeof(FirstActivity).Assembly);
            activity.SetContentView(Resource.Layout.Sample);

            Assert.Equal("Hello", activity.FindViewById<TextView>(Resource.Id.title).Text);
            Assert.IsType<LinearLayout.LayoutParams>(activity.FindViewById<Button>(Resource.Id.ok).LayoutParameters);
            Assert.Null(activity.FindViewById<TextView>(Resource.Id.missing));
        }

        [Fact]
        public void PostDelayedRunsOnlyWhenTheClockReachesIt()
        {
            bool ran = false;
            new Handler().PostDelayed(() => ran = true, 500);

            Device.Advance(499);
            Assert.False(ran);
            Device.Advance(1);
            Assert.True(ran);
        }
    }
}
