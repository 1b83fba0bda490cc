/*
 * Runs actions on the application's UI dispatcher, either queued without waiting or awaited
 * through a Task.
 */
using System.Windows.Threading;

namespace MiriNo.Helpers
{
    /// <summary>
    /// 在界面线程上执行
    /// </summary>
    public static class DispatcherHelper
    {
        /// <summary>
        /// Returns at once, and exceptions from the action surface on the dispatcher, not to the
        /// caller.
        /// </summary>
        public static void UpdateOnUIThread(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
            => Application.Current.Dispatcher.BeginInvoke(action, priority);

        /// <summary>
        /// The Task completes once the action has run on the UI thread.
        /// </summary>
        public static Task UpdateOnUIThreadAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
            => Application.Current.Dispatcher.InvokeAsync(action, priority).Task;

        /// <summary>
        /// 等到异步操作本身完成
        /// </summary>
        public static Task UpdateOnUIThreadAsync(Func<Task> action, DispatcherPriority priority = DispatcherPriority.Normal)
            => Application.Current.Dispatcher.InvokeAsync(action, priority).Task.Unwrap();
    }
}
