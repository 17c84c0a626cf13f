/*
 * Checks that codes map to regions, including the lowercase "sd", and that an unknown code falls
 * back to Germany.
 */
using BRIRIBEX.App.Common.Entities;
using Xunit;

namespace WEEDastic.Tests
{
    public class RegionsTests
    {
        [Theory]
        [InlineData("DE", Regions.Germany)]
        [InlineData("sd", Regions.Sudan)]
        [InlineData("xx", Regions.Germany)]
        public void GetRegionByString_maps_codes_and_falls_back_to_Germany(string code, Regions expected)
        {
            Assert.Equal(expected, code.GetRegionByString());
        }
    }
}
