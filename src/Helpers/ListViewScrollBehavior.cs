/*
 * Watches a ListView's own ScrollViewer and calls a callback when the user moves up to the top. A
 * wheel-up also counts when the list cannot scroll. ScrollTo brings an item into view.
 */
using System.Windows.Input;

namespace MiriNo.Helpers;

/// <summary>
/// 消息列表滚动：滚到顶部时通知（加载更早的消息），并可滚动到指定消息
/// </summary>
public class ListViewScrollBehavior
{
    readonly ListView _listView;
    /// <summary>
    /// Unset until the first scroll event, so the wheel check does nothing before then.
    /// </summary>
    ScrollViewer? _viewer;

    public ListViewScrollBehavior(ListView listView, Action scrolledToTop)
    {
        _listView = listView;
        listView.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler((s, e) =>
        {
            // 只看列表自己的滚动条，不看消息内容里的
            if (e.OriginalSource is not ScrollViewer sv || sv.TemplatedParent != listView) return;
            _viewer = sv;
            if (e.VerticalOffset == 0 && e.VerticalChange < 0) scrolledToTop();
        }));
        // 内容不足一屏时没有滚动，向上滚轮也算到顶
        listView.PreviewMouseWheel += (s, e) => { if (e.Delta > 0 && _viewer?.VerticalOffset == 0) scrolledToTop(); };
    }

    /// <summary>
    /// 滚动到指定消息
    /// </summary>
    public void ScrollTo(object item) => _listView.ScrollIntoView(item);
}
