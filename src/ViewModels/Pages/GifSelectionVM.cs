/*
 * Lists the GIF files in the Res/Gif folder under the application base directory and forwards a
 * chosen one to a chat box view model for sending. The list is filled once during construction,
 * and ChatBoxVM must be assigned before SendGif runs.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriNo.Helpers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;
using System.IO;
using MiriNo.Models;


namespace MiriNo.ViewModels.Pages
{
    public partial class GifSelectionVM : ObservableObject
    {
        private readonly ShiKuManager _shiKuManager;
        private readonly IMapper _mapper;
        private readonly ILogger<GifSelectionVM> _logger;

        [ObservableProperty]
        private ObservableCollection<GifFile> gifs = new();

        public GifSelectionVM(IServiceProvider provider)
        {
            _shiKuManager = provider.GetRequiredService<ShiKuManager>();
            _mapper = provider.GetRequiredService<IMapper>();
            _logger = provider.GetRequiredService<ILogger<GifSelectionVM>>();

            // Not awaited, but the method has no await before its end, so Gifs is filled before
            // the constructor returns.
            InitializeAsync();
        }

        private async Task InitializeAsync()
        {
            var filePaths = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Res/Gif"), "*.gif");

            // Only file names are kept: a path ending in a.gif yields a GifFile for "a.gif".
            var list = filePaths.Select(filePath => new GifFile(Path.GetFileName(filePath))).ToList();
            // With no GIFs found, the empty collection set at declaration stays in place.
            if (list.Any())
                Gifs = new ObservableCollection<GifFile>(list);

            await Task.CompletedTask;
        }

        public ChatBoxVM ChatBoxVM { get; set; }

        [RelayCommand]
        public async Task SendGif(GifFile gifFile)
        {
            try
            {
                // Any exception thrown here, including one from an unassigned ChatBoxVM, is logged
                // rather than rethrown.
                ChatBoxVM.SendGif(gifFile);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception:");
            }
        }
    }
}
