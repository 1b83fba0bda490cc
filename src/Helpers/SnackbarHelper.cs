/*
 * Shows short warnings through the snackbar service and turns an API reply into a yes-or-no check.
 */
using MiriNo.Models.APIs.ResponseModels;
using Wpf.Ui;
using Wpf.Ui.Controls;

namespace MiriNo.Helpers
{
    /// <summary>
    /// 页面底部的提示
    /// </summary>
    public static class SnackbarHelper
    {
        /// <summary>
        /// 注意提示，显示 3 秒
        /// </summary>
        public static void Warn(this ISnackbarService snackbar, string msg) =>
            snackbar.Show("注意", msg, ControlAppearance.Caution, new SymbolIcon(SymbolRegular.ErrorCircle12), TimeSpan.FromSeconds(3));

        /// <summary>
        /// 请求成功返回 true，失败时提示原因
        /// </summary>
        public static bool IsOk(this ISnackbarService snackbar, ApiResponse? response)
        {
            // Only resultCode 1 passes, and a null reply falls through to the warning.
            if (response?.resultCode == 1) return true;
            // A reply without a message shows the generic failure text.
            snackbar.Warn(response?.resultMsg ?? "响应失败");
            return false;
        }
    }
}
