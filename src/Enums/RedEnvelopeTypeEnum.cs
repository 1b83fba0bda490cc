namespace MiriNo.Enums
{
    /// <summary>
    /// 红包类型
    /// </summary>
    public enum RedEnvelopeTypeEnum
    {
        Normal = 1,
    }
}
