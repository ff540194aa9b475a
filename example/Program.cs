/*
 * The library's example: does a host app's part for both controls, running the main run loop of
 * the iOS stand-in, and prints what each control did.
 */
using System;
using Foundation;
using CoreGraphics;
using UIKit;
using Shared;
namespace Example
{
    class Program
    {
        /// <summary>
        /// Runs the stub's main loop on this thread until the time is up. Actions posted to the
        /// main thread and views that asked to be drawn are handled only inside this call, so
        /// nothing below is drawn or updated between these calls.
        /// </summary>
        static void RunLoop(double seconds)
        {
            NSRunLoop.Main.RunUntil(NSDate.FromTimeIntervalSinceNow(seconds));
        }

        /// <summary>
        /// LastDraw is null until the run loop has drawn the view once, so this must follow at
        /// least one RunLoop after the control was made.
        /// </summary>
        static void PrintDraw(string title, UIView view)
        {
            Console.WriteLine(title + ":");
            foreach (CGContextCall call in view.LastDraw.Calls) Console.WriteLine("  " + call);
        }

        /// <summary>
        /// Sends a touch of each kind at a window point to the native view, as the host would.
        /// </summary>
        static void Touch(View control, CGPoint windowPoint)
        {
            // Adds another handler on every call, so calling this twice for one control would
            // print each touch twice.
            control.Touched += (action, point) => Console.WriteLine($"  received {action} at {point}");
            // The touch holds a window point. The view gets it as that point less its frame
            // origin, so (30, 50) arrives as (20, 30) on the mask framed at (10, 20).
            NSSet touches = new NSSet(new UITouch(windowPoint));
            control.uiView.TouchesBegan(touches, new UIEvent());
            control.uiView.TouchesMoved(touches, new UIEvent());
            control.uiView.TouchesEnded(touches, new UIEvent());
            control.uiView.TouchesCancelled(touches, new UIEvent());
        }

        static void Main()
        {
            GradientMaskView mask = new GradientMaskView { X = 10, Y = 20, Width = 100, Height = 200 };
            Console.WriteLine("GradientMaskView frame: " + mask.uiView.Frame);
            mask.GradientColors = new uint[] { 0xFFFF0000, 0x8000FF00, 0x000000FF };
            // The new colours are drawn only when the run loop runs, not when the property is set.
            RunLoop(0.1);
            PrintDraw("Gradient drawn", mask.uiView);
            mask.GradientColors = new uint[0];
            RunLoop(0.1);
            PrintDraw("After an empty GradientColors, the colours stay", mask.uiView);
            mask.IsShow = false;
            RunLoop(0.1);
            // The tests expect a hidden mask to be redrawn with no recorded calls, so this prints
            // 0.
            Console.WriteLine($"Hidden: {mask.uiView.LastDraw.Calls.Count} calls drawn");
            mask.IsShow = true;
            RunLoop(0.1);
            Console.WriteLine($"Shown again: {mask.uiView.LastDraw.Calls.Count} calls drawn");
            Console.WriteLine("Touches on the gradient at window point (30, 50):");
            Touch(mask, new CGPoint(30, 50));

            ProgressLoading loading = new ProgressLoading { X = 0, Y = 0, Width = 60, Height = 60 };
            loading.ProgressWidth = 4;
            loading.ProgressRadius = 20;
            loading.ProgressBarColor = 0xFF00FF00;
            loading.LoadingBackgroundColor = 0x80000000;
            // The tests treat the time as milliseconds, so this run lasts about one second.
            // Progress and the background change only while the loop runs.
            loading.StartLoading(1000);
            for (int i = 0; i < 3; i++)
            {
                RunLoop(0.3);
                Console.WriteLine($"Loading: progress {loading.Progress:0.00}, background {loading.uiView.BackgroundColor}");
            }
            PrintDraw("Arc drawn", loading.uiView);
            // After 0.9 s and then 0.5 s more the one-second run has ended, so progress is back to
            // 0 and the background is clear.
            RunLoop(0.5);
            Console.WriteLine($"Run ended: progress {loading.Progress:0.00}, background {loading.uiView.BackgroundColor}");

            loading.StartLoading(1000);
            RunLoop(0.3);
            // Started 0.3 s into the first run. The tests expect the loading background to stay on
            // until the runs end.
            loading.StartLoading(1000);
            RunLoop(0.3);
            Console.WriteLine($"A second run started during the first: progress {loading.Progress:0.00}, background {loading.uiView.BackgroundColor}");
            loading.EndLoading();
            RunLoop(0.2);
            Console.WriteLine($"Stopped early by EndLoading: progress {loading.Progress:0.00}, background {loading.uiView.BackgroundColor}");
            Console.WriteLine("Touches on the loading arc at window point (30, 50):");
            // The loading view's frame origin is 0,0, so the point arrives unchanged as (30, 50).
            Touch(loading, new CGPoint(30, 50));
        }
    }
}
