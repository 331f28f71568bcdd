/*
 * Contracts linking views to frames, which are objects that expose state and commands and raise
 * property-change notifications. A binding manager attaches a frame to a view, detaches it again
 * and reports the current binding of a view; a binding controller performs one such binding.
 * Controller factories state which view and frame types a controller handles and provide a
 * delegate that creates it, and filters can exclude a combination of types. The remaining frame
 * interfaces describe the state a view reads for buttons, check boxes, text editors, lists,
 * progress bars and images, and the list contract draws on a data-source interface for indexed
 * access to items.
 */
using System.Collections;
using System.ComponentModel;

namespace SolmeTix.Presentation
{
    public interface IBase64ImageFrame : IFrame, INotifyPropertyChanged
    {
        string Source { get; }
    }

    public interface IBinding
    {
        object Frame { get; }
    }

    public interface IBindingController
    {
        bool Bind(object view, object frame);

        void Unbind();
    }

    public interface IBindingManager
    {
        void Bind(object view, object frame);

        void Unbind(object view);

        IBinding GetViewBinding(object view);
    }

    public interface IButtonFrame : ICommandFrame, IFrame, INotifyPropertyChanged
    {
        string Text { get; set; }
    }

    public interface ICheckBoxFrame : IFrame, INotifyPropertyChanged
    {
        string Text { get; }
        /// <summary>
        /// Being nullable, the value has a third state besides true and false.
        /// </summary>
        bool? Checked { get; set; }
    }

    public interface ICommandFrame : IFrame, INotifyPropertyChanged
    {
        void Execute();
    }

    public interface IControllerFactory
    {
        System.Type ControllerType { get; }

        System.Type ViewType { get; }

        System.Type FrameType { get; }

        /// <summary>
        /// The delegate creates controllers for the ViewType and FrameType pair described by this
        /// factory.
        /// </summary>
        System.Func<IBindingController> Factory { get; }
    }

    public interface IControllerFilter
    {
        /// <summary>
        /// Receives the same three types that a controller factory exposes, so a decision can be
        /// made for each factory.
        /// </summary>
        bool Skip(System.Type controllerType, System.Type viewType, System.Type frameType);
    }

    public interface IDataSourceProvider
    {
        IEnumerable DataSource { get; }

        int ItemsCount { get; }

        /// <summary>
        /// Items are read by position, from 0 up to ItemsCount minus one.
        /// </summary>
        object GetItemAtIndex(int index);

        long GetItemId(object item);

        string GetItemType(object item);
    }

    public interface IEditorFrame : IFrame, INotifyPropertyChanged
    {
        string DisplayText { get; }

        string Hint { get; }

        bool Active { get; set; }
    }

    public interface IErrorPanelFrame : IFrame, INotifyPropertyChanged
    {
        ITextFrame ErrorMessage { get; }

        ICommandFrame RetryCommand { get; }
    }

    public interface IListFrame : IFrame, INotifyPropertyChanged, IDataSourceProvider
    {
        /// <summary>
        /// Selection is kept as integer positions, not as item objects.
        /// </summary>
        int[] SelectedItemsIndexes { get; set; }

        void ItemClick(object item);

        string GetItemCategory(object item);
    }

    public interface IMainThreadDispatcher
    {
        void BeginInvoke(System.Action action);
    }

    public interface IProgressBarFrame : IFrame, INotifyPropertyChanged
    {
        int Value { get; set; }

        /// <summary>
        /// MaxValue has only a getter, while Value can also be set.
        /// </summary>
        int MaxValue { get; }
    }

    public interface ITextEditorFrame : IEditorFrame, IFrame, INotifyPropertyChanged
    {
        string Text { get; set; }

        int MaxLength { get; }
    }

    public interface ITextFrame : IFrame, INotifyPropertyChanged
    {
        string Text { get; }
    }

    public interface IUnbindable
    {
        void Unbind();
    }

    public interface IUriImageFrame : IFrame, INotifyPropertyChanged
    {
        string Uri { get; }
    }
}
