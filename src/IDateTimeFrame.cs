/*
 * Declares a date and time editor frame that joins text display with editor behaviour. It adds a
 * nullable selected date with optional bounds, a time zone, a calendar and input settings.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace SolmeTix
{
    public interface IDateTimeFrame : ITextFrame, IFrame, INotifyPropertyChanged, IEditorFrame
    {
        DateTime? SelectedDate { get; set; }
        DateTime? MinDate { get; set; }
        DateTime? MaxDate { get; set; }
        TimeZoneInfo TimeZone { get; set; }
        Calendar Calendar { get; set; }
        int MinuteInterval { get; set; }
        DateInputMode Mode { get; set; }
        DateInputStyle Style { get; set; }

        string ConvertDateToString(DateTime? date);
        new string ReadFormat { get; set; }
        /// <summary>
        /// Redeclared with a setter, hiding the get-only Text inherited from ITextFrame.
        /// </summary>
        new string Text { get; set; }
    }
}
