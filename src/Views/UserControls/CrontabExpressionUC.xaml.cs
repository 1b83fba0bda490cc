/*
 * Text box for a six-part timing expression. Each text change re-checks the trimmed text and
 * raises ValidationStateChanged. A listener must subscribe before the text is set, because only
 * changes report.
 */
using System.Text.RegularExpressions;

namespace MiriNo.Views.UserControls
{
    /// <summary>
    /// 定时表达式输入：6 段（秒 分 时 日 月 周），每次修改后报告是否有效
    /// </summary>
    public partial class CrontabExpressionUC : UserControl
    {
        /// <summary>
        /// 每段只含数字、字母和 * ? / , - L W #
        /// </summary>
        static readonly Regex Field = new(@"^[0-9A-Za-z*?/,\-#]+$");

        public CrontabExpressionUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 验证状态变化（true 为有效）
        /// </summary>
        public event Action<bool> ValidationStateChanged;

        public string Expression => ExpressionTB.Text.Trim();

        /// <summary>
        /// Setting the text fires TextChanged, so listeners learn whether the new value is valid.
        /// </summary>
        public void SetExpression(string expression) => ExpressionTB.Text = expression;

        static bool IsValid(string expression)
        {
            var fields = expression.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // "0 0 12 * * ?" splits into six matching parts and is valid. "0 0 12 * *" has five
            // parts and is not. Repeated spaces are dropped, but tabs are not treated as
            // separators.
            return fields.Length == 6 && fields.All(Field.IsMatch);
        }

        private void ExpressionTB_TextChanged(object sender, TextChangedEventArgs e) => ValidationStateChanged?.Invoke(IsValid(Expression));
    }
}
