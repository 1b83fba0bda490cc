/*
 * Room id, member userId and the new in-group nickname, none defaulted.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 修改群成员名片
    /// </summary>
    public class RequestUpdateGroupNickNameModel:ApiRequest
    {
        public string roomId {  get; set; }
        public string userId {  get; set; }
        public string nickname {  get; set; }

    }
}
