using System.Collections.Generic;
using SolmeTix;

namespace System {

	/// <summary>
	/// Static shortcuts for one service type T. Each call resolves through Container at call time,
	/// and nothing is cached here.
	/// </summary>
	public static class Service<T> {

		/// <summary>
		/// Resolves the default service instance of this type.
		/// </summary>
		public static T GetInstance() {
			return Container.GetInstance<T>();
		}

		/// <summary>
		/// Resolves all service instances of this type.
		/// </summary>
		public static IEnumerable<T> GetAllInstances() {
			return Container.GetAllInstances<T>();
		}

		/// <summary>
		/// Indicates whether a default service registration exists for this type.
		/// </summary>
		public static bool HasEntry() {
			return Container.HasEntry<T>();
		}
	}
}
