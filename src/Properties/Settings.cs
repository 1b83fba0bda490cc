/*
 * Holds per-user settings saved through ApplicationSettingsBase. CreateBy scopes saved accounts,
 * and ServerUrl holds the server address with a local default.
 */
using System.Configuration;

namespace MiriNo.Properties;

/// <summary>
/// 用户设置（Settings.settings）
/// </summary>
internal sealed partial class Settings : ApplicationSettingsBase
{
    /// <summary>
    /// Synchronized wraps one shared instance so access from several threads is serialized.
    /// </summary>
    public static Settings Default { get; } = (Settings)Synchronized(new Settings());

    /// <summary>
    /// 非空时作为保存账号的归属
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("")]
    public string CreateBy
    {
        // The indexer reads the stored value by property name; changes persist only after Save is
        // called.
        get => (string)this[nameof(CreateBy)];
        set => this[nameof(CreateBy)] = value;
    }

    /// <summary>
    /// 服务器地址
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("http://127.0.0.1:5080/")]
    public string ServerUrl
    {
        get => (string)this[nameof(ServerUrl)];
        set => this[nameof(ServerUrl)] = value;
    }
}
