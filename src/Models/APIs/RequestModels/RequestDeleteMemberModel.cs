/*
 * Room id plus userId, which defaults to the current account at construction unless overwritten.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 踢出群成员请求
    /// </summary>
    public class RequestDeleteMemberModel:ApiRequest
    {
        public string roomId { get; set; }  
        public string userId { get; set; } = Applicate.MyAccount.userId;
    }
}
