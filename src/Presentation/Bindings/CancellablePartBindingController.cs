/*
 * Lets a cancellable binding controller bind only when its frame yields a non-default PART,
 * exposed through Part.
 */
namespace SolmeTix.Presentation.Bindings
{
    public abstract class CancellablePartBindingController<VIEW, FRAME, PART> 
        : CancellableBindingController<VIEW, FRAME>
        where VIEW : class
        where FRAME : class, IFrame
    {
        protected override bool CanBind => Frame.Is<PART>();

        protected PART Part => Frame.As<PART>();
    }
}
