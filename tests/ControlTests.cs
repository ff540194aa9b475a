/*
 * Tests of both controls, used as a program uses them: the test runs the main run loop of the iOS
 * stand-in and reads what the native views drew.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CoreGraphics;
using Foundation;
using Shared;
using UIKit;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
namespace Tests
{
    /// <summary>
    /// All tests share the one NSRunLoop.Main and its queues, so the assembly attribute runs them
    /// one at a time. Otherwise a draw or action posted by one test could be handled inside another
    /// test's RunLoop.
    /// </summary>
    public class ControlTests
    {
        static void RunLoop(double seconds)
        {
            NSRunLoop.Main.RunUntil(NSDate.FromTimeIntervalSinceNow(seconds));
        }

        /// <summary>
        /// Runs the loop until the condition holds, for at most the timeout.
        /// </summary>
        static void RunLoopUntil(Func<bool> condition, double timeoutSeconds = 5)
        {
            // Checks the condition between 20 ms runs of the loop, so it returns up to about 20 ms
            // after the condition holds. On timeout it returns quietly and leaves the failure to
            // the test's own assert.
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed.TotalSeconds < timeoutSeconds) RunLoop(0.02);
        }

        /// <summary>
        /// Background is compared by reference with the UIColor.Clear instance, because the stub
        /// UIColor does not override equality.
        /// </summary>
        static bool IsReset(ProgressLoading loading) => loading.Progress == 0 && loading.uiView.BackgroundColor == UIColor.Clear;

        static void AssertColour(CGColor colour, double red, double green, double blue, double alpha)
        {
            // FromRGBA divides each byte by 255, so the expected values are scaled the same way.
            // For example, 0xFF gives 1 and 0 gives 0.
            Assert.Equal(new[] { red / 255, green / 255, blue / 255, alpha / 255 }, colour.Components);
        }

        [Fact]
        public void GradientDrawsDefaultColoursVerticallyOverBoundsAtItsFrame()
        {
            GradientMaskView mask = new GradientMaskView { X = 5, Y = 6, Width = 40, Height = 80 };
            Assert.Equal(new CGRect(5, 6, 40, 80), mask.uiView.Frame);
            // The test asks for no draw, so the control must have requested one itself when it was
            // made.
            RunLoop(0.05);
            List<CGContextCall> calls = mask.uiView.LastDraw.Calls;
            Assert.Equal("AddRect", calls[0].Name);
            // Draws over the bounds: origin 0,0 with the frame's size, not the frame at (5, 6).
            Assert.Equal(new object[] { new CGRect(0, 0, 40, 80) }, calls[0].Args);
            Assert.Equal("Clip", calls[1].Name);
            Assert.Equal("DrawLinearGradient", calls[2].Name);
            Assert.Equal(new CGPoint(0, 0), calls[2].Args[0]);
            // The gradient is vertical, from the top of the bounds to its bottom at 0 + 80.
            Assert.Equal(new CGPoint(0, 80), calls[2].Args[1]);
            CGColor[] colours = (CGColor[])calls[2].Args[2];
            // Only the alphas of the four default colours are checked.
            Assert.Equal(new[] { 0.0, 0x40 / 255.0, 0x80 / 255.0, 0xCC / 255.0 }, colours.Select(c => c.Components[3]));
        }

        [Fact]
        public void GradientDrawsNewColoursAndKeepsThemForNullOrEmpty()
        {
            GradientMaskView mask = new GradientMaskView { Width = 10, Height = 10 };
            mask.GradientColors = new uint[] { 0xFF102030, 0x80405060 };
            // Null and empty arrays come after a real set, and one loop run draws only the final
            // state.
            mask.GradientColors = null;
            mask.GradientColors = new uint[0];
            RunLoop(0.05);
            CGColor[] colours = (CGColor[])mask.uiView.LastDraw.Calls[2].Args[2];
            Assert.Equal(2, colours.Length);
            // 0xFF102030 splits as alpha 0xFF, then red 0x10, green 0x20 and blue 0x30.
            AssertColour(colours[0], 0x10, 0x20, 0x30, 0xFF);
            AssertColour(colours[1], 0x40, 0x50, 0x60, 0x80);
        }

        [Fact]
        public void HiddenGradientDrawsNothingUntilShownAgain()
        {
            GradientMaskView mask = new GradientMaskView { Width = 10, Height = 10 };
            mask.IsShow = false;
            RunLoop(0.05);
            // Empty rather than null: the hidden view was drawn but recorded nothing.
            Assert.Empty(mask.uiView.LastDraw.Calls);
            mask.IsShow = true;
            RunLoop(0.05);
            Assert.NotEmpty(mask.uiView.LastDraw.Calls);
        }

        [Fact]
        public void EachTouchOnEitherControlReachesTheProgramWithItsActionAndLocalPoint()
        {
            foreach (View control in new View[] { new GradientMaskView { X = 10, Y = 20 }, new ProgressLoading { X = 10, Y = 20 } })
            {
                List<string> received = new List<string>();
                control.Touched += (action, point) => received.Add($"{action} {point}");
                NSSet touches = new NSSet(new UITouch(new CGPoint(15, 27)));
                control.uiView.TouchesBegan(touches, new UIEvent());
                control.uiView.TouchesMoved(touches, new UIEvent());
                control.uiView.TouchesEnded(touches, new UIEvent());
                control.uiView.TouchesCancelled(touches, new UIEvent());
                // Window (15, 27) less the frame origin (10, 20) gives (5, 7) for each of the four
                // actions, in call order.
                Assert.Equal(new[] { "Down (5, 7)", "Move (5, 7)", "Up (5, 7)", "Cancel (5, 7)" }, received);
            }
        }

        [Fact]
        public void LoadingRunRaisesProgressOnLoadingBackgroundThenResets()
        {
            ProgressLoading loading = new ProgressLoading { Width = 10, Height = 10 };
            loading.LoadingBackgroundColor = 0x80112233;
            loading.StartLoading(1000);
            // Waits for the run to pass 0.2, then checks that the loading background was applied
            // while it runs.
            RunLoopUntil(() => loading.Progress > 0.2);
            Assert.True(loading.Progress > 0.2);
            AssertColour(loading.uiView.BackgroundColor.CGColor, 0x11, 0x22, 0x33, 0x80);
            RunLoopUntil(() => IsReset(loading));
            Assert.True(IsReset(loading));
        }

        [Fact]
        public void EndLoadingStopsARunEarlyAndResets()
        {
            ProgressLoading loading = new ProgressLoading { Width = 10, Height = 10 };
            // A 3000 ms run is long enough that EndLoading lands well before its natural end.
            loading.StartLoading(3000);
            RunLoopUntil(() => loading.Progress > 0);
            loading.EndLoading();
            // Gives the loop time to handle anything posted by EndLoading before checking the
            // reset.
            RunLoop(0.2);
            Assert.True(IsReset(loading));
        }

        [Fact]
        public void ArcFollowsProgressAndTheBarSettingsAtItsFrame()
        {
            ProgressLoading loading = new ProgressLoading { X = 1, Y = 2, Width = 60, Height = 80 };
            Assert.Equal(new CGRect(1, 2, 60, 80), loading.uiView.Frame);
            loading.ProgressWidth = 4;
            loading.ProgressRadius = 20;
            loading.ProgressBarColor = 0xFF00FF00;
            // 0.5 gives an arc from -π/2 to -π/2 + 0.5 × 2π = π/2.
            loading.Progress = 0.5f;
            RunLoop(0.05);
            Assert.Equal(0.5f, loading.Progress);
            List<CGContextCall> calls = loading.uiView.LastDraw.Calls;
            // calls[0] is the SetColor record that UIColor.SetColor writes for the bar colour.
            AssertColour((CGColor)calls[0].Args[0], 0, 0xFF, 0, 0xFF);
            Assert.Equal(new object[] { 4.0 }, calls[1].Args);
            Assert.Equal(new object[] { CGLineCap.Round }, calls[2].Args);
            // The centre (30, 40) is half of 60 × 80 in bounds coordinates, ignoring the frame
            // origin (1, 2).
            Assert.Equal(new object[] { 30.0, 40.0, 20.0, -Math.PI / 2, Math.PI / 2, false }, calls[3].Args);
            Assert.Equal("StrokePath", calls[4].Name);
        }

        [Fact]
        public void SecondRunDuringTheFirstKeepsTheLoadingBackgroundUntilItEnds()
        {
            ProgressLoading loading = new ProgressLoading { Width = 10, Height = 10 };
            loading.StartLoading(1000);
            RunLoop(0.3);
            loading.StartLoading(1000);
            // At 0.6 s the first one-second run would still be going, so this only checks that
            // loading continues.
            RunLoop(0.3);
            Assert.True(loading.Progress > 0);
            Assert.NotSame(UIColor.Clear, loading.uiView.BackgroundColor);
            RunLoopUntil(() => IsReset(loading));
            Assert.True(IsReset(loading));
        }

        [Fact]
        public void ProgressClampsToZeroAndOne()
        {
            ProgressLoading loading = new ProgressLoading();
            loading.Progress = -0.5f;
            Assert.Equal(0f, loading.Progress);
            loading.Progress = 1.5f;
            Assert.Equal(1f, loading.Progress);
        }

        [Fact]
        public void StartLoadingRaisesShortTimesToOneSecond()
        {
            ProgressLoading loading = new ProgressLoading();
            Func<int, double> runSeconds = time =>
            {
                Stopwatch watch = Stopwatch.StartNew();
                loading.StartLoading(time);
                RunLoopUntil(() => loading.Progress > 0);
                RunLoopUntil(() => IsReset(loading));
                return watch.Elapsed.TotalSeconds;
            };
            double full = runSeconds(1000);
            // A 100 ms run raised to one second takes about as long as the 1000 ms run. Unraised,
            // the ratio would be near 0.1, and 0.6 leaves room for loop timing.
            Assert.True(runSeconds(100) / full > 0.6);
        }

        [Fact]
        public void EndLoadingWithNoRunResets()
        {
            ProgressLoading loading = new ProgressLoading();
            // Progress is set directly with no run started.
            loading.Progress = 0.4f;
            loading.EndLoading();
            Assert.True(IsReset(loading));
        }

        [Fact]
        public void UintColourTakesAlphaFromTheTopByte()
        {
            // Alpha comes from the top byte: 0x30696969 gives alpha 0x30 and 0x69 for each of red,
            // green and blue.
            AssertColour(RENVETOUtils.GetUIColorWithUint(0x30696969).CGColor, 0x69, 0x69, 0x69, 0x30);
        }
    }
}
