namespace SolmeTix
{
    /// <summary> Чекбокс. </summary>
    public interface ICheckBoxFrame : ITextFrame
    {
        /// <summary>
        /// Nullable, so a third, undetermined state is allowed besides checked and unchecked.
        /// </summary>
        bool? Checked { get; set; }
    }
}
