/*
 * Stand-in for iOS's UIKit, which can't run here. A view that calls SetNeedsDisplay is drawn by
 * the main run loop (Foundation's NSRunLoop.Main) into a fresh recording CGContext, which the view
 * keeps as LastDraw. A UITouch is made at a point in window coordinates.
 */
using System;
using CoreGraphics;
using Foundation;
namespace UIKit
{
    public class UIView : NSObject
    {
        public CGRect Frame { get; set; }
        public UIColor BackgroundColor { get; set; }

        /// <summary>
        /// What the last draw recorded; null before the first.
        /// </summary>
        public CGContext LastDraw { get; private set; }

        public void SetNeedsDisplay()
        {
            NSRunLoop.Main.Post(null, this);
        }

        /// <summary>
        /// Called by the run loop: draws over the bounds, origin 0,0 and the frame's size.
        /// </summary>
        internal void DrawNow()
        {
            CGContext context = new CGContext();
            UIGraphics.mCurrentContext = context;
            try
            {
                Draw(new CGRect(0, 0, Frame.Width, Frame.Height));
            }
            finally
            {
                UIGraphics.mCurrentContext = null;
            }
            LastDraw = context;
        }

        public virtual void Draw(CGRect rect)
        {
        }
        public virtual void TouchesBegan(NSSet touches, UIEvent evt)
        {
        }
        public virtual void TouchesMoved(NSSet touches, UIEvent evt)
        {
        }
        public virtual void TouchesEnded(NSSet touches, UIEvent evt)
        {
        }
        public virtual void TouchesCancelled(NSSet touches, UIEvent evt)
        {
        }
    }

    public class UIColor
    {
        public CGColor CGColor { get; }
        UIColor(CGColor color)
        {
            CGColor = color;
        }
        public static UIColor FromRGBA(byte red, byte green, byte blue, byte alpha)
        {
            return new UIColor(new CGColor(red / 255.0, green / 255.0, blue / 255.0, alpha / 255.0));
        }
        public static UIColor Clear { get; } = FromRGBA(0, 0, 0, 0);
        public static UIColor Gray { get; } = new UIColor(new CGColor(0.5, 0.5, 0.5, 1));
        public static UIColor White { get; } = FromRGBA(255, 255, 255, 255);

        /// <summary>
        /// Sets this colour for the drawing in the current context.
        /// </summary>
        public void SetColor()
        {
            UIGraphics.GetCurrentContext()?.Record(nameof(SetColor), CGColor);
        }
        public override string ToString() => CGColor.ToString();
    }

    public static class UIGraphics
    {
        [ThreadStatic] internal static CGContext mCurrentContext;
        public static CGContext GetCurrentContext() => mCurrentContext;
    }

    public class UITouch : NSObject
    {
        CGPoint mWindowLocation;
        public UITouch(CGPoint windowLocation)
        {
            mWindowLocation = windowLocation;
        }

        /// <summary>
        /// The point in the view's own coordinates: the window point less the view's Frame origin.
        /// </summary>
        public CGPoint LocationInView(UIView view)
        {
            return new CGPoint(mWindowLocation.X - view.Frame.X, mWindowLocation.Y - view.Frame.Y);
        }
    }

    public class UIEvent
    {
    }
}
