/*
 * Lists the PNG files in the configured emoji folder as selectable emoji items and passes a chosen
 * one to the assigned chat box view model, which must be set before the command runs.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriNo.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;
using System.IO;

namespace MiriNo.ViewModels.Pages
{
    public partial class EmojiSelectionVM : ObservableObject
    {
        private readonly IMapper _mapper;
        private readonly ILogger<EmojiSelectionVM> _logger;
        [ObservableProperty]
        private ObservableCollection<EmojiFile> emojis = [];
        public EmojiSelectionVM(IServiceProvider provider)
        {
            _mapper=provider.GetRequiredService<IMapper> ();
            _logger=provider.GetRequiredService<ILogger<EmojiSelectionVM>>();
            // 不等待；失败（如表情目录不存在）记入日志
            InitializeAsync().ContinueWith(t => _logger.LogError(t.Exception, "Exception:"), TaskContinuationOptions.OnlyOnFaulted);
        }

        private async Task InitializeAsync()
        {
            // Nothing before this is awaited, so the listing runs synchronously inside the
            // constructor; an exception here is stored in the returned task and logged by the
            // faulted-only continuation.
            var files = Directory.GetFiles(Applicate.LocalConfigData.EmojiFolderPath, "*.png").ToList();
            Emojis = _mapper.Map<ObservableCollection<EmojiFile>>(files);
            await Task.CompletedTask;
        }

        public ChatBoxVM ChatBoxVM { get; set; }

        [RelayCommand]
        public void AddEmoji(EmojiFile emoji)
        {
            try
            {
                // If ChatBoxVM was never assigned, this throws a NullReferenceException, which is
                // logged, and the emoji is not added.
                ChatBoxVM.AddEmojiToInputBox(emoji);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception:");
            }
        }
    }
}
