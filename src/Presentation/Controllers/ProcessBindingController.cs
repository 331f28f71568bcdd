/*
 * Two controller bases run an abstract async Process while showing the view model's process
 * indicator, and they hide it whether Process succeeds or throws. A thrown exception goes to
 * OnProcessError, which by default shows its message in the process error panel and passes
 * OnHideError as the panel's callback.
 */
using System;
using System.Threading.Tasks;

namespace SolmeTix.Presentation.Controllers
{
	public abstract class ProcessBindingController<VIEW, VM> : BindingController<VIEW, VM>
        where VIEW : class
		where VM : IProcessPageVM
	{
		protected abstract Task Process();

		/// <summary>
		/// Because this is async void, callers cannot await completion, so results and errors are
		/// handled only inside this method.
		/// </summary>
		protected virtual async void StartProcess()
		{			
			Frame.ProcessIndicator.ShowAndEnable();

			try
			{
				await Process();
				Frame.ProcessIndicator.Hide();
			}
			catch(Exception ex)
			{
				Frame.ProcessIndicator.Hide();
				OnProcessError(ex);
			}
		}

		protected virtual void OnProcessError(Exception ex)
		{
			Frame.ProcessErrorPanel.Show(null, ex.Message, OnHideError);
		}

		protected virtual void OnHideError()
		{
		}
	}

	public abstract class ProcessBindingController<VM> : FrameController<VM>
		where VM : IProcessPageVM
	{
		protected abstract Task Process();

		protected virtual async void StartProcess()
		{			
			Frame.ProcessIndicator.ShowAndEnable();

			try
			{
				await Process();
				Frame.ProcessIndicator.Hide();
			}
			catch(Exception ex)
			{
				Frame.ProcessIndicator.Hide();
				OnProcessError(ex);
			}
		}

		protected virtual void OnProcessError(Exception ex)
		{
			Frame.ProcessErrorPanel.Show(null, ex.Message, OnHideError);
		}

		protected virtual void OnHideError()
		{
		}
	}
}
