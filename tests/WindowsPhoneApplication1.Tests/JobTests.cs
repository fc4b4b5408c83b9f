using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using SkiaSharp;
using Xunit;
using static WindowsPhoneApplication1.Tests.PhoneSession;

namespace WindowsPhoneApplication1.Tests
{
    /// <summary>One short test for each job the app sets out to do, from the phone's start.</summary>
    public class JobTests
    {
        /// <summary>
        /// Both pictures are bigger than a tile and of different shapes (300x200 and 120x260), yet
        /// both must come out at 173x173, so the scaling is checked for wide and tall input alike.
        /// </summary>
        static readonly string Red = Picture(300, 200, SKColors.Red);
        static readonly string Green = Picture(120, 260, SKColors.Green, SKEncodedImageFormat.Png);

        [Fact]
        public void StartShowsTheMainPageWithEveryTileKeySeededAndKeepsAValueThere()
        {
            // The second "start" relaunches the app, so "kept" in frontTitle0 shows that launching
            // seeds a key only where it is missing and never overwrites a stored value.
            var output = Run("start", "tap editMainButton", "type frontTitleBox kept", "start", "screen");

            Assert.Contains("[screen] /MainPage.xaml", LastScreen(output));
            // Tile 0 is the main tile and 1 to 6 are the secondary slots, so every key is seeded
            // seven times.
            foreach (var key in new[] { "frontImageChoosen", "backImageChoosen", "frontTitle", "backTitle", "backContent", "frontContent" })
                for (int tile = 0; tile <= 6; tile++)
                    Assert.True(App.settings.Contains(key + tile), key + tile);
            // Web links exist only for secondary tiles, so urlTile starts at 1.
            for (int tile = 1; tile <= 6; tile++)
                Assert.Equal("", Setting("urlTile" + tile));
            Assert.Equal("kept", Setting("frontTitle0"));
        }

        [Fact]
        public void EditMainOpensTheEditorForTileZero()
        {
            // Set to a non-zero slot first, so the assertion proves the button resets it to 0
            // rather than leaving it untouched.
            MainPage.tileSelected = 5;

            var output = Run("start", "tap editMainButton", "screen");

            Assert.Contains("[screen] /edit-create.xaml", LastScreen(output));
            Assert.Equal(0, MainPage.tileSelected);
        }

        [Fact]
        public void EditSecondaryOpensTheTileListWithSixEmptySlots()
        {
            var screen = LastScreen(Run("start", "tap editSecondaryButton", "screen"));

            Assert.Contains("[screen] /tileSelection.xaml", screen);
            for (int slot = 1; slot <= 6; slot++)
                Assert.Contains("frontPreTextTile" + slot + ": \"Secondary Tile " + slot + "\"", screen);
            Assert.Equal(6, Regex.Matches(screen, "\"tap here to create a new tile\"").Count);
        }

        [Fact]
        public void SupportImageWritesAnEmailToSupport()
        {
            Assert.Contains("[e-mail] to: support@mail.example; subject: My Live Tile: ", Run("start", "tap supportImage"));
        }

        [Fact]
        public void ReopeningTheEditorRestoresTheTileWithinTheTextLimits()
        {
            var output = Run("start", "tap editSecondaryButton", "tap fileComp4", "tap chooseImageButtonFront", Red,
                "type frontTitleBox a title longer than seventeen", "type backTitleBox " + new string('t', 20),
                "type backContentBox " + new string('b', 50), "type frontContentBox " + new string('f', 90),
                "appbar web link", "type urlBox example.com", "tap okUrl", "appbar done", "back", "tap fileComp4", "screen");

            var screen = LastScreen(output);
            // Over two openings of the editor, the notice about the new version is shown only
            // once.
            Assert.Single(Regex.Matches(output, "NEW IN THIS VERSION"));
            // Each box is cut to its limit: front title 17 characters ("a title longer th"), back
            // title 17, back content 38, front content 75.
            Assert.Contains("frontTitleBox: text box \"a title longer th\"", screen);
            Assert.Contains("backTitleBox: text box \"" + new string('t', 17) + "\"", screen);
            Assert.Contains("backContentBox: text box \"" + new string('b', 38) + "\"", screen);
            Assert.Contains("frontContentBox: text box \"" + new string('f', 75) + "\"", screen);
            // The 300x200 picture comes back scaled to 173x173.
            Assert.Contains("frontImageSelected: image 173x173", screen);
            // The placeholder rectangle stays hidden while a picture is chosen.
            Assert.DoesNotContain("frontSelection", screen);
            Assert.Contains("urlIndicatorGrid", screen);
        }

