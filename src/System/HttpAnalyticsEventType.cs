/*
 * Lists HTTP analytics events, covering request start, finish and failure as well as request and
 * response content.
 */
namespace System
{
    public enum HttpAnalyticsEventType
    {
        REQUEST_STARTED,
        REQUEST_FINISHED,
        REQUEST_CONTENT,
        RESPONSE_CONTENT,
        REQUEST_FAILED,
    }
}
