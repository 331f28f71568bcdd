/*
 * Base view model for pages that show loaded data, holding the Data property, a hidden loading
 * indicator, a load-error panel and a RefreshableFrame extension.
 */
using System.ComponentModel;
using SolmeTix.Presentation.Frames;
using SolmeTix.Presentation.Frames.Extentions;

namespace SolmeTix.Presentation
{
	public abstract class DataPageVM<T> : PageVM, IDataPageVM 
	{
		public Property<T> Data { get; private set; }
		public IndicatorFrame DataLoadingIndicator { get; private set; }
		public ErrorPanelFrame DataLoadErrorPanel { get; private set; }

		public DataPageVM() : base()
		{
			this.Data = new Property<T> ();
			this.DataLoadingIndicator = new IndicatorFrame { Exists = false };
			this.DataLoadErrorPanel = new ErrorPanelFrame ();
			// Re-raises changes of Data.Value as a change of Data itself, so bindings to the page
			// see new data.
			Data.PropertyChanged += OnDataChanged;
			this.ExtendBy<RefreshableFrame> (new RefreshableFrame ());
		}


		void OnDataChanged (object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Property<T>.Value))
			{
                this.FirePropertyChanged(nameof(Data));
			}
		}

		public DataPageVM(T defaultData) : this()
		{
			// this() runs first, so the change handler is already attached when the default value
			// is assigned.
			this.Data.Value = defaultData;
		}

		#region IDataPageVM

		IFrame IDataPageVM.DataLoadingIndicator
		{
			get { return DataLoadingIndicator; }
		}

		IErrorPanelFrame IDataPageVM.DataLoadErrorPanel
		{
			get { return DataLoadErrorPanel; }
		}

		object IDataPageVM.Data
		{
            get { return Data.Value; }
		}

		#endregion
	}
}
