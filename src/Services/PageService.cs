/*
 * Lets the navigation control resolve pages from the dependency-injection container; an
 * unregistered page type gives null rather than an exception.
 */
using Wpf.Ui;

namespace MiriNo.Services;

/// <summary>
/// 导航控件按页面类型从容器取页面
/// </summary>
public class PageService(IServiceProvider provider) : IPageService
{
    public object? GetPage(Type pageType) => provider.GetService(pageType);

    public T? GetPage<T>() where T : class => provider.GetService<T>();
}
