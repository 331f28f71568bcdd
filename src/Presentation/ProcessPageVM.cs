/*
 * Page view model with only a process indicator, initially hidden, and a process error panel,
 * exposed as IFrame and IErrorPanelFrame through explicit IProcessPageVM members.
 */
using SolmeTix.Presentation.Frames;

namespace SolmeTix.Presentation
{
	public abstract class ProcessPageVM : PageVM, IProcessPageVM 
	{
		public IndicatorFrame ProcessIndicator { get; private set; }
		public ErrorPanelFrame ProcessErrorPanel { get; private set; }

		public ProcessPageVM() : base()
		{
			this.ProcessIndicator = new IndicatorFrame { Exists = false };
			this.ProcessErrorPanel = new ErrorPanelFrame ();
		}

		#region IProcessPageVM

		IFrame IProcessPageVM.ProcessIndicator
		{
			get { return this.ProcessIndicator; }
		}

		IErrorPanelFrame IProcessPageVM.ProcessErrorPanel
		{
			get { return this.ProcessErrorPanel; }
		}

		#endregion
	}
}
