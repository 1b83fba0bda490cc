/*
 * Shows red-envelope receive and send records in two scroll viewers and loads more through
 * ChatBoxVM when either one is scrolled to the bottom. Messenger messages pause a list's scroll
 * handler by removing it and resume it by adding it back, so the pair has to be balanced. A resume
 * without a pause adds the handler twice, which would start two loads per scroll. Disable messages
 * remove the handler and set a flag that blocks loading for good.
 */
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.ViewModels.Pages;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// RedEnvelopeRecordsContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class RedEnvelopeRecordsContentDialog : Wpf.Ui.Controls.ContentDialog
    {
        /// <summary>
        /// Once these flags are true, nothing in this class sets them back to false. A handler
        /// added back later still won't load.
        /// </summary>
        private bool IsDisableReceiveRecordScrollLoad;
        private bool IsDisableSendRecordScrollLoad;

        public RedEnvelopeRecordsContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();

            // The returned task is discarded. InitializeAsync only awaits an already completed
            // task.
            _ = InitializeAsync();

            ////注册接收消息
            MessengerRegister();
        }

        /// <summary>
        /// 异步初始化
        /// </summary>
        private async Task InitializeAsync()
        {
            await Task.CompletedTask;

        }

        /// <summary>
        /// 消息接收消息处理器
        /// </summary>
        private void MessengerRegister()
        {
            // The pause and resume changes are queued on the UI thread at Input priority. The
            // disable changes run right away on whatever thread sends the message.
            WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum>>(this, (r, m) =>
            {
                try
                {
                    if (m.Type == MessengerTypeEnum.PauseRedEnvelopeReceiveRecordsScrollChangedEvent)
                    {
                        DispatcherHelper.UpdateOnUIThreadAsync(() => { RedEnvelopeReceiveRecordsSV.ScrollChanged -= RedEnvelopeReceiveRecordsSV_ScrollChanged; }, System.Windows.Threading.DispatcherPriority.Input);
                        return;
                    }

                    if (m.Type == MessengerTypeEnum.RedEnvelopeReceiveRecordsScrollLoadDone)
                    {
                        DispatcherHelper.UpdateOnUIThreadAsync(() => { RedEnvelopeReceiveRecordsSV.ScrollChanged += RedEnvelopeReceiveRecordsSV_ScrollChanged; }, System.Windows.Threading.DispatcherPriority.Input);
                        return;
                    }

                    if (m.Type == MessengerTypeEnum.DisableRedEnvelopeReceiveRecordsScrollLoad)
                    {
                        // Setting the flag as well as removing the handler means a later
                        // ScrollLoadDone message can add the handler back without loading being
                        // turned on again.
                        RedEnvelopeReceiveRecordsSV.ScrollChanged -= RedEnvelopeReceiveRecordsSV_ScrollChanged;
                        IsDisableReceiveRecordScrollLoad = true;
                        return;
                    }

                    if (m.Type == MessengerTypeEnum.PauseRedEnvelopeSendRecordsScrollChangedEvent)
                    {
                        DispatcherHelper.UpdateOnUIThreadAsync(() => { RedEnvelopeSendRecordsSV.ScrollChanged -= RedEnvelopeSendRecordsSV_ScrollChanged; }, System.Windows.Threading.DispatcherPriority.Input);
                        return;
                    }

                    if (m.Type == MessengerTypeEnum.RedEnvelopeSendRecordsScrollLoadDone)
                    {
                        DispatcherHelper.UpdateOnUIThreadAsync(() => { RedEnvelopeSendRecordsSV.ScrollChanged += RedEnvelopeSendRecordsSV_ScrollChanged; }, System.Windows.Threading.DispatcherPriority.Input);
                        return;
                    }

                    if (m.Type == MessengerTypeEnum.DisableRedEnvelopeSendRecordsScrollLoad)
                    {
                        RedEnvelopeSendRecordsSV.ScrollChanged -= RedEnvelopeSendRecordsSV_ScrollChanged;
                        IsDisableSendRecordScrollLoad = true;
                        return;
                    }
                }
                catch (System.Exception ex) { }

            });
        }

        /// <summary>
        /// Queued at Input priority. Removing a handler that isn't attached does nothing.
        /// </summary>
        private void RedEnvelopeReceiveLV_Initialized(object sender, System.EventArgs e)
        {
            DispatcherHelper.UpdateOnUIThreadAsync(() => { RedEnvelopeReceiveRecordsSV.ScrollChanged -= RedEnvelopeReceiveRecordsSV_ScrollChanged; }, System.Windows.Threading.DispatcherPriority.Input);
        }

        private void RedEnvelopeReceiveLV_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The receive list's scroll handler is attached only once the list has loaded.
            DispatcherHelper.UpdateOnUIThreadAsync(() => { RedEnvelopeReceiveRecordsSV.ScrollChanged += RedEnvelopeReceiveRecordsSV_ScrollChanged; }, System.Windows.Threading.DispatcherPriority.Input);
        }

        private void RedEnvelopeReceiveRecordsSV_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            // The check is true only at the very bottom. For example, with an extent of 1000 and a
            // viewport of 400, an offset of 600 loads more. Requiring a nonzero offset stops
            // content that fits without scrolling (extent 400, viewport 400, offset 0) from
            // counting as the bottom.
            if (e.VerticalOffset != 0D && e.VerticalOffset == e.ExtentHeight - e.ViewportHeight && IsDisableReceiveRecordScrollLoad == false)
            {
                ChatBoxVM vm = DataContext as ChatBoxVM;
                // The load of the next page of received records is posted through DispatcherHelper
                // at Normal priority.
                DispatcherHelper.UpdateOnUIThread(async () => { await vm.LoadRedEnvelopeReceiveRecordsAsync(); }, System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        private void RedEnvelopeSendRecordsSV_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // This uses the same bottom test as the receive list, but with its own flag, so each
            // list can be turned off separately.
            if (e.VerticalOffset != 0D && e.VerticalOffset == e.ExtentHeight - e.ViewportHeight && IsDisableSendRecordScrollLoad == false)
            {
                ChatBoxVM vm = DataContext as ChatBoxVM;
                // The load of the next page of sent records is posted through DispatcherHelper at
                // Normal priority.
                DispatcherHelper.UpdateOnUIThread(async () => { await vm.LoadRedEnvelopeSendRecordsAsync(); }, System.Windows.Threading.DispatcherPriority.Normal);
            }
        }
    }
}
