/*
 * Page view model that combines DataPageVM's data, loading indicator and load-error panel with a
 * separate process indicator and process error panel, exposed through IProcessPageVM.
 */
using SolmeTix.Presentation.Frames;

namespace SolmeTix.Presentation
{
	public abstract class ComplexPageVM<T> : DataPageVM<T>, IProcessPageVM
    {
        public IndicatorFrame ProcessIndicator { get; private set; }
        public ErrorPanelFrame ProcessErrorPanel { get; private set; }

        public ComplexPageVM() : base()
        {
            // Exists = false keeps the process indicator hidden until a process shows it; both
            // constructors repeat this setup.
            this.ProcessIndicator = new IndicatorFrame { Exists = false };
            this.ProcessErrorPanel = new ErrorPanelFrame();
        }

        public ComplexPageVM(T defaultData) : base(defaultData)
        {
            this.ProcessIndicator = new IndicatorFrame { Exists = false };
            this.ProcessErrorPanel = new ErrorPanelFrame();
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
