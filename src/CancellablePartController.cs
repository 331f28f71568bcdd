/*
 * Frame-controller counterpart: binds only when the frame is a PART and exposes it as Part.
 */
using static System.ListFrameExtentionMethods;

namespace SolmeTix
{
    public abstract class CancellablePartController<FRAME, PART> 
        : CancellableController<FRAME> 
            where FRAME : IFrame
    {
        protected override bool CanBind => Frame.Is<PART>();

        protected PART Part 
            => Frame.As<PART>();        
    }
}
