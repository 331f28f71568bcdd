/*
 * Reflection helpers that test whether a type satisfies another type, including open generic
 * definitions and generic parameters, and that find the type arguments a type supplies for a
 * generic definition. The public Is rejects nulls; the private Is then branches on the shape of
 * baseType. A generic parameter is checked against its constraints, and a closed type uses
 * IsAssignableFrom. An open interface is matched through GetGenericArguments, and an open class by
 * walking the base-class chain. Type arguments are compared by calling Is again, and
 * currentParamType carries the argument being checked so that self-referencing constraints do not
 * recurse forever.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace System
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class TypeExtentionMethods
	{
		public static bool Is(this Type type, Type baseType)
		{
			if (type == null || baseType == null)
			{
				return false;
			}
			return type.Is(baseType, null);
		}

		private static bool Is(this Type type, Type baseType, Type currentParamType)
		{
			if (type == null || baseType == null)
			{
				return false;
			}
			if (type == baseType)
			{
				return true;
			}
			TypeInfo typeInfo = type.GetTypeInfo();
			TypeInfo baseTypeInfo = baseType.GetTypeInfo();
			// A generic parameter such as T is satisfied by meeting all of T's constraints,
			// checked by the array overload.
			if (baseType.IsGenericParameter)
			{
				return type.Is(baseTypeInfo.GetGenericParameterConstraints(), currentParamType);
			}
			// Closed types such as IList<int> need no generic matching; IsAssignableFrom covers
			// identity, interfaces and base classes.
			if (!baseTypeInfo.ContainsGenericParameters)
			{
				return baseTypeInfo.IsAssignableFrom(typeInfo);
			}
			if (baseTypeInfo.IsInterface)
			{
				if (baseTypeInfo.IsGenericTypeDefinition)
				{
					// For an open definition such as IEnumerable<>, any implementation found on
					// type counts as a match.
					return type.GetGenericArguments(baseType).Length != 0;
				}
				Type genericTypeDefinition = baseType.GetGenericTypeDefinition();
				Type[] genericArguments = type.GetGenericArguments(genericTypeDefinition);
				if (genericArguments.Length == 0)
				{
					return false;
				}
				Type[] genericTypeArguments = baseTypeInfo.GenericTypeArguments;
				for (int i = 0; i < genericArguments.Length; i++)
				{
					// An argument equal to currentParamType is skipped: checking int against
					// IComparable<T> where T : IComparable<T> recurses with T as currentParamType,
					// and in the inner check against IComparable<T> the argument T is skipped
					// instead of being expanded again.
					if (genericTypeArguments[i] != currentParamType && !genericArguments[i].Is(genericTypeArguments[i], genericTypeArguments[i]))
					{
						return false;
					}
				}
				return true;
			}
			// An interface cannot derive from a class, so it never satisfies an open class type.
			if (typeInfo.IsInterface)
			{
				return false;
			}
			Type baseGenericDefinition = baseType.GetGenericTypeDefinition();
			TypeInfo currentTypeInfo = typeInfo;
			// Walks from type up through its base classes, looking for a constructed form of the
			// same generic definition.
			while (currentTypeInfo.AsType() != typeof(object))
			{
				if (!currentTypeInfo.IsGenericType || currentTypeInfo.GetGenericTypeDefinition() != baseGenericDefinition)
				{
					currentTypeInfo = currentTypeInfo.BaseType.GetTypeInfo();
					continue;
				}
				// An open definition such as List<> matches any constructed List<X> found on the
				// chain.
				if (baseTypeInfo.IsGenericTypeDefinition)
				{
					return true;
				}
				Type[] currentArguments = currentTypeInfo.GenericTypeArguments;
				Type[] baseArguments = baseTypeInfo.GenericTypeArguments;
				// The same argument-by-argument rule as the interface branch, including the skip
				// of currentParamType.
				for (int j = 0; j < currentArguments.Length; j++)
				{
					if (baseArguments[j] != currentParamType && !currentArguments[j].Is(baseArguments[j], baseArguments[j]))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		private static bool Is(this Type type, Type[] baseTypes, Type currentParamType)
		{
			TypeInfo typeInfo = type.GetTypeInfo();
			// A generic parameter as type matches only when its own constraints equal baseTypes
			// exactly, in the same order and count.
			if (type.IsGenericParameter)
			{
				Type[] genericParameterConstraints = typeInfo.GetGenericParameterConstraints();
				if (genericParameterConstraints.Length != baseTypes.Length)
				{
					return false;
				}
				for (int i = 0; i < baseTypes.Length; i++)
				{
					if (genericParameterConstraints[i] != baseTypes[i])
					{
						return false;
					}
				}
				return true;
			}
			// Otherwise type must satisfy every constraint; an empty constraint array gives true.
			foreach (Type baseType in baseTypes)
			{
				if (!type.Is(baseType, currentParamType))
				{
					return false;
				}
			}
			return true;
		}

        /// <summary>
        /// Shared empty result for the no-match case, so nothing is allocated on each miss.
        /// </summary>
        private static readonly Type[] _emptyTypes = new Type[0];

		public static Type GetGenericArgument(this Type type, Type genericBase)
		{
			Type[] genericArguments = type.GetGenericArguments(genericBase);
			// Returns null when type supplies no arguments for genericBase.
			if (genericArguments.Length < 1)
			{
				return null;
			}
			return genericArguments[0];
		}

		public static Type[] GetGenericArguments(this Type type, Type genericBase)
		{
			if (type == null)
                throw new ArgumentNullException(nameof(type));

			if (genericBase == null)
                throw new ArgumentNullException(nameof(genericBase));


			TypeInfo typeInfo = type.GetTypeInfo();
			TypeInfo genericBaseInfo = genericBase.GetTypeInfo();
			// genericBase must be an open definition such as IEnumerable<>, not a constructed type
			// such as IEnumerable<int>.
			if (!genericBaseInfo.IsGenericTypeDefinition)
                throw new ArgumentException("Type is not generic definition type", nameof(genericBase));

			// Candidates in search order: the type itself, every interface it implements, then
			// each base class up to the root; the first match wins.
			var list = new List<Type> { type };
            list.AddRange(typeInfo.ImplementedInterfaces);
			while (typeInfo.BaseType != null)
			{
				typeInfo = typeInfo.BaseType.GetTypeInfo();
				list.Add(typeInfo.AsType());
			}
			foreach (Type item in list)
			{
				TypeInfo itemInfo = item.GetTypeInfo();
				if (itemInfo.IsGenericType)
				{
					if (item == genericBase)
					{
						// When type is the definition itself, for example List<>, its parameters
						// such as T are returned.
						return itemInfo.GenericTypeParameters;
					}
					if (item.GetGenericTypeDefinition() == genericBase)
					{
						// For List<int> against IEnumerable<>, the implemented interface
						// IEnumerable<int> matches and [int] is returned.
						return item.GenericTypeArguments;
					}
				}
			}
			return _emptyTypes;
		}
	}
}
