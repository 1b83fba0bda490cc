/*
 * Code-behind for the VipLevelUC user control; its constructor only loads the XAML markup.
 */
using System.Windows;
namespace MiriNo.Views.UserControls
{
    /// <summary>
    /// VipLevelUC.xaml 的交互逻辑
    /// </summary>
    public partial class VipLevelUC
    {
        public VipLevelUC()
        {
            InitializeComponent();
        }
    }
}
