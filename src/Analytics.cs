/*
 * Forwards UI and HTTP analytics events to the registered IAnalyticsService, and drops them when
 * no such service is registered. Each method checks Container.HasEntry first, so a missing
 * analytics service never makes logging throw. Container.HasEntry itself throws until a
 * bootstrapper has set the provider, so these calls need the container built first. The service is
 * looked up again on each call through the private Service property and is not kept in a field.
 */
using System.Collections;
using System.Collections.Generic;
using SolmeTix.Presentation;

namespace SolmeTix;

public static class Analytics
{
    public static void LogFrameExecute(object frame, string? type = null)
    {
        // Checked on every call, so an analytics service that appears later, for instance in a
        // pushed child container, starts receiving events from then on.
        if (!Container.HasEntry<IAnalyticsService>())
        {
            return;
        }

        Service.LogFrameExecute(frame, type);
    }

    public static void LogPageOpen(object page)
    {
        if (!Container.HasEntry<IAnalyticsService>())
        {
            return;
        }

        Service.LogPageOpen(page);
    }

    public static void LogPageClose(object pageVM)
    {
        if (!Container.HasEntry<IAnalyticsService>())
        {
            return;
        }

        Service.LogPageClose(pageVM);
    }

    public static void LogEditorActionRequest(object pageVM, EditorRequestType request)
    {
        if (!Container.HasEntry<IAnalyticsService>())
        {
            return;
        }

        Service.LogEditorActionRequest(pageVM, request);
    }

    /// <summary>
    /// The generic type argument is passed through unchanged, so the service sees the result's
    /// static type.
    /// </summary>
    public static void LogDialogResult<T>(T result, object pageVM, string message, string? title = null)
    {
        if (!Container.HasEntry<IAnalyticsService>())
        {
            return;
        }

        Service.LogDialogResult<T>(result, pageVM, message, title);
    }

    public static void LogListFrameDataSourceChanged(object frame, IEnumerable dataSource)
    {
        if (!Container.HasEntry<IAnalyticsService>())
        {
            return;
        }

        Service.LogListFrameDataSourceChanged(frame, dataSource);
    }

    public static void LogHttpRequest(HttpAnalyticsEventType eventType, int requestId, string methodType, Uri uri, string? content = null, bool? isSuccessful = null, Exception? ex = null)
    {
        if (!Container.HasEntry<IAnalyticsService>())
        {
            return;
        }

        Service.LogHttpRequest(eventType, requestId, methodType, uri, content, isSuccessful, ex);
    }

    public static void LogCustomEvent(string title, Dictionary<string, object>? dataDictionary = null)
    {
        if (!Container.HasEntry<IAnalyticsService>())
        {
            return;
        }

        Service.LogCustomEvent(title, dataDictionary);
    }

    private static IAnalyticsService Service => System.Service<IAnalyticsService>.GetInstance();
}
