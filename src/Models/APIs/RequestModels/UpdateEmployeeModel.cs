/*
 * Adds a pause flag to FindEmployeeModel's fields: true pauses, false resumes.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 暂停/恢复在线客服（字段与默认值同 FindEmployeeModel）
    /// </summary>
    public class UpdateEmployeeModel : FindEmployeeModel
    {
        public bool isPause { get; set; }
    }
}
