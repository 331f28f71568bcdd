/*
 * Gives a binding controller a cancellation source whose token is cancelled when the controller
 * unbinds.
 */
using System.Threading;
using static System.SystemExtentionMethods;

namespace SolmeTix
{
    public abstract class CancellableBindingController<VIEW, FRAME> 
        : BindingController<VIEW, FRAME> 
            where VIEW : class
    {
        private CancellationTokenSource _cts;

        protected CancellationTokenSource CTS
            => _cts;

        protected CancellationToken Token 
            => _cts.Token;

        /// <summary>
        /// Token and Cancelled read _cts with no null check, so this must run before they are used.
        /// </summary>
        protected CancellationToken RecreateToken()
        {
            return (_cts = _cts.Recreate()).Token;
        }

        protected bool Cancelled => _cts.IsCancellationRequested;

        protected override void Unbind()
        {
            // The null-conditional lets unbind run even if no source was ever created.
            _cts?.Cancel();

            base.Unbind();
        }

    }
}
