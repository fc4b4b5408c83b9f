using System;
using System.Collections.Generic;
using SkiaSharp;
using Xunit;
using static WindowsPhoneApplication1.Tests.PhoneSession;

namespace WindowsPhoneApplication1.Tests
{
    /// <summary>The rules the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Done renders the front from the chosen picture or from the accent placeholder, and the
        /// back uses the stored back picture only when one was chosen; the main tile and a secondary
        /// tile go through separate code.
        /// </summary>
        [Theory]
        [InlineData(0, true, true)]
        [InlineData(0, true, false)]
        [InlineData(0, false, true)]
        [InlineData(0, false, false)]
        [InlineData(2, true, true)]
        [InlineData(2, true, false)]
        [InlineData(2, false, true)]
        [InlineData(2, false, false)]
        public void DonePicksTheFrontRenderAndTheBackPicture(int tile, bool front, bool back)
        {
            var lines = new List<object> { "start" };
            // The main tile's editor opens with one tap; a secondary tile needs a second tap on
            // tileComp2.
            lines.AddRange(tile == 0 ? new[] { "tap editMainButton" } : new[] { "tap editSecondaryButton", "tap tileComp2" });
            if (front)
                lines.AddRange(new[] { "tap chooseImageButtonFront", Picture(300, 200, SKColors.Red) });
            if (back)
                lines.AddRange(new[] { "tap chooseImageButtonBack", Picture(120, 260, SKColors.Green, SKEncodedImageFormat.Png) });
            // Only the main tile gets a cancel line; the secondary path gets an empty line in its
            // place.
            lines.AddRange(new[] { "type frontTitleBox T", "appbar done", tile == 0 ? "cancel" : "", "tiles" });

            var output = Run(lines.ToArray());

            using (var render = Stored("/shared/shellcontent/frontImageRender" + tile + ".jpg"))
            {
                // (170, 170) lies inside the 173x173 render checked below.
                var corner = render.GetPixel(170, 170);
                var expected = front ? SKColors.Red : new SKColor(0x1B, 0xA1, 0xE2);
                // Each channel may be off by under 40, which leaves room for JPEG loss.
                Assert.True(Math.Abs(corner.Red - expected.Red) < 40 && Math.Abs(corner.Green - expected.Green) < 40 && Math.Abs(corner.Blue - expected.Blue) < 40, corner.ToString());
            }
            // The phone numbers the secondary tile 1 even though its stored files carry 2.
            Assert.Contains("[tile " + (tile == 0 ? 0 : 1) + "] /" + (tile == 0 ? "MainPage" : "TileTwoPage") + ".xaml; title \"T\"", output);
            Assert.Contains("front isostore:/shared/shellcontent/frontImageRender" + tile + ".jpg: 173x173", output);
            // Without a chosen back picture, the named file must be absent from the store.
            var backImage = back ? "backImage" + tile + ".jpg: 173x173" : "backImage-" + (tile == 0 ? "" : "2") + ".jpg: not in the store";
            Assert.Contains("back isostore:/shared/shellcontent/" + backImage, output);
        }
    }
}
