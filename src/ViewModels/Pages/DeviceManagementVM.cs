/*
 * Fetches the devices logged in to the account and exposes them as a bindable list, with a command
 * that logs out every other device. The constructor starts the fetch without awaiting it, so the
 * list starts empty and is replaced when the response arrives. Both paths log exceptions instead
 * of rethrowing them.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;

namespace MiriNo.ViewModels.Pages
{
    public partial class DeviceManagementVM:ObservableObject
    {
        private readonly DeviceManagementService _deviceManagementService;
        private readonly IMapper _mapper;
        private readonly ILogger<DeviceManagementVM> _logger;
        [ObservableProperty]
        public ObservableCollection<Device> otherDevices = [];
        public DeviceManagementVM(IServiceProvider provider)
        {
            _deviceManagementService = provider.GetRequiredService<DeviceManagementService>();
            _mapper = provider.GetRequiredService<IMapper>();
            _logger=provider.GetRequiredService<ILogger<DeviceManagementVM>>();
            // InitializeAsync catches its own exceptions, so a failed fetch that is not awaited
            // only leaves the list empty.
            InitializeAsync();
        }

        private async Task InitializeAsync()
        {
            try
            {
                var result = await _deviceManagementService.GetLoginDevices(new ApiRequest());
                // A null response or null data keeps the current list, which at this point is the
                // initial empty one.
                if (result == null)
                {
                    return;
                }
                if (result.data==null)
                {
                    return;
                }
                OtherDevices=_mapper.Map<ObservableCollection<Device>>(result.data.deviceList);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,"Exception:");
            }
        }

        [RelayCommand]
        public async Task LogoutAllOtherDevice()
        {
            try
            {
                await _deviceManagementService.LogoutAllOtherDevice(new ApiRequest());
                // The list is cleared locally without fetching again; if the logout call throws,
                // this line is skipped and the devices stay listed.
                OtherDevices = new ObservableCollection<Device>();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception:");
            }
        }
    }
}
