/*
 * Same cancellation scheme as the binding variant, built on a frame controller instead.
 */
using System.Threading;
using static System.SystemExtentionMethods;

namespace SolmeTix
{
    public abstract class CancellableController<T>
        : FrameController<T>
    {
        private CancellationTokenSource _cts;

        protected CancellationTokenSource CTS
            => _cts;

        protected CancellationToken Token
            => _cts.Token;

        /// <summary>
        /// Stores the source Recreate returns, so Token and Cancelled then see the new one; before
        /// the first call _cts is null.
        /// </summary>
        protected CancellationToken RecreateToken()
        {
            return (_cts = _cts.Recreate()).Token;
        }

        protected bool Cancelled => _cts.IsCancellationRequested;

        protected override void Unbind()
        {
            _cts?.Cancel();
            base.Unbind();
        }
    }
}
