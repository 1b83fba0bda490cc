/*
 * Shows one user's details. A FriendDetailData message with a user id triggers a request for that
 * user, and a successful reply sets User. VipLevels is derived from the product entries in User,
 * and Dispose stops listening for messages.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Services;
using Wpf.Ui;

namespace MiriNo.ViewModels.Pages
{
    /// <summary>
    /// 用户详情VM：收到 FriendDetailData（用户 id）后加载该用户
    /// </summary>
    public partial class UserInfoDetailVM : ObservableObject, IDisposable
    {
        private readonly UserInfoDetailService _userInfoDetailService;
        private readonly ISnackbarService _snackbarService;

        /// <summary>
        /// Every change to User also raises VipLevels. For example, an "at" entry at level 0 and a
        /// "qy" entry at level 2, with the other two null, give "QM0" and "QY2".
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(VipLevels))]
        private RequestUserResult.User user;

        /// <summary>
        /// 已关联产品的VIP等级，如 "QM0"
        /// </summary>
        public IEnumerable<string> VipLevels => new[] { ("QM", User?.at), ("LW", User?.e68), ("QY", User?.qy), ("TH", User?.l8) }
            .Where(p => p.Item2 != null).Select(p => p.Item1 + p.Item2.level);

        public UserInfoDetailVM(IServiceProvider provider)
        {
            _userInfoDetailService = provider.GetRequiredService<UserInfoDetailService>();
            _snackbarService = provider.GetRequiredService<ISnackbarService>();
            // 页面建好后立刻发送用户 id，所以在构造时同步注册
            WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, string>>(this, async (r, m) =>
            {
                // Other message types and empty ids are ignored.
                if (m.Type != MessengerTypeEnum.FriendDetailData || string.IsNullOrEmpty(m.Value)) return;
                var res = await _userInfoDetailService.RequestUser(new RequestUserModel { userId = m.Value });
                if (_snackbarService.IsOk(res)) User = res.data;
            });
        }

        /// <summary>
        /// Drops every registration of this instance, so later messages no longer trigger loads.
        /// </summary>
        public void Dispose() => WeakReferenceMessenger.Default.UnregisterAll(this);
    }
}
