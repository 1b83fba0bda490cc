/*
 * Declares the AutoMapper maps between stored entities, API replies and view models. App registers
 * it through AddProfile.
 */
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
        // ReverseMap also lets a Friend map back to a FriendEntity.
        CreateMap<FriendEntity, Friend>().ReverseMap();
        CreateMap<FriendEntity, FriendInGroup>();
        CreateMap<VerifingFriendEntity, VerifingFriend>().ReverseMap();
        CreateMap<Models.APIs.ResponseModels.LoginDevice, Device>();
        CreateMap<MessageEntity, Message>();
        CreateMap<Models.APIs.ResponseModels.RequestRedEnvelopeDetailResult, RedEnvelopeDetail>();
        CreateMap<Models.APIs.ResponseModels.RequestRedEnvelopeDetailResult.RedPacket, Packet>();
        CreateMap<Models.APIs.ResponseModels.RequestRedEnvelopeDetailResult.Received, Receiver>();
        // A string maps through the EmojiFile constructor rather than by member matching.
        CreateMap<string, EmojiFile>().ConvertUsing(s => new EmojiFile(s));
    }
}
