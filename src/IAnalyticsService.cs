using System;
using System.Collections;
using System.Collections.Generic;

namespace SolmeTix
{
    /// <summary> Сервис для сбора аналитики. Этот сервис является интерфейсом представления аналитических результатов. 
    /// Конкретное описание URL-схемы и формата данных отчетов предоставляется в модуле SolmeTix.Analytics. </summary>
    public interface IAnalyticsService
    {
        /// <summary>
        /// Parameters are typed as object, so any frame or page can be logged without a dependency
        /// on concrete classes.
        /// </summary>
        void LogFrameExecute(object frame, string type);
        void LogPageOpen(object pageVM);
        void LogPageClose(object pageVM);
        void LogEditorActionRequest(object frame, EditorRequestType request);
        /// <summary>
        /// Title is optional and defaults to null; result is generic so value types are passed
        /// without boxing at the call site.
        /// </summary>
        void LogDialogResult<T>(T result, object pageVM, string message, string title = null);
        void LogListFrameDataSourceChanged(object frame, IEnumerable dataSource);
        /// <summary>
        /// Optional arguments default to null, so a start event can omit content, outcome and
        /// exception that only a completion event carries.
        /// </summary>
        void LogHttpRequest(HttpAnalyticsEventType eventType, int requestId, string methodType, Uri uri, string content = null, bool? isSuccessful = null, Exception ex = null);
         
        /// <summary> Трекинг события с произвольным заголовком и данными. Данные могут содержать вспомогательную информацию, но они 
        /// не должны дублировать информацию в заголовке, иначе статистическая группировка будет нарушенной. 
        /// Таким методом следует пользоваться, если необходимо нетривиальная аналитика. Более частые случаи должны 
        /// быть покрыты заранее выделенными описаниями для этого есть отдельные методы и отдельный URL-схемы. </summary>
        void LogCustomEvent(string title, Dictionary<string, object> dataDictionary = null);
    }
}
