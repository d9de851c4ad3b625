using System.Xml.Linq;
using Xunit;

namespace TalreLio.Tests
{
    public class CoreRulesTests
    {
        [Fact]
        public void VersionReadsMajorAndMinorFromReleaseString()
        {
            var v = new TalreLio.Sys.Version("5.1.1", 7, "", false);
            Assert.Equal(5, v.Major);
            Assert.Equal(1, v.Minor);
            Assert.Equal("5.1.1", v.ToString());
            Assert.Equal(8, new TalreLio.Sys.Version("8_r1", 0, "", false).Major);
        }

        [Fact]
        public void GetIntGivesDefaultForMissingOrBadElement()
        {
            var xe = XElement.Parse("<Row><Id>12</Id><Count>n/a</Count></Row>");
            Assert.Equal(12, xe.Element("Id").GetInt());
            Assert.Equal(-1, xe.Element("Missing").GetInt(-1));
            Assert.Equal(3, xe.Element("Count").GetInt(3));
        }
    }
}
