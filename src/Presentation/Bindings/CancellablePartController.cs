using SolmeTix.Presentation.Frames;

namespace SolmeTix.Presentation.Bindings
{
    /// <summary>
    /// Cancellable part controller.
    /// It automatically cancels CTS on each Unbind().
    /// </summary>
    public abstract class CancellablePartController<FRAME, PART> : CancellableController<FRAME>
        where FRAME : IFrame
    {
        /// <summary>
        /// Binding is allowed only when the frame yields a PART that is not default.
        /// </summary>
        protected override bool CanBind => Frame.Is<PART>();

        protected PART Part => Frame.As<PART>();
    }
}
