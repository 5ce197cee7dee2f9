using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Normevia.Extensions
{
    /// <summary>
    /// Converts between an enum member's name and the display text of its [EnumMember] value.
    /// </summary>
    public static class EnumMemberExtensions
    {
        /// <summary>"UserAndPass" gives "User & Password"; a name without [EnumMember] stays as it is.</summary>
        public static string GetEnumMemberFromValue<T>(this string value)
        {
            var attribute = typeof(T).GetField(value)?.GetCustomAttribute<EnumMemberAttribute>();
            return attribute?.Value ?? value;
        }

        /// <summary>"User & Password" gives UserAndPass; an enum member's own name is taken too.</summary>
        public static T GetValueFromEnumMember<T>(this string value)
        {
            var field = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(f => f.GetCustomAttribute<EnumMemberAttribute>()?.Value == value);
            return field != null ? (T)field.GetValue(null) : (T)Enum.Parse(typeof(T), value);
        }
    }
}
