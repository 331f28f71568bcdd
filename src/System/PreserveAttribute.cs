namespace System {


	/// <summary>
	/// Indicates that the matching method, type, or property must be preserved during linking.
	/// </summary>
	/// <param name="AllMembers">Indicates that the list of members must be preserved when the type is preserved.</param>
	/// <param name="Conditional">
	/// Indicates that when a field on an attribute declaration references a member, linking will preserve that member only when the containing method, field, or property is preserved. This member does not support methods.
	/// </param>
	/// <example>
	/// To use, attribute your code
	/// \[Preserve(AllMembers = true)\]
	/// public class MySerializableClass \{
	///   public string Name \{ get; set;\}
	/// \}
	///
	/// The linker will always include MySerializableClass and all of it's members,
	/// even if the are not otherwise referenced by code.
	///
	/// </example>
	public sealed class PreserveAttribute : Attribute {

		/// <summary>
		/// Set by name in the attribute usage. Both default to false.
		/// </summary>
		public bool AllMembers;
		public bool Conditional;

		/// <summary>
		/// The constructor does nothing. Only the attribute's presence and its two fields carry
		/// meaning.
		/// </summary>
		public PreserveAttribute() {
		}
	}
}
