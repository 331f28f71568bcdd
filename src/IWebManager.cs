/*
 * Declares control of a loaded web page. It covers stopping and reloading, back and forward
 * navigation with their checks, the page title and loading state, and JavaScript evaluation that
 * returns a string.
 */
namespace SolmeTix
{
    public interface IWebManager
    {
        void StopLoading();
        System.Threading.Tasks.Task<string> EvaluateJavascript(string javascript);
        void Reload();

        bool CanGoBack();
        bool CanGoForward();

        void GoBack();
        void GoForward();

        string GetPageTitle();
        bool IsLoading();
    }
}
