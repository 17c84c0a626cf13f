using BRIRIBEX.App.Common.Entities;
using Xunit;

namespace WEEDastic.Tests
{
    public class RegionsTests
    {
        [Theory]
        [InlineData("DE", Regions.Germany)]
        [InlineData("at", Regions.Austria)]
        [InlineData("da", Regions.Denmark)]
        [InlineData("sd", Regions.Sudan)]
        [InlineData("xx", Regions.Germany)]
        public void GetRegionByString_maps_codes_and_falls_back_to_Germany(string code, Regions expected)
        {
            Assert.Equal(expected, code.GetRegionByString());
        }

        [Fact]
        public void ToDefaultGpsCoordinates_gives_a_position_inside_the_region()
        {
            var germany = Regions.Germany.ToDefaultGpsCoordinates();

            Assert.InRange(germany.Latitude, 47.0, 55.5);
            Assert.InRange(germany.Longitude, 5.5, 15.5);
        }
    }
}
