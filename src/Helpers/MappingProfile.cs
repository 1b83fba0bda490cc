using AutoMapper;
using MiriNo.Models;
using MiriNo.Models.Entities;

namespace MiriNo.Helpers;

/// <summary>
/// 程序中用到的全部对象映射
/// </summary>
public class MappingProfile : Profile
{
    public MappingProfile()
    {
        CreateMap<FriendEntity, Friend>().ReverseMap();
    }
}
