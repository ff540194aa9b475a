/*
 * Paints a top-to-bottom linear gradient over the wrapper's rectangle and forwards touches on it
 * back to the wrapper. GradientMaskView owns a nested GradientButton as its platform view. It
 * turns its uint color list into CGColors, keeps the native frame matched to its X/Y/Width/Height,
 * and passes visibility through. The button redraws whenever its colors or visibility change and
 * stops painting while hidden.
 */
using UIKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
namespace Shared
{
    public class GradientMaskView : View
    {
        /// <summary>
        /// Typed view of the base uiView. The getter returns null if uiView holds anything other
        /// than a GradientButton.
        /// </summary>
        GradientButton mGradientButton { get => uiView as GradientButton; set => uiView = value; }
        public GradientMaskView()
        {
            // The button must exist before the colors are applied, because SetGradientColors
            // writes straight into it.
            mGradientButton = new GradientButton(this);
            SetGradientColors(mGradientColors);
        }

        /// <summary>
        /// Pushes all four coordinates at once, so changing any one of X, Y, Width or Height
        /// resyncs the whole native frame.
        /// </summary>
        void RefreshFrame()
        {
            mGradientButton.InitWithFrameArc(new CGRect(X, Y, Width, Height));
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

        public bool IsShow { get => mGradientButton.IsShow; set => mGradientButton.IsShow = value; }

        /// <summary>
        /// Default stops, spread evenly from top to bottom because the gradient is built without
        /// explicit locations.
        /// </summary>
        uint[] mGradientColors = { 0x00000000, 0x40000000, 0x80000000, 0xCC000000 };
        public uint[] GradientColors { get => mGradientColors; set { mGradientColors = value; SetGradientColors(mGradientColors); } }

        void SetGradientColors(uint[] colors)
        {
            // A null or empty list is ignored and the previous colors stay, so right after
            // construction that leaves the button's single clear color.
            if (colors == null || colors.Length == 0) return;
            CGColor[] cgColors = new CGColor[colors.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                cgColors[i] = RENVETOUtils.GetUIColorWithUint(colors[i]).CGColor;
            }
            mGradientButton.GradientColors = cgColors;
        }

        public class GradientButton : UIView
        {
            /// <summary>
            /// Weak, so the native view does not keep its wrapper alive while the wrapper holds it
            /// through uiView.
            /// </summary>
            [Weak] View view;

            public void InitWithFrameArc(CGRect mCGRect)
            {
                Frame = mCGRect;
            }
            bool isShow = true;
            public CGColor[] mGradientColors = {
                UIColor.Clear.CGColor};
            public GradientButton(View view)
            {
                this.view = view;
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
            /// Paints nothing while hidden. The IsShow setter requests a redraw, so toggling clears
            /// or restores the gradient.
            /// </summary>
            public override void Draw(CGRect rect)
            {
                base.Draw(rect);
                if (isShow)
                {
                    CGContext context = UIGraphics.GetCurrentContext();
                    DrawWithGradient(context, rect);
                    context.RestoreState();
                }
            }

            void DrawWithGradient(CGContext ctx, CGRect rect)
            {
                CGColorSpace colorSpace = CGColorSpace.CreateDeviceRGB();
                // Creates a gradient with one stop per CGColor; the color space is only needed to
                // build it, so it is released straight after.
                CGGradient gradient = new CGGradient(colorSpace, mGradientColors);
                colorSpace.Dispose();
                ctx.AddRect(rect);
                ctx.Clip();
                // The start and end points share the same x, so the gradient varies only
                // vertically: rect.Top gets the first color and rect.Bottom the last.
                ctx.DrawLinearGradient(gradient, new CGPoint(rect.X, rect.Top), new CGPoint(rect.X, rect.Bottom), CGGradientDrawingOptions.None);
                gradient.Dispose();
                ctx.RestoreState();
                ctx.SaveState();
            }
            public CGColor[] GradientColors
            {
                get => mGradientColors; set
                {
                    mGradientColors = value;
                    SetNeedsDisplay();
                }
            }
            public override void TouchesBegan(NSSet touches, UIEvent evt)
            {
                // Forwards only one touch from the set, in this view's own coordinates, tagged as
                // Down; the other three overrides differ only in the action sent.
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
