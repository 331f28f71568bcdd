/*
 * Helpers that add composition parts to a batch. Each register call wraps a factory in a
 * CompositionPart, adds it to the batch and returns it as an IRegistrator so further settings can
 * be chained. The replace and remove calls first drop parts by service type.
 */
using System.ComponentModel;
using System.Linq;
using SolmeTix;

namespace System {
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class CompositionBatchExtentionMethods {

		/// <summary>
		/// The lambda captures the instance, so the part's factory hands back that same captured
		/// value on every call.
		/// </summary>
		public static IRegistrator RegisterInstance<T>(this ICompositionBatch batch, T instance) {
			var result = new CompositionPart<T>(() => instance);
			batch.AddPart(result);
			return result;
		}

		public static IRegistrator Register(
						this ICompositionBatch batch,
						Type serviceType,
						Func<object> factory) {

			var result = new CompositionPart(serviceType, factory);
			batch.AddPart(result);
			return result;
		}

		public static IRegistrator Register<T>(
						this ICompositionBatch batch,
						Func<T> factory) {

			var result = new CompositionPart<T>(factory);
			batch.AddPart(result);
			return result;
		}

		public static IRegistrator Replace(
							this ICompositionBatch batch,
							Type serviceType,
							Func<object> factory) {


			// Matching is by exact ServiceType equality, so parts registered under a base or
			// derived type are left in place.
			var parts = batch
										.Parts
										.Where(x => x.ServiceType == serviceType);

			foreach (var p in parts) {
				batch.RemovePart(p);
			}
			// The new part is added only after the matching parts have been removed.
			return batch.Register(serviceType, factory);
		}

		public static IRegistrator Replace<T>(
					this ICompositionBatch batch,
					Func<T> factory) {

			var parts = batch
										.Parts
										.Where(x => x.ServiceType == typeof(T));

			foreach (var p in parts) {
				batch.RemovePart(p);
			}
			return batch.Register<T>(factory);
		}

		public static void RemoveRegistrations<T>(this ICompositionBatch batch) {

			var parts = batch
										.Parts
										.Where(x => x.ServiceType == typeof(T));

			foreach (var p in parts) {
				batch.RemovePart(p);
			}
		}

	}
}
