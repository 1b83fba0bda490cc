/*
 * Staff search request; company, department and openService start as fixed defaults, and userId
 * takes the current account's id at construction.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 高级搜索访问在线客服模型请求
    /// </summary>
    public class FindEmployeeModel:ApiRequest
    { 
        public string companyId { get; set; } = "5cd2fdfd0c03d03c19a109c7";
        public string departmentId { get; set; } = "5cd2fdfd0c03d03c19a109c9";
        public bool openService { get; set; } = false;
        public string userId { get; set; } = Applicate.MyAccount.userId;
    }
}
