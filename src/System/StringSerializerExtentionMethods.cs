/*
 * A typed wrapper that passes typeof(T) to the serializer and casts the returned object to T.
 */
using System.ComponentModel;
using SolmeTix;

namespace System {

	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class StringSerializerExtentionMethods {
		public static T Deserialize<T>(this IStringSerializer self, string data) {
			return (T)self.Deserialize(data, typeof(T));
		}
	}
}