        [Fact]
        public void TypingStoresEachTextForTheTile()
        {
            Run("start", "tap editSecondaryButton", "tap tileComp3", "type frontTitleBox ft", "type frontContentBox fc", "type backTitleBox bt", "type backContentBox bc");

            Assert.Equal(new[] { "ft", "fc", "bt", "bc" }, new[] { "frontTitle3", "frontContent3", "backTitle3", "backContent3" }.Select(Setting));
        }

        [Fact]
        public void ChoosingPicturesStoresThemAtTileSizeAndCancelChangesNothing()
        {
            var output = Run("start", "tap editMainButton", "tap chooseImageButtonFront", Red, "tap chooseImageButtonBack", Green,
                "screen", "tap chooseImageButtonFront", "cancel", "screen");

            // Cuts the output so that each piece starts at a screen dump; Skip(1) drops what came
            // before the first one.
            var screens = Regex.Split(output, @"(?=\[screen\])").Skip(1).ToArray();
            Assert.Contains("frontImageSelected: image 173x173", screens[0]);
            Assert.Contains("backImageSelected: image 173x173", screens[0]);
            Assert.DoesNotContain("Selection:", screens[0]);
            // The first piece runs on into the next photo chooser, so only the part before it is
            // compared: after a cancel, the screen is listed exactly as before.
            Assert.StartsWith(screens[0].Split("[photo chooser]")[0], screens[1]);
            foreach (var side in new[] { "front", "back" })
            {
                using (var stored = Stored("/shared/shellcontent/" + side + "Image0.jpg"))
                    Assert.Equal((173, 173), (stored.Width, stored.Height));
                Assert.Equal("True", Setting(side + "ImageChoosen0"));
            }
            using (var front = Stored("/shared/shellcontent/frontImage0.jpg"))
                Assert.True(Near(front.GetPixel(86, 86), SKColors.Red));
        }

        [Fact]
        public void ClearingASidePutsThePlaceholderBack()
        {
            var screen = LastScreen(Run("start", "tap editMainButton", "tap chooseImageButtonFront", Red, "tap chooseImageButtonBack", Green,
                "tap clearButtonFront", "tap clearButtonBack", "screen"));

            Assert.Contains("frontSelection: rectangle", screen);
            Assert.Contains("backSelection: rectangle", screen);
            Assert.Contains("frontImageSelected: image, no picture", screen);
            Assert.Equal("False", Setting("frontImageChoosen0"));
            Assert.Equal("False", Setting("backImageChoosen0"));
        }

        [Fact]
        public void PreviewShowsTheStoredTileAndIsDismissed()
        {
            var output = Run("start", "tap editMainButton", "tap chooseImageButtonFront", Red, "type frontTitleBox T", "type frontContentBox C",
                "type backTitleBox BT", "type backContentBox BC", "appbar preview", "screen", "tap okDismissPreview", "screen");

            var preview = output.Substring(output.IndexOf("[screen]"));
            Assert.Contains("frontImagePreview: image 173x173", preview);
            // The front has a picture, so its placeholder is hidden; the back has none, so its
            // placeholder stays.
            Assert.DoesNotContain("frontPreviewRect", preview);
            Assert.Contains("backPreviewRect: rectangle", preview);
            foreach (var text in new[] { "previewTilteFrontPopup: \"T\"", "previewContentFrontPopup: \"C\"", "previewTitleBackPopup: \"BT\"", "previewContentBackPopup: \"BC\"" })
                Assert.Contains(text, preview);
            Assert.DoesNotContain("previewGrid", LastScreen(output));
        }

