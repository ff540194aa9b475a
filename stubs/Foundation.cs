/*
 * Stand-in for iOS's Foundation, which can't run here. NSRunLoop.Main is the main run loop: the
 * thread that calls RunUntil is the main thread, and until the date it runs the actions posted by
 * NSObject.BeginInvokeOnMainThread in order, then draws every view that asked for it with
 * SetNeedsDisplay.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UIKit;
namespace Foundation
{
    public class NSObject
    {
        /// <summary>
        /// Queues the action for the main run loop and returns at once.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action)
        {
            NSRunLoop.Main.Post(action, null);
        }
    }

    public class NSSet
    {
        NSObject[] mObjects;
        public NSSet(params NSObject[] objects)
        {
            mObjects = objects;
        }
        public NSObject AnyObject => mObjects.Length > 0 ? mObjects[0] : null;
    }

    public class NSDate
    {
        internal DateTime mTime;
        public static NSDate FromTimeIntervalSinceNow(double seconds)
        {
            return new NSDate { mTime = DateTime.UtcNow.AddSeconds(seconds) };
        }
    }

    public class NSRunLoop
    {
        public static NSRunLoop Main { get; } = new NSRunLoop();
        readonly Queue<Action> mActions = new Queue<Action>();
        readonly List<UIView> mViewsToDraw = new List<UIView>();

        /// <summary>
        /// Queues an action, or a view to draw, and wakes the loop.
        /// </summary>
        internal void Post(Action action, UIView view)
        {
            lock (mActions)
            {
                if (action != null) mActions.Enqueue(action);
                if (view != null && !mViewsToDraw.Contains(view)) mViewsToDraw.Add(view);
                Monitor.PulseAll(mActions);
            }
        }

        public void RunUntil(NSDate date)
        {
            while (true)
            {
                Action[] actions;
                UIView[] views;
                lock (mActions)
                {
                    while (mActions.Count == 0 && mViewsToDraw.Count == 0)
                    {
                        TimeSpan left = date.mTime - DateTime.UtcNow;
                        if (left <= TimeSpan.Zero) return;
                        Monitor.Wait(mActions, left);
                    }
                    if (DateTime.UtcNow >= date.mTime) return;
                    actions = mActions.ToArray();
                    mActions.Clear();
                }
                foreach (Action action in actions) action();
                lock (mActions)
                {
                    views = mViewsToDraw.ToArray();
                    mViewsToDraw.Clear();
                }
                foreach (UIView view in views) view.DrawNow();
            }
        }
    }
}
