/*
 * Second registration step. RegisterVM sets Telephone, Password, AreaCode and InviteCode before
 * this page shows, and the user adds profile fields here. Register sends all of them in one
 * request. When resultCode is 1, the same telephone and password go to EnterAsync so the new
 * account is logged in.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using MiriNo.Helpers;
using MiriNo.Services;

namespace MiriNo.ViewModels.Pages
{
    /// <summary>
    /// 注册第二步：个人资料，注册成功即登录
    /// </summary>
    public partial class RegisterInfoVM(IServiceProvider provider) : ObservableObject
    {
        private readonly RegisterInfoService _registerInfoService = provider.GetRequiredService<RegisterInfoService>();
        private readonly AccountManagementService _accountManagementService = provider.GetRequiredService<AccountManagementService>();

        /// <summary>
        /// 第一步填写的内容（RegisterVM 设置）
        /// </summary>
        public string Telephone { get; set; }
        /// <summary>
        /// These are plain properties without change notification; RegisterVM.Next copies into
        /// them.
        /// </summary>
        public string Password { get; set; }
        public string AreaCode { get; set; }
        public string InviteCode { get; set; }

        [ObservableProperty]
        private string nickname = string.Empty;

        /// <summary>
        /// 0 女 1 男
        /// </summary>
        [ObservableProperty]
        private int sex = 1;

        /// <summary>
        /// Starts at today's date until the user changes it.
        /// </summary>
        [ObservableProperty]
        private DateTime birthday = DateTime.Today;

        [ObservableProperty]
        private string? avatarPath;

        [ObservableProperty]
        private string countryId = string.Empty;

        [ObservableProperty]
        private string provinceId = string.Empty;

        [ObservableProperty]
        private string cityId = string.Empty;

        [ObservableProperty]
        private string errorMessage;

        /// <summary>
        /// 选择头像图片
        /// </summary>
        [RelayCommand]
        private void SelectAvatar()
        {
            var dialog = new OpenFileDialog { Filter = "图片|*.jpg;*.jpeg;*.png;*.bmp" };
            // ShowDialog returns a nullable bool, and only true (a file chosen) sets the path.
            // Cancelling keeps the earlier choice.
            if (dialog.ShowDialog() == true) AvatarPath = dialog.FileName;
        }

        /// <summary>
        /// 注册并登录
        /// </summary>
        [RelayCommand]
        private async Task Register()
        {
            // Sex is sent as the text "0" or "1", and Birthday as the stamp string made by
            // TimeHelper. AvatarPath stays null when no picture was chosen. A null argument sits
            // between AreaCode and InviteCode.
            var result = await _registerInfoService.RequestHttpRegist(Nickname, Sex.ToString(), TimeHelper.DatetimeToStamp(Birthday, false).ToString(),
                CountryId, ProvinceId, CityId, AvatarPath, Telephone, Password, AreaCode, null, InviteCode);
            // A null reply or any code except 1 shows the server's message or the fallback and
            // stops.
            if (result?.resultCode != 1)
            {
                ErrorMessage = result?.resultMsg ?? "响应失败";
                return;
            }
            ErrorMessage = string.Empty;
            await _accountManagementService.EnterAsync(Telephone, Password);
        }
    }
}
