using System;
using System.Linq;
using SkiaSharp;
using Xunit;
using static WindowsPhoneApplication1.Tests.PhoneSession;

namespace WindowsPhoneApplication1.Tests
{
    /// <summary>One short test for each job the app sets out to do, from the phone's start.</summary>
    public class JobTests
    {
        [Fact]
        public void StartShowsTheMainPageWithEveryTileKeySeeded()
        {
            var output = Run("start", "screen");

            Assert.Contains("[screen] /MainPage.xaml", output);
            foreach (var key in new[] { "frontImageChoosen", "backImageChoosen", "frontTitle", "backTitle", "backContent", "frontContent" })
                for (int tile = 0; tile <= 6; tile++)
                    Assert.True(App.settings.Contains(key + tile), key + tile);
            for (int tile = 1; tile <= 6; tile++)
                Assert.Equal("", Setting("urlTile" + tile));
            Assert.Equal("False", Setting("secondEdit"));
        }
    }
}
