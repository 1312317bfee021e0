using System.Linq;

namespace BRASATEC
{
    /// <summary>
    /// Helper methods for enums
    /// </summary>
    public static class EnumerationExtensions
    {
        /// <summary>
        /// Returns an ienumerable of values from an enum
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static System.Collections.Generic.IEnumerable<T> GetValues<T>()
        {
            if (!typeof(T).IsEnum)
            {
                throw new System.Exception("This method cannot be called on objects that are not enumerations.");
            }

            return System.Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// Returns a description from an enum.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string ToDescription<T>(this T t)
        {
            System.Reflection.MemberInfo[] memInfo = t.GetType().GetMember(t.ToString());

            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

                if (attrs != null && attrs.Length > 0)
                {
                    return ((System.ComponentModel.DescriptionAttribute)attrs[0]).Description;
                }
            }

            return t.ToString();
        }

        /// <summary>
        /// Retrieves an enum value from it's description.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="description"></param>
        /// <returns></returns>
        public static T FromDescription<T>(this string description)
        {
            foreach (T value in GetValues<T>())
            {
                if (string.Compare(description, ToDescription<T>(value)) == 0)
                {
                    return value;
                }
            }
            throw new System.Exception("The description '" + description + "' does not match to a value.");
        }

        /// <summary>
        /// Retrieves an enum value from it's string representation.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="str"></param>
        /// <returns></returns>
        public static T FromString<T>(string str)
        {
            foreach (T value in GetValues<T>())
            {
                if (string.Compare(str, value.ToString()) == 0)
                {
                    return value;
                }
            }
            throw new System.Exception("The string '" + str + "' does not match to a value.");
        }
    }
}
