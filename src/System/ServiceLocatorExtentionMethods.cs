/*
 * Typed wrappers over IServiceLocator that pass typeof(T) to the untyped lookups and cast the
 * results to T.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SolmeTix;

namespace System {

	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class ServiceLocatorExtentionMethods {

		public static T GetInstance<T>(this IServiceLocator container) {

			var result = container.GetInstance(typeof(T));
			// A null result is treated as no registration. This method throws and names the type
			// by its assembly-qualified name, while GetInstanceOrDefault returns default(T)
			// instead.
			if (result == null) {
				throw new Exception(
					String.Concat(
						"Expected exactly one service implementation, ",
						"but current container has zero.",
						"ServiceType = '",
						typeof(T).AssemblyQualifiedName,
						"'"));
			}
			return (T)result;
		}

		public static bool HasEntry<T>(this IServiceLocator container) {
			return container.HasEntry(typeof(T));
		}

		public static T GetInstanceOrDefault<T>(this IServiceLocator container) {

			var result = container.GetInstance(typeof(T));

			if (result != null) {
				return (T)result;
			}
			return default;
		}

		public static IEnumerable<T> GetAllInstances<T>(this IServiceLocator container) {

			// Cast is lazy, so an element of the wrong type fails only when it is enumerated.
			return container.GetInstances(typeof(T)).Cast<T>();
		}
	}
}
