/*
 * Wraps a crontab editor control in a ContentDialog. It lets callers read and set the expression,
 * and it enables the primary button only while the control reports a valid expression.
 */
using Wpf.Ui.Controls;

namespace MiriNo.Views.Controls;

/// <summary>
/// Crontab表达式配置对话框
/// </summary>
public partial class CrontabConfigContentDialog : ContentDialog
{
    public CrontabConfigContentDialog(ContentPresenter contentPresenter)
        : base(contentPresenter)
    {
        InitializeComponent();
        
        // 监听验证状态变化
        if (crontabControl != null)
        {
            crontabControl.ValidationStateChanged += OnValidationStateChanged;
        }
    }
    
    /// <summary>
    /// 获取配置的表达式
    /// </summary>
    public string GetExpression()
    {
        // Returns an empty string when the control or its expression is missing.
        return crontabControl?.Expression ?? string.Empty;
    }
    
    /// <summary>
    /// 设置表达式
    /// </summary>
    public void SetExpression(string expression)
    {
        crontabControl?.SetExpression(expression);
    }
    
    /// <summary>
    /// 验证状态变化处理
    /// </summary>
    private void OnValidationStateChanged(bool isValid)
    {
        IsPrimaryButtonEnabled = isValid;
    }
}
