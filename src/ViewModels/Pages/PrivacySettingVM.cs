using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using MiriNo.Enums;
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Models.Entities;
using MiriNo.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace MiriNo.ViewModels.Pages
{
    /// <summary>
    /// Exposes no properties or commands, and its construction needs no services.
    /// </summary>
    public class PrivacySettingVM : ObservableObject
    {
        public PrivacySettingVM()
        {

        }
    }
}
