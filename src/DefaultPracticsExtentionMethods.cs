/*
 * Helpers for wiring tasks and frames together. Task extensions fill list frames from results,
 * show and hide indicator frames on the main thread, and end page refreshes. Controller base
 * classes gate binding on a frame supporting a part interface. Language controllers refresh
 * display text or hints when the culture or translation setting changes. The static Dispatcher
 * starts background work and passes callbacks to the main-thread dispatcher service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SolmeTix
{
    public static class DefaultPracticsExtentionMethods
    {
        /// <summary>
        /// Maps each result element through converter and assigns the results as a new observable
        /// collection inside the callback given to OnCompletedOnUI. The P : B constraint lets
        /// Cast&lt;B&gt; succeed, and an empty array yields an empty collection.
        /// </summary>
        public static Task<T[]> InflateListFrame<T, B, P>(this Task<T[]> task, ListFrame<B> listFrame, Func<T, P> converter)
            where B : class
            where P : class, B
        {
            return task.OnCompletedOnUI(result => listFrame.DataSource = result.Select(converter).Cast<B>().ToObservableCollection());
        }

        /// <summary>
        /// Flattens the results: two elements converted to 3 and 0 items give 3 rows.
        /// </summary>
        public static Task<T[]> InflateListFrame<T, B, P>(this Task<T[]> task, ListFrame<B> listFrame, Func<T, IEnumerable<P>> converter)
            where B : class
            where P : class, B
        {
            return task.OnCompletedOnUI(result => listFrame.DataSource = result.SelectMany(converter).Cast<B>().ToObservableCollection());
        }

        public static Task<T> InflateListFrame<T, B, P>(this Task<T> task, ListFrame<B> listFrame, Func<T, IEnumerable<P>> converter)
            where B : class
            where P : class, B
        {
            return task.OnCompletedOnUI(result => listFrame.DataSource = converter(result).Cast<B>().ToObservableCollection());
        }

        public static Task<T> AttachIndicator<T>(this Task<T> task, IndicatorFrame indicator, string ruleName = null)
        {
            // An already completed task is returned untouched, and no indicator is shown for it.
            if (task.IsCompleted) return task;

            Dispatcher.RunOnMainThread(() => indicator.ShowIndicator(ruleName));

            // The same ruleName is passed to show and hide so the two calls pair up.
            return task.OnContinueOnUI(() => indicator.HideIndicator(ruleName));
        }

        public static Task AttachIndicator(this Task task, IndicatorFrame indicator, string ruleName = null)
        {
            if (task.IsCompleted) return task;

            Dispatcher.RunOnMainThread(() => indicator.ShowIndicator(ruleName));

            return task.OnContinueOnUI(() => indicator.HideIndicator(ruleName));
        }

        public static Task<T> AttachFaultIndicator<T>(this Task<T> task, IndicatorFrame indicator, string ruleName = null)
        {
            // Successful completion returns at once. A task that is already faulted shows the
            // indicator and returns without registering a hide, so the indicator stays up. A
            // running or cancelled task shows it and hands the hide to OnFaultCleanup.
            if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled) return task;

            Dispatcher.RunOnMainThread(() => indicator.ShowIndicator(ruleName));

            if (task.IsFaulted) return task;

            return task.OnFaultCleanup(() => indicator.HideIndicator(ruleName));
        }

        public static Task AttachFaultIndicator(this Task task, IndicatorFrame indicator, string ruleName = null)
        {
            if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled) return task;

            Dispatcher.RunOnMainThread(() => indicator.ShowIndicator(ruleName));

            if (task.IsFaulted) return task;

            return task.OnFaultCleanup(() => indicator.HideIndicator(ruleName));
        }

        /// <summary>
        /// Shows without ever hiding; pair it with HideIndicator later in the chain.
        /// </summary>
        public static Task ShowIndicator(this Task task, IndicatorFrame indicator, string ruleName = null)
        {
            if (task.IsCompleted) return task;

            Dispatcher.RunOnMainThread(() => indicator.ShowIndicator(ruleName));

            return task;
        }

        public static Task<T> ShowIndicator<T>(this Task<T> task, IndicatorFrame indicator, string ruleName = null)
        {
            if (task.IsCompleted) return task;

            Dispatcher.RunOnMainThread(() => indicator.ShowIndicator(ruleName));

            return task;
        }

        public static Task HideIndicator(this Task task, IndicatorFrame indicator, string ruleName = null)
        {
            // Unlike the show methods, this has no IsCompleted check, so the hide is always
            // attached.
            return task.OnContinueOnUI(() => indicator.HideIndicator(ruleName));
        }

        public static Task<T> HideIndicator<T>(this Task<T> task, IndicatorFrame indicator, string ruleName = null)
        {
            return task.OnContinueOnUI(() => indicator.HideIndicator(ruleName));
        }

        public static Task<T> EndRefresh<T>(this Task<T> task, IPageVM pageVM, bool succeded = true)
        {
            // The explicit cast throws if pageVM is not an IFrame, and ?. skips EndRefresh when As
            // returns null.
            return task.OnContinueOnUI(() => ((IFrame)pageVM).As<RefreshableFrame>()?.EndRefresh(succeded));
        }

        public static IListFrame AttachEmptySourceFrame(this IListFrame listFrame, IFrame frame, bool hidden = true)
        {
            var collection = listFrame.DataSource as System.Collections.Specialized.INotifyCollectionChanged;
            // Sets the initial visibility from hidden; afterwards the frame is hidden whenever
            // ItemsCount > 0.
            Dispatcher.RunOnMainThread(() => { if (hidden) frame.Hide(); else frame.ShowAndEnable(); });
            var collectionHandler = new System.Collections.Specialized.NotifyCollectionChangedEventHandler((s, e) => Dispatcher.RunOnMainThread(() => frame.SetHidden(listFrame.ItemsCount > 0)));
            if (collection != null) collection.CollectionChanged += collectionHandler;
            // The handlers share the captured collection variable, so replacing DataSource moves
            // the collection handler to the new collection. Cleanup then detaches from whichever
            // collection is current.
            System.ComponentModel.PropertyChangedEventHandler handler = (s, e) =>
            {
                if (e.PropertyName == nameof(listFrame.DataSource))
                {
                    // Detaches from the old collection first so its later changes stop toggling
                    // the frame.
                    if (collection != null) collection.CollectionChanged -= collectionHandler;
                    collection = listFrame.DataSource as System.Collections.Specialized.INotifyCollectionChanged;
                    if (collection != null) collection.CollectionChanged += collectionHandler;
                    // Recomputes straight away because the new source may already hold items.
                    Dispatcher.RunOnMainThread(() => frame.SetHidden(listFrame.ItemsCount > 0));
                }
            };
            listFrame.PropertyChanged += handler;
            listFrame.RunWhenCleanup(() =>
            {
                listFrame.PropertyChanged -= handler;
                if (collection != null) collection.CollectionChanged -= collectionHandler;
            });
            return listFrame;
        }
    }

    /// <summary>
    /// Binding controller base for frames that need no typed view.
    /// </summary>
    public abstract class FrameController<FRAME> : BindingController<object, FRAME>
    {
    }

    public abstract class PartBindingController<VIEW, FRAME, PART> : BindingController<VIEW, FRAME>
        where VIEW : class
        where FRAME : IFrame
    {
        /// <summary>
        /// Binds only when the frame supports PART; Part exposes that facet of the frame.
        /// </summary>
        protected override bool CanBind { get { return Frame.Is<PART>(); } }

        protected PART Part { get { return Frame.As<PART>(); } }
    }

    public abstract class PartController<FRAME, PART> : FrameController<FRAME>
        where FRAME : IFrame
    {
        protected override bool CanBind { get { return Frame.Is<PART>(); } }

        protected PART Part { get { return Frame.As<PART>(); } }
    }

    /// <summary>
    /// Marker attribute for classes only, with no members.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiredAttribute : Attribute
    {
    }

    /// <summary>
    /// Binds only when an ILanguageService is registered, and refreshes the hint immediately and on
    /// each culture or translation change.
    /// </summary>
    public class EditorFrameLanguageController : FrameController<IEditorFrame>
    {
        protected override bool CanBind { get { return Container.HasEntry<ILanguageService>(); } }

        protected override void Bind()
        {
            Language.CurrentCultureChanged += OnCultureChanged;
            Language.TranslationEnabledChanged += OnTranslationEnableChanged;
            Frame.UpdateDisplayHint();
        }

        private void OnTranslationEnableChanged(bool enabled)
        {
            Frame.UpdateDisplayHint();
        }

        private void OnCultureChanged(System.Globalization.CultureInfo culture)
        {
            Frame.UpdateDisplayHint();
        }

        protected override void Unbind()
        {
            // Detaches the same method handlers before base.Unbind, so the frame is not refreshed
            // after unbinding.
            Language.CurrentCultureChanged -= OnCultureChanged;
            Language.TranslationEnabledChanged -= OnTranslationEnableChanged;
            base.Unbind();
        }
    }

    /// <summary>
    /// Same pattern as the editor controller, refreshing DisplayText instead of the hint.
    /// </summary>
    [RunsBeforeAll]
    public class TextFrameLanguageController : FrameController<ITextFrame>
    {
        protected override bool CanBind { get { return Container.HasEntry<ILanguageService>(); } }

        protected override void Bind()
        {
            Language.CurrentCultureChanged += OnCultureChanged;
            Language.TranslationEnabledChanged += OnTranslationEnableChanged;
            Frame.UpdateDisplayText();
        }

        private void OnTranslationEnableChanged(bool enabled)
        {
            Frame.UpdateDisplayText();
        }

        private void OnCultureChanged(System.Globalization.CultureInfo culture)
        {
            Frame.UpdateDisplayText();
        }

        protected override void Unbind()
        {
            Language.CurrentCultureChanged -= OnCultureChanged;
            Language.TranslationEnabledChanged -= OnTranslationEnableChanged;
            base.Unbind();
        }
    }

    public static class Dispatcher
    {
        /// <summary>
        /// Resolves the dispatcher service on every call rather than caching it.
        /// </summary>
        public static bool IsMainThread => Service<IMainThreadDispatcher>.GetInstance().IsMainThread;

        public static void RunOnMainThread(Action action)
        {
            var dispatcher = Service<IMainThreadDispatcher>.GetInstance();
            dispatcher.BeginInvoke(action);
        }

        public static void RunAsync(Action action)
        {
            // The returned task is discarded, so callers cannot await the work or observe its
            // exceptions.
            Task.Factory.StartNew(action);
        }

        public static void RunAsyncThenCallbackOnUIThread(Action action, Action callback)
        {
            Task.Factory.StartNew(() =>
            {
                // If action throws, RunOnMainThread is never reached and callback never runs.
                action.Invoke();
                RunOnMainThread(callback);
            });
        }

        public static void RunAsyncThenCallbackOnUIThread<RESULT>(Func<RESULT> action, Action<RESULT> callback)
        {
            Task.Factory.StartNew(() =>
            {
                var result = action.Invoke();
                RunOnMainThread(PrepareCallback(callback, result));
            });
        }

        private static Action PrepareCallback<RESULT>(Action<RESULT> callback, RESULT result)
        {
            // Captures result in a closure so the main thread receives a parameterless Action.
            return () => callback.Invoke(result);
        }
    }
}
