/*
 * Animates a circular loading arc: a background thread raises a progress fraction by 0.01 per step
 * and posts each value to the main thread. There ProgressLoadingView clamps the value and redraws
 * an arc whose sweep is proportional to it. The wrapper and its worker share the IsStartLoading
 * flag, which lets EndLoading stop a run early. StartLoading always ends any previous run first.
 * The loading background color is applied only while a run is active, and it is cleared whether
 * the run finishes or is stopped.
 */
using System;
using UIKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
using System.Threading;
namespace Shared
{
    public class ProgressLoading : View
    {
        ProgressLoadingView mProgressLoadingView { get => uiView as ProgressLoadingView; set => uiView = value; }

        public ProgressLoading()
        {
            // The view is created before LoadingBackgroundColor is set, but that setter only
            // stores the color; StartLoading applies it.
            mProgressLoadingView = new ProgressLoadingView(this);
            LoadingBackgroundColor = 0x30696969;
        }

        Thread mLoadingThread;
        bool IsStartLoading;
        UIColor mLoadingBackgroundColor = UIColor.Gray;
        public void StartLoading(int mTime = 3000)
        {
            // Durations under one second are raised to 1000 ms, so the sleep per step is at least
            // 10 ms.
            if (mTime < 1000) mTime = 1000;
            EndLoading();
            mProgressLoadingView.BackgroundColor = mLoadingBackgroundColor;
            float progress = 0f;
            // Sleep per step in ms: 3000 ms gives 30 ms. About a hundred 0.01 steps then make the
            // run last roughly the requested time.
            int sleepPerStep = (int)(mTime * 0.01f);
            mLoadingThread = new Thread(new ParameterizedThreadStart((obj) =>
            {
                try
                {
                    // Set inside the worker, and the loop stops as soon as EndLoading clears it.
                    IsStartLoading = true;
                    while (progress <= 1f && IsStartLoading)
                    {
                        progress += 0.01f;
                        // Progress triggers a UIKit redraw, so it is set on the main thread rather
                        // than the worker.
                        Application.RunOnMainThread(new Action(() =>
                        {
                            Progress = progress;
                        }));
                        Thread.Sleep(sleepPerStep);
                    }
                }
                catch { }
                finally
                {
                    // Runs on both normal completion and early stop, so the arc and the background
                    // are reset either way, but not once StartLoading has replaced this run: the
                    // check runs on the main thread, where StartLoading sets the new thread.
                    Thread run = Thread.CurrentThread;
                    Application.RunOnMainThread(new Action(() =>
                    {
                        if (mLoadingThread != run) return;
                        IsStartLoading = false;
                        Progress = 0f;
                        mProgressLoadingView.BackgroundColor = UIColor.Clear;
                    }));

                }
            }));
            mLoadingThread.Start();
        }

        /// <summary>
        /// Safe to call with no run active: the null-conditional skips Abort, and the visuals are
        /// reset directly on the caller's thread.
        /// </summary>
        public void EndLoading()
        {
            IsStartLoading = false;
            mLoadingThread?.Abort();
            Progress = 0f;
            mProgressLoadingView.BackgroundColor = UIColor.Clear;
        }

        void RefreshFrame()
        {
            mProgressLoadingView.InitWithFrameArc(new CGRect(X, Y, Width, Height));
        }
        public override int Width
        {
            get => base.Width;
            set
            {
                base.Width = value;
                RefreshFrame();
            }
        }
        public override int Height
        {
            get => base.Height;
            set
            {
                base.Height = value;
                RefreshFrame();
            }
        }

