/*
 * Declares an editable text frame that redeclares Text with a setter and adds a length limit and
 * an input type.
 */
namespace SolmeTix
{
    public interface ITextEditorFrame : IEditorFrame, ITextFrame
    {
        new string Text { get; set; }
        int MaxLength { get; }
        InputType InputType { get; set; }
    }
}
