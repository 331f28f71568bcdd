/*
 * Gives a frame controller a cancellation source that Unbind cancels before base unbinding;
 * RecreateToken swaps in a source produced by Recreate and returns its token.
 */
using System.Threading;

namespace SolmeTix.Presentation
{
    public abstract class CancellableController<T> : FrameController<T>
    {
        CancellationTokenSource _cts;
        protected CancellationTokenSource CTS => _cts;
        protected CancellationToken Token => _cts.Token;
        protected CancellationToken RecreateToken() => (_cts = _cts.Recreate()).Token;
        protected bool Cancelled => _cts.IsCancellationRequested;
        protected override void Unbind()
        {
            // _cts is assigned only in RecreateToken, so Unbind must cope with a source that was
            // never created.
            _cts?.Cancel();
            base.Unbind();
        }
    }
}
