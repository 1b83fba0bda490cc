/*
 * Node kinds in the multi-send tree, numbered from zero in declared order.
 */
namespace MiriNo.Enums
{
    /// <summary>
    /// 群发树节点类型
    /// </summary>
    public enum MultiSendItemTypeEnum
    {
        Friends,
        Friend,
        Groups,
        Group,
    }
}
