/*
 * Restricts a cancellable binding controller to frames that are a PART, and exposes the frame as
 * that type through Part.
 */
using static System.ListFrameExtentionMethods;

namespace SolmeTix
{
    public abstract class CancellablePartBindingController<VIEW, FRAME, PART> 
        : CancellableBindingController<VIEW, FRAME> 
            where VIEW : class
            where FRAME : class, IFrame
    {
        protected override bool CanBind => Frame.Is<PART>();

        protected PART Part 
            => Frame.As<PART>();        
    }
}
