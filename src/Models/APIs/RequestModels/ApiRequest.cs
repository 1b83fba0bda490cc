/*
 * Gives every derived request the client token, read from Applicate when each instance is
 * constructed.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    public class ApiRequest
    {
        /// <summary>
        /// 客户端 token
        /// </summary>
        public string access_token { get; } = Applicate.Access_Token;


    }
}
