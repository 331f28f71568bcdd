/*
 * Logs a page-open analytics event when a page view model frame binds, and a page-close event
 * after the base class finishes unbinding.
 */
namespace SolmeTix.Presentation.Controllers;

internal class PageBindingController : FrameController<IPageVM>
{
    protected override void Bind()
    {
        Analytics.LogPageOpen(Frame);
    }

    protected override void Unbind()
    {
        base.Unbind();
        Analytics.LogPageClose(Frame);
    }
}
