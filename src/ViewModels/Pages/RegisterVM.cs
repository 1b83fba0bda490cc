/*
 * First registration step. Next rejects an empty phone or password and asks the server to verify
 * the phone. On success it copies the fields into RegisterInfoVM and moves the login window's
 * frame to the profile page. Back returns to the login page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriNo.Services;
using MiriNo.Views.Pages;
using MiriNo.Views.Windows;

namespace MiriNo.ViewModels.Pages
{
    /// <summary>
    /// 注册第一步：手机号、密码、区号、邀请码
    /// </summary>
    public partial class RegisterVM(IServiceProvider provider) : ObservableObject
    {
        private readonly RegisterService _registerService = provider.GetRequiredService<RegisterService>();

        [ObservableProperty]
        private string telephone;

        [ObservableProperty]
        private string password;

        [ObservableProperty]
        private string areaCode = "86";

        [ObservableProperty]
        private string inviteCode;

        [ObservableProperty]
        private string errorMessage;

        /// <summary>
        /// 校验手机号，通过后带着填写的内容进入资料页；手机号或密码为空时不请求服务器
        /// </summary>
        [RelayCommand]
        private async Task Next()
        {
            // A whitespace-only phone counts as empty. The password is rejected only when it has
            // no characters.
            if (string.IsNullOrWhiteSpace(Telephone) || string.IsNullOrEmpty(Password))
            {
                ErrorMessage = "手机号和密码不能为空";
                return;
            }
            // The last argument is always an empty string.
            var result = await _registerService.RequestVerifyPhone(Telephone, Password, AreaCode, InviteCode, string.Empty);
            if (result?.resultCode != 1)
            {
                ErrorMessage = result?.resultMsg ?? "响应失败";
                return;
            }
            ErrorMessage = string.Empty;
            // The copy reaches the profile page only if the provider returns the same
            // RegisterInfoVM instance that RegisterInfoPage binds to.
            var info = provider.GetRequiredService<RegisterInfoVM>();
            info.Telephone = Telephone;
            info.Password = Password;
            info.AreaCode = AreaCode;
            info.InviteCode = InviteCode;
            provider.GetRequiredService<LoginWindow>().RootFrame.Navigate(provider.GetRequiredService<RegisterInfoPage>());
        }

        /// <summary>
        /// 返回登录页
        /// </summary>
        [RelayCommand]
        private void Back() => provider.GetRequiredService<LoginWindow>().RootFrame.Navigate(provider.GetRequiredService<LoginPage>());
    }
}
