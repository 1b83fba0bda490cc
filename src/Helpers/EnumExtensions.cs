/*
 * Reads an enum value's Description attribute by reflection. Values without one, or values
 * matching no single field, yield their ToString text.
 */
using System.ComponentModel;
using System.Reflection;

namespace MiriNo.Helpers
{
    public static class EnumExtensions
    {
        /// <summary>
        /// 枚举值的 [Description]，没有时为名称
        /// </summary>
        public static string GetDescription(this Enum value)
            => value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
    }
}