        public override int X
        {
            get => base.X;
            set
            {
                base.X = value;
                RefreshFrame();
            }
        }
        public override int Y
        {
            get => base.Y;
            set
            {
                base.Y = value;
                RefreshFrame();
            }
        }
        public float Progress { get => mProgressLoadingView.Progress; set => mProgressLoadingView.Progress = value; }
        /// <summary>
        /// The getter truncates the nfloat to int. The setter does not request a redraw, so a new
        /// width or radius shows on the next draw.
        /// </summary>
        public int ProgressWidth { get => (int)mProgressLoadingView.ProgressWidth; set => mProgressLoadingView.ProgressWidth = value; }
        public int ProgressRadius { get => (int)mProgressLoadingView.Radius; set => mProgressLoadingView.Radius = value; }
        /// <summary>
        /// Write-only; stores the converted color and redraws at once.
        /// </summary>
        public uint ProgressBarColor
        {
            set
            {
                mProgressLoadingView.mProgressBarColor = RENVETOUtils.GetUIColorWithUint(value);
                mProgressLoadingView.SetNeedsDisplay();
            }
        }
        /// <summary>
        /// Stored only; it takes effect at the next StartLoading.
        /// </summary>
        public uint LoadingBackgroundColor { set { mLoadingBackgroundColor=RENVETOUtils.GetUIColorWithUint(value);} }

        public class ProgressLoadingView : UIView
        {
            [Weak] View view;

            private float mProgress;
            public UIColor mProgressBarColor = UIColor.White;
            public nfloat ProgressWidth = 3;
            public nfloat Radius = 15;
            /// <summary>
            /// Minus a quarter turn, so the arc starts a quarter turn before angle zero.
            /// </summary>
            public nfloat StartAngle = (nfloat)(-(Math.PI / 2));
            bool isShow = true;
            public void InitWithFrameArc(CGRect mCGRect)
            {
                Frame = mCGRect;
            }
            public ProgressLoadingView(View view)
            {
                this.view = view;
            }
            public override void Draw(CGRect rect)
            {
                base.Draw(rect);
                // isShow defaults to true, so the arc is normally drawn at every redraw.
                if (isShow || mProgress > 0)
                {
                    CGContext context = UIGraphics.GetCurrentContext();
                    nfloat x = rect.Size.Width * 0.5f;
                    nfloat y = rect.Size.Height * 0.5f;
                    mProgressBarColor.SetColor();
                    context.SetLineWidth(ProgressWidth);
                    context.SetLineCap(CGLineCap.Round);
                    // The sweep is the progress times a full turn. For example, progress 0.5 gives
                    // an end angle of -π/2 + π = π/2, which is half a circle.
                    nfloat endAngle = (nfloat)(StartAngle + mProgress * Math.PI * 2);
                    context.AddArc(x, y, Radius, StartAngle, endAngle, false);
                    context.StrokePath();
                    context.RestoreState();
                }
            }
            public bool IsShow
            {
                get => isShow; set
                {
                    isShow = value;
                    SetNeedsDisplay();
                }
            }

            /// <summary>
            /// Clamps to 0..1, so a final worker value slightly above 1 is drawn as a full circle.
            /// </summary>
            public float Progress
            {
                get => mProgress; set
                {
                    if (value < 0) value = 0;
                    if (value > 1) value = 1;
                    mProgress = value;
                    SetNeedsDisplay();
                }
            }
            public override void TouchesBegan(NSSet touches, UIEvent evt)
            {
                // Forwards one touch in local coordinates to the wrapper; the other overrides send
                // Move, Up and Cancel the same way.
                view?.TouchEvent(EventActions.Down, (touches.AnyObject as UITouch).LocationInView(this));
            }
            public override void TouchesMoved(NSSet touches, UIEvent evt)
            {
                view?.TouchEvent(EventActions.Move, (touches.AnyObject as UITouch).LocationInView(this));
            }
            public override void TouchesEnded(NSSet touches, UIEvent evt)
            {
                view?.TouchEvent(EventActions.Up, (touches.AnyObject as UITouch).LocationInView(this));
            }
            public override void TouchesCancelled(NSSet touches, UIEvent evt)
            {
                view?.TouchEvent(EventActions.Cancel, (touches.AnyObject as UITouch).LocationInView(this));
            }
        }
    }
}
