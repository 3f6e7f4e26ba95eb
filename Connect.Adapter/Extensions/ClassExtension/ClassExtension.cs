/*
 * Builds a new object of a generic type through its parameterless constructor, returning the
 * default value instead for value types and string.
 */
using System;

namespace Connect.Adapter.Extensions.ClassExtension
{
    public static class ClassExtension
    {
        public static T GetNewClassObject<T>()
        {
            if (typeof(T).IsValueType || typeof(T) == typeof(string))
            {
                return default(T);
            }

            return (T)Activator.CreateInstance(typeof(T));

        }
        /// <summary>
        /// The argument is ignored; only its static type chooses T.
        /// </summary>
        public static T GetNewClassObject<T>(this T t)
        {
            return GetNewClassObject<T>();

        }
    }
}
