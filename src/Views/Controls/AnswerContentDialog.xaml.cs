/*
 * Content dialog hosted in the given ContentPresenter; once it has loaded, keyboard focus moves to
 * AnswerTB so typing can start at once.
 */
using MiriNo.ViewModels.Pages;
using System.Windows;
using System.Windows.Controls;

namespace MiriNo.Views.Controls;

/// <summary>
/// AnswerContentDialog.xaml 的交互逻辑
/// </summary>
public partial class AnswerContentDialog : Wpf.Ui.Controls.ContentDialog
{
    public AnswerContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
    {
        InitializeComponent();
    }

    private void ContentDialog_Loaded(object sender, RoutedEventArgs e)
    {
        AnswerTB.Focus();
    }
}
