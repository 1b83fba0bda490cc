namespace MiriNo.Models
{
    /// <summary>
    /// WeakReferenceMessenger 消息：种类
    /// </summary>
    public class MessengerType<T>(T type)
    {
        public T Type { get; } = type;
    }

    /// <summary>
    /// WeakReferenceMessenger 消息：种类与数据
    /// </summary>
    public class MessengerType<T1, T2>(T1 type, T2 value)
    {
        public T1 Type { get; } = type;
        public T2 Value { get; } = value;
    }
}