        [Fact]
        public void DoneOnTheMainTileRendersItUpdatesTheAppTileAndOffersToExit()
        {
            // The first "done" is answered with cancel, so the app keeps running for "screen" and
            // "tiles"; the second is answered with ok, which exits.
            var output = Run("start", "tap editMainButton", "tap chooseImageButtonFront", Red, "type frontTitleBox Title", "type frontContentBox hello tile",
                "type backTitleBox Back", "type backContentBox more", "appbar done", "cancel", "screen", "tiles", "appbar done", "ok", "screen");

            using (var render = Stored("/shared/shellcontent/frontImageRender0.jpg"))
            {
                Assert.Equal((173, 173), (render.Width, render.Height));
                // The corner keeps the red picture, while a white pixel somewhere in the top band
                // (x 5 to 164, y 5 to 64) shows that text was drawn over it.
                Assert.True(Near(render.GetPixel(170, 170), SKColors.Red));
                Assert.Contains(Enumerable.Range(5, 160).SelectMany(x => Enumerable.Range(5, 60).Select(y => render.GetPixel(x, y))), c => Near(c, SKColors.White));
            }
            Assert.Contains("[tile 0] /MainPage.xaml; title \"Title\"; back title \"Back\"; back content \"more\"", output);
            Assert.Contains("front isostore:/shared/shellcontent/frontImageRender0.jpg: 173x173", output);
            Assert.Contains("[screen] /edit-create.xaml", output);
            // After the exit, the last "screen" finds no app running.
            Assert.EndsWith("[the app is not running]", output.Replace("[the phone is off]", "").Trim());
            Assert.Contains("[the app closed: unhandled QuitException", output);

            // With nothing entered, "done" gives no done message and stays in the editor.
            var empty = Run("start", "tap editMainButton", "appbar done", "screen");
            Assert.DoesNotContain("[message] done", empty);
            Assert.Contains("[screen] /edit-create.xaml", empty);
        }

        [Fact]
        public void DoneOnASecondaryTilePinsItAtItsLaunchPageThenUpdatesIt()
        {
            // The first "done" pins the tile and the second updates it. Only the second reports an
            // update, and the tile is never pinned twice.
            var output = Run("start", "tap editSecondaryButton", "tap tileComp2", "type frontTitleBox Two", "type backContentBox two back",
                "appbar done", "appbar done", "tiles");

            Assert.Contains("[tile 1] /TileTwoPage.xaml; title \"Two\"; back title \"\"; back content \"two back\"", output);
            Assert.Single(Regex.Matches(output, "your tile is now updated"));
            Assert.DoesNotContain("[tile 2]", output);
        }

        [Fact]
        public void ClearAllResetsTheMainTileAndUnpinsASecondaryTileUnlessCancelled()
        {
            var output = Run("start", "tap editMainButton", "tap chooseImageButtonFront", Red, "type frontTitleBox Title", "appbar done", "cancel",
                "appbar clear all", "cancel", "tiles", "appbar clear all", "ok", "screen", "tiles");

            Assert.Contains("[tile 0] /MainPage.xaml; title \"Title\"", output);
            Assert.Contains("[tile 0] /MainPage.xaml; title \"\"", output);
            // After clear all, the main tile is listed without its rendered front image.
            Assert.Single(Regex.Matches(output, "front isostore:/shared/shellcontent/frontImageRender0"));
            Assert.Contains("frontSelection: rectangle", LastScreen(output));
            Assert.Equal("", Setting("frontTitle0"));
            Assert.Equal("False", Setting("frontImageChoosen0"));

            output = Run("start", "tap editSecondaryButton", "tap tileComp2", "type frontTitleBox Two", "appbar web link", "type urlBox example.com", "tap okUrl",
                "appbar done", "appbar clear all", "cancel", "tiles", "appbar clear all", "ok", "tiles");

            // The tile is still listed after the cancelled clear all and gone after the confirmed
            // one, so it appears only once.
            Assert.Single(Regex.Matches(output, "\\[tile 1\\] /TileTwoPage.xaml"));
            Assert.Equal("", Setting("urlTile2"));
            Assert.Equal("", Setting("frontTitle2"));
        }

        [Fact]
        public void WebLinkIsStoredShownAndDeletedOnSecondaryTilesOnly()
        {
            // The whole rest of the line after the box name is typed, space included. The box
            // keeps "example.com", so the space is dropped.
            var output = Run("start", "tap editSecondaryButton", "tap fileComp4", "appbar web link", "type urlBox exa mple.com", "screen",
                "tap okUrl", "screen", "appbar web link", "tap clearUrlButton", "cancel", "tap clearUrlButton", "ok", "screen");

            var screens = Regex.Split(output, @"(?=\[screen\])").Skip(1).ToArray();
            Assert.Contains("urlBox: text box \"example.com\"", screens[0]);
            Assert.Contains("urlIndicatorGrid", screens[1]);
            Assert.DoesNotContain("urlPopup", screens[1]);
            // Deleting the link asks for confirmation every time, including after a cancel.
            Assert.Equal(2, Regex.Matches(output, "delete the URL link").Count);
            Assert.DoesNotContain("urlIndicatorGrid", screens[2]);
            Assert.Equal("", Setting("urlTile4"));

            // Emptying the box and pressing OK removes a stored link, just as the delete button
            // does.
            output = Run("start", "tap editSecondaryButton", "tap fileComp4", "appbar web link", "type urlBox a.example", "tap okUrl",
                "appbar web link", "clear urlBox", "tap okUrl", "screen");
            Assert.Equal("", Setting("urlTile4"));
            Assert.DoesNotContain("urlIndicatorGrid", LastScreen(output));

            output = Run("start", "tap editMainButton", "appbar web link", "screen");
            Assert.Contains("[message] Warning!: sorry, you can't assign a Url link to the Main Tile", output);
            Assert.DoesNotContain("urlPopup", LastScreen(output));
        }

