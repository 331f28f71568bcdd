/*
 * Lets a binding controller hand out cancellation tokens for its work, and cancels the current
 * token's source when the controller unbinds.
 */
using System.Threading;
using static System.SystemExtentionMethods;

namespace SolmeTix.Presentation
{
	public abstract class CancellableBindingController<VIEW, FRAME> : BindingController<VIEW, FRAME> where VIEW : class
	{
		CancellationTokenSource _cts;

		protected CancellationToken RecreateToken() => (_cts = _cts.Recreate()).Token;

		protected override void Unbind()
		{
			_cts?.Cancel();

			base.Unbind();
		}
	}
}
