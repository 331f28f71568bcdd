/*
 * This switches a registration to the NonShared instance manager and returns the same registrator,
 * so it can follow a Register call in a chain.
 */
using System.ComponentModel;
using SolmeTix;

namespace System {

	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class RegistratorExtentionMethods {

		public static IRegistrator NonShared(this IRegistrator registrator) {
			registrator.InstanceManagerFactory = InstanceManager.NonShared;
			return registrator;
		}

	}
}
