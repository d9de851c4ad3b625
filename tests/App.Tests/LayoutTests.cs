using Android.App;
using Android.Views;
using Xunit;

namespace App.Tests
{
    [Collection("Server")]
    public class LayoutTests
    {
        /// <summary>Every layout file inflates on the device: well-formed, each element a known view class, each id in the designer.</summary>
        [Fact]
        public void EveryLayoutFileInflates()
        {
            Phone.Start();
            var inflater = LayoutInflater.From(Device.CurrentActivity);
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", "layout");
            var failed = new List<string>();
            foreach (var file in Directory.GetFiles(dir, "*.xml"))
            {
                var name = Path.GetFileNameWithoutExtension(file);
                try
                {
                    var id = (int)typeof(SyteRo.Resource.Layout).GetField(name).GetValue(null);
                    Assert.NotNull(inflater.Inflate(id, null));
                    foreach (var e in System.Xml.Linq.XDocument.Load(file).Descendants())
                        if ((string)e.Attribute("{http://schemas.android.com/apk/res/android}id") is string vid && vid.StartsWith("@+id/"))
                            Assert.NotNull(typeof(SyteRo.Resource.Id).GetField(vid.Substring(5)));
                }
                catch (Exception ex)
                {
                    failed.Add(name + ": " + ex.GetBaseException().Message);
                }
            }
            Assert.True(failed.Count == 0, string.Join("\n", failed));
            Assert.True(Directory.GetFiles(dir).Length > 140);
        }
    }
}
