namespace SolmeTix
{
    /// <summary>
    /// Text frame whose Text is HTML markup for the view to render.
    /// </summary>
    public class HtmlFormatedTextFrame : TextFrame
    {
        public override string ToString()
        {
            return string.Format("[HtmlFormatedTextFrame: Text={0}, TranslationEnabled={1}, State={2}]", Text, TranslationEnabled, State);
        }
    }
}
