/*
 * Main window that hosts navigation, content dialogs and the snackbar. It broadcasts its height on
 * resize and ends the application when closed.
 */
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Models;
using MiriNo.Views.Pages;
using Wpf.Ui;

namespace MiriNo.Views.Windows;

/// <summary>
/// 主窗口：导航、对话框宿主与消息条
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow(IServiceProvider provider)
    {
        InitializeComponent();
        // Dialogs and snackbars raised through these services appear in this window's presenters.
        provider.GetRequiredService<IContentDialogService>().SetDialogHost(RootContentDialog);
        provider.GetRequiredService<ISnackbarService>().SetSnackbarPresenter(SnackbarPresenter);
        RootNavigation.SetPageService(provider.GetRequiredService<IPageService>());
        // The chat list opens once the window has loaded.
        Loaded += (_, _) => RootNavigation.Navigate(typeof(ChatListPage));
    }

    /// <summary>
    /// 窗口高度变化时通知各列表页调整高度
    /// </summary>
    private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // Sends the full window height, not the change.
        WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, double>(MessengerTypeEnum.WindowResize, ActualHeight));
    }

    /// <summary>
    /// Closing this window ends the whole application.
    /// </summary>
    private void Window_Closed(object sender, EventArgs e) => Application.Current.Shutdown();
}
