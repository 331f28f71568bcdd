using System;
using System.Reflection;

namespace SolmeTix
{
    /// <summary>
    /// The static initializer picks the delegate once per closed T, so the type checks are not
    /// repeated on each call.
    /// </summary>
    public static class ValueEquator<T> 
    {
        // Do not use anonymous methods because generic classes that have anonymous methods are created multiple times, 
        // depending on how many generic types are created as a result of the anonymous method.
        public static readonly Func<T, T, bool> IsEquals = CreateIsEqualsMethodDelegate();
        
        static Func<T, T, bool> CreateIsEqualsMethodDelegate()
        {
            var info = typeof(T).GetTypeInfo();
            // Only IEquatable of T itself qualifies, and implementing it for another type falls
            // through to CommonEquals. Nullable of a value type implements no IEquatable and also
            // lands there.
            if (typeof(IEquatable<T>).GetTypeInfo().IsAssignableFrom(info))
            {
                // Value types cannot be null, so the null check is left out.
                if (info.IsValueType)
                {
                    return EquatableValueTypeEquals;
                }
                else
                {
                    return EquatableNonValueTypeEquals;
                }
            }
            else
            {
                return CommonEquals;
            }
        }
        /// <summary>
        /// Используется только для тех случаев, когда тип реализует интерфейс <see cref="IEquatable{T}"/> и T имеет исходный тип Value.
        /// </summary>
        static bool EquatableValueTypeEquals(T v1, T v2)
        {
            // В данной точке невозможно получить NRE потому, что мы точно знаем, 
            // что объект T является типом Value, а это означает, что он не может иметь значения null, следовательно  
            // он создан и для него вызван конструктор по умолчанию. Даже если тип Value (не)реализует интерфейс IEquatable.
            return ((IEquatable<T>)v1).Equals(v2);
        }
        /// <summary>
        /// Используется только для тех случаев, когда тип реализует интерфейс <see cref="IEquatable{T}"/> и T имеет исходный тип не Value.
        /// </summary>
        static bool EquatableNonValueTypeEquals(T v1, T v2)
        {
            // Two nulls are equal, while a null and a non-null are not.
            if (v1 == null) return v2 == null;
            // В данной точке невозможно получить NRE потому, что мы точно знаем, 
            // что объект T является НЕ типом Value и мы проверили предыдущим условием, что переменная v1 != null, 
            // а это означает, что вторым операндом в условном выражении может быть только объект.
            return ((IEquatable<T>)v1).Equals(v2);
        }
        /// <summary>
        /// Используется только для тех случаев, когда тип НЕ реализует интерфейс <see cref="IEquatable{T}"/>.
        /// </summary>
        static bool CommonEquals(T v1, T v2)
        {
            // Handles null on either side before calling the virtual Equals.
            return object.Equals(v1, v2);
        }
    }
}
