/*
 * Checks UI panels through scripted calls. It covers the dock buttons that show, bring forward and
 * hide the flat and 3D windows, tracked through GlobalControls' active window, and the side bar
 * that widens while a tab is on. It also covers the tutorial and onboarding screens with the
 * firstTime key, and selection in the file browser. Steps wait where a panel changes over time
 * before its printed state is read.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class UiTests
    {
        [Fact]
        public void DockOpensToTheFrontBringsAWindowForwardAndHidesTheFrontOne()
        {
            App.Start();
            // Path of the save window's controller, reused for its buttons and its state.
            const string save = "GlobalControls.saveWindow.WindowController";
            Assert.Equal("none", App.Print("GlobalControls.activeWindow"));
            // With no window open, docking opens the save window at the front.
            App.Run($"call {save}.DockButton\nwait 1");
            Assert.Equal("Save Window", App.Print("GlobalControls.activeWindow"));
            Assert.Equal("True", App.Print(save + ".IsFront"));
            // While help is on, the help panel is the last child, drawn over its siblings; turned
            // off, it moves to the first place.
            App.Run($"call {save}.HelpButton true");
            Assert.Equal("Save Window Help", App.Print($"{save}.{int.Parse(App.Print(save + ".transform.childCount")) - 1}"));
            App.Run($"call {save}.HelpButton false");
            Assert.Equal("Save Window Help", App.Print($"{save}.0"));
            Assert.Equal("(0.0, 0.0, 0.0)", App.Print(save + ".transform.position"));
            // A pointer move of (40, 20) moves the window by (20, 10).
            App.Run($"mouse 100 100 down\nmouse 140 120 move\ncall {save}.OnDrag\nmouse 140 120 up");
            Assert.Equal("(20.0, 10.0, 0.0)", App.Print(save + ".transform.position"));

            // Opening the import window takes the front; the save window's dock button then brings
            // it forward again within 0.1 s.
            App.Run("call GlobalControls.importWindow.DockButton\nwait 1");
            Assert.Equal("Import Window", App.Print("GlobalControls.activeWindow"));
            Assert.Equal("False", App.Print(save + ".IsFront"));
            App.Run($"call {save}.DockButton\nwait 0.1");
            Assert.Equal("Save Window", App.Print("GlobalControls.activeWindow"));
            Assert.Equal("True", App.Print(save + ".active"));

            // Docking the front window hides it: it turns inactive, moves to y = -2000, and the
            // import window becomes active.
            App.Run($"call {save}.DockButton\nwait 1");
            Assert.Equal("Import Window", App.Print("GlobalControls.activeWindow"));
            Assert.Equal("False", App.Print(save + ".active"));
            Assert.Equal("(0.0, -2000.0, 0.0)", App.Print(save + ".transform.position"));

            const string w3d = "GlobalControls.importWindow3D";
            // While its title bar is held, the 3D window is parented to the main camera; once
            // released and docked, it goes back under the work area.
            App.Run($"call {w3d}.DockButton\nwait 1\ncall {w3d}.TitleBarDown");
            Assert.Equal("Main Camera", App.Print(w3d + ".transform.parent"));
            App.Run($"call {w3d}.HelpButton true");
            Assert.Equal("Window 3D Help", App.Print(w3d + ".helpInfo"));
            App.Run($"call {w3d}.TitleBarUp\ncall {w3d}.DockButton\nwait 1");
            Assert.Equal("Work Area", App.Print(w3d + ".transform.parent"));
            Assert.Equal("(0.0, -20.0, 0.0)", App.Print(w3d + ".transform.position"));
            Assert.Equal("False", App.Print(w3d + ".IsFront"));
            // Its canvas is ordered by hundredths of its distance to the camera (22.36).
            Assert.Equal("2236", App.Print(w3d + ".0.Canvas.sortingOrder"));
            // Hidden to the back and shown there, it hides again with no window below it.
            App.Run($"call {w3d}.DockButton\nwait 1\ncall {w3d}.DockButton\nwait 1");
            Assert.Equal("False", App.Print(w3d + ".active"));
            Assert.Equal("none", App.Print("GlobalControls.activeWindow"));
            // Unlike the flat window, it keeps its place at (0, -20, 0) when hidden.
            Assert.Equal("(0.0, -20.0, 0.0)", App.Print(w3d + ".transform.position"));
        }

        [Fact]
        public void SideBarWidensWhileATabIsOnAndNarrowsWhenNoneIs()
        {
            App.Start();
            const string tab = "TimelineExpandWindow.togGroup.0.Toggle";
            // A tab turned on widens the bar to 140 within a second; turned off, the bar goes back
            // to 0.
            App.Run($"set {tab} true\nwait 1");
            Assert.Equal("(140.0, 0.0)", App.Print("TimelineExpandWindow.rt.sizeDelta"));
            App.Run($"set {tab} false\nwait 1");
            Assert.Equal("(0.0, 0.0)", App.Print("TimelineExpandWindow.rt.sizeDelta"));
            // Turned off before it has opened, it narrows again.
            App.Run($"set {tab} true\nset {tab} false\nwait 1");
            Assert.Equal("(0.0, 0.0)", App.Print("TimelineExpandWindow.rt.sizeDelta"));
        }

        [Fact]
        public void TutorialShowsOnTheFirstStartOnlyAndOnReload()
        {
            App.Start();
            // The tutorial is the listener's first child: shown on the first start, hidden after a
            // restart and shown again by reload.
            Assert.Equal("Tutorial", App.Print("OnBoardingListener.0"));
            App.Restart();
            Assert.Equal("Tutorial (inactive)", App.Print("OnBoardingListener.0"));
            App.Run("call OnBoardingListener.OnBoardReload");
            Assert.Equal("Tutorial", App.Print("OnBoardingListener.0"));
        }

        [Fact]
        public void OnboardingStepsThroughItsScreensAndCloses()
        {
            App.Start();
            // The key is deleted so that the final assert shows that finishing the onboarding sets
            // it.
            PlayerPrefs.DeleteKey("firstTime");
            // Each switch shows screen i and hides screen i - 1, for screens 2 to 5.
            for (int i = 2; i <= 5; i++)
            {
                App.Run("call OnBoardingManager.Onboardswitch");
                Assert.Equal($"Screen {i}", App.Print($"OnBoardingManager.screen{i}"));
                Assert.Equal($"Screen {i - 1} (inactive)", App.Print($"OnBoardingManager.screen{i - 1}"));
            }
            // A switch past screen 5 closes the tutorial and resets the screen count to 0.
            App.Run("call OnBoardingManager.Onboardswitch");
            Assert.Equal("Tutorial (inactive)", App.Print("OnBoardingListener.0"));
            Assert.Equal("0", App.Print("OnBoardingManager.screenNum"));
            Assert.True(PlayerPrefs.HasKey("firstTime"));

            // Onboard has three pages: the first labels its button Okay and hides Back, the second
            // shows Next, and the last shows Done!. Extra Back calls on the first page keep it
            // there, and Next on the last page closes it.
            App.Run("call Onboard.Next");
            Assert.Equal("Next", App.Print("Onboard.nextBut.0.Text"));
            Assert.Equal("Back Button", App.Print("Onboard.backBut"));
            App.Run("call Onboard.Next");
            Assert.Equal("Done!", App.Print("Onboard.nextBut.0.Text"));
            App.Run("call Onboard.Back\ncall Onboard.Back\ncall Onboard.Back");
            Assert.Equal("Okay", App.Print("Onboard.nextBut.0.Text"));
            Assert.Equal("Back Button (inactive)", App.Print("Onboard.backBut"));
            App.Run("call Onboard.Next\ncall Onboard.Next\ncall Onboard.Next");
            Assert.Equal("Onboard (inactive)", App.Print("Onboard.gameObject"));
        }

        [Fact]
        public void BrowserSelectionHighlightsOneEntryAndOffersOkayForFiles()
        {
            App.Start();
            string projects = System.IO.Path.Combine(App.Data, "Projects");
            // Two empty files in the projects folder give the browser file entries to select
            // beside the AutoSaved folder.
            System.IO.File.WriteAllText(System.IO.Path.Combine(projects, "song.vbm"), "");
            System.IO.File.WriteAllText(System.IO.Path.Combine(projects, "take.wav"), "");
            App.Run("set GlobalControls.fileDrop \"Open Project\"\nset GlobalControls.importDrop 1");
            const string content = "GlobalControls.f.content";
            string Color(int i) => App.Print($"{content}.{i}.Image.color");
            // The highlight colours are read from the select manager, so the asserts don't depend
            // on their values.
            string selected = App.Print(content + ".SelectManager.selected"), unselected = App.Print(content + ".SelectManager.unselected");
            Assert.Equal("AutoSaved", App.Print(content + ".1.name"));
            string Tap(int i) => $"call {content}.{i}.Button.onClick.Invoke";
            // Tapping entry 3 gives it the selected colour, shows Okay and sets the action to
            // Import sample; its panel appears between 0.3 and 0.4 s after the tap.
            App.Run(Tap(3) + "\nwait 0.3");
            Assert.Equal(selected, Color(3));
            Assert.Equal("Okay Button", App.Print(content + ".SelectManager.okayButton"));
            Assert.Equal("1: Choose action | Import sample | Open project", App.Print("GlobalControls.importDrop"));
            Assert.Equal("File Panel (inactive)", App.Print(content + ".3.ObjectAppear.someObject"));
            App.Run("wait 0.1");
            Assert.Equal("File Panel", App.Print(content + ".3.ObjectAppear.someObject"));
            // Tapping entry 2 sets the action to Open project and clears entry 3's highlight;
            // tapping it again deselects it and hides Okay.
            App.Run(Tap(2));
            Assert.Equal("2: Choose action | Import sample | Open project", App.Print("GlobalControls.importDrop"));
            Assert.Equal(unselected, Color(3));
            App.Run(Tap(2));
            Assert.Equal(unselected, Color(2));
            Assert.Equal("Okay Button (inactive)", App.Print(content + ".SelectManager.okayButton"));
            // Selecting the AutoSaved folder highlights it but brings no Okay button.
            App.Run($"call {content}.SelectManager.SetSelected {content}.1.transform");
            Assert.Equal(selected, Color(1));
            Assert.Equal("Okay Button (inactive)", App.Print(content + ".SelectManager.okayButton"));
            Assert.Equal("False", App.Print(content + ".3.Button.interactable"));
        }
    }
}
