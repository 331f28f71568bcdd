/*
 * Lets a frame controller bind only when its frame converts to a non-default PART, which Part then
 * exposes.
 */
using SolmeTix.Presentation.Frames;

namespace SolmeTix.Presentation.Bindings
{
    /// <summary>
    /// Part controller.
    /// </summary>
    public abstract class PartController<FRAME, PART> : FrameController<FRAME>
        where FRAME : IFrame
    {
        protected override bool CanBind => Frame.Is<PART>();

        protected PART Part => Frame.As<PART>();
    }
}
