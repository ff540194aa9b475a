/*
 * Posts work to the app's main (UI) thread, where UIKit's views may be changed.
 */
using System;
using Foundation;
namespace Shared
{
    public static class Application
    {
        static readonly NSObject mMainThreadInvoker = new NSObject();

        /// <summary>
        /// Queues the action for the main thread and returns at once.
        /// </summary>
        public static void RunOnMainThread(Action action)
        {
            mMainThreadInvoker.BeginInvokeOnMainThread(action);
        }
    }
}
