/*
 * Base of the controls: holds the control's native UIView and its X/Y/Width/Height, which the
 * controls override to keep the native frame matched. The native view reports each touch through
 * TouchEvent, which hands it on to the program through the Touched event.
 */
using System;
using UIKit;
using CoreGraphics;
namespace Shared
{
    public enum EventActions
    {
        Down,
        Move,
        Up,
        Cancel
    }

    public class View
    {
        /// <summary>
        /// The control's native view, for the host to place in its view tree.
        /// </summary>
        public UIView uiView { get; set; }
        public virtual int X { get; set; }
        public virtual int Y { get; set; }
        public virtual int Width { get; set; }
        public virtual int Height { get; set; }

        /// <summary>
        /// Raised for each touch on the native view, with its action and its point in the native
        /// view's own coordinates.
        /// </summary>
        public event Action<EventActions, CGPoint> Touched;
        public void TouchEvent(EventActions action, CGPoint point)
        {
            Touched?.Invoke(action, point);
        }
    }
}