        [Fact]
        public void HelpBackMenuItemAndMessageDismiss()
        {
            var output = Run("start", "tap editSecondaryButton", "tap tileComp1", "tap okDismiss", "screen", "appbar help", "appbar back", "screen");

            // Only the start of the first screen is checked, enough to see that the message grid
            // was dismissed.
            Assert.DoesNotContain("messageGrid", output.Substring(output.IndexOf("[screen]"), 200));
            Assert.Contains("[message] help: to edit the tile", output);
            Assert.Contains("[screen] /tileSelection.xaml", LastScreen(output));
        }

        [Fact]
        public void TileListShowsPinnedSlotsResetsTheOthersAndOpensTheTappedSlot()
        {
            // Slot 5 is pinned with "done"; slot 3 is edited but left without "done", so going
            // back resets its texts.
            var output = Run("start", "tap editSecondaryButton", "tap fileComp5", "tap chooseImageButtonFront", Green, "type frontTitleBox Five",
                "appbar done", "back", "tap tileComp3", "type frontTitleBox Three", "back", "screen", "tap secondary0");

            var screen = LastScreen(output);
            Assert.Contains("frontPreTextTile5: \"Five\"", screen);
            Assert.Contains("tile5: image 173x173", screen);
            Assert.Contains("frontPreTextTile3: \"Secondary Tile 3\"", screen);
            Assert.Equal("", Setting("frontTitle3"));
            // Slot index 0 in the list stands for tile 1.
            Assert.Equal(1, MainPage.tileSelected);
        }

        [Fact]
        public void SecondaryTileOpensItsEditorOrItsWebLink()
        {
            // "open 1" is the first pinned secondary tile (slot 2), which opens the editor; "open
            // 2" is slot 3, whose web link opens the browser.
            var output = Run("start", "tap editSecondaryButton", "tap tileComp2", "appbar done", "back",
                "tap tileComp3", "appbar web link", "type urlBox example.com", "tap okUrl", "appbar done",
                "open 1", "screen", "back", "open 2");

            var launched = output.Substring(output.IndexOf("[screen]"));
            Assert.StartsWith("[screen] /edit-create.xaml", launched);
            Assert.Equal(2, MainPage.tileSelected);
            // The app quits once before the browser opens, when "back" leaves the editor opened
            // from the tile.
            Assert.Contains("[the app closed: unhandled QuitException", launched.Substring(0, launched.IndexOf("[browser]")));
            Assert.Contains("[browser] opens http://example.com", launched);
            // Opening the web link tile ends with the app quitting, and nothing follows except the
            // phone turning off.
            Assert.EndsWith("[the app closed: unhandled QuitException: Exception of type 'WindowsPhoneApplication1.App+QuitException' was thrown.]\n[the phone is off]", launched.Trim().Replace("\r", ""));
        }

        [Fact]
        public void ResumingLoadsTheViewModel()
        {
            // Clears the private static view model between the two taps, as if the app came back
            // without it; App.ViewModel must then load it again.
            Action forget = () => typeof(App).GetField("viewModel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            Run("start", "tap editMainButton", forget, "tap chooseImageButtonFront", "cancel");

            Assert.True(App.ViewModel.IsDataLoaded);
        }

        /// <summary>
        /// A tolerance of 40 per channel, since JPEG storage shifts colours slightly.
        /// </summary>
        static bool Near(SKColor a, SKColor b) => Math.Abs(a.Red - b.Red) < 40 && Math.Abs(a.Green - b.Green) < 40 && Math.Abs(a.Blue - b.Blue) < 40;
    }
}
