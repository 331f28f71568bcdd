using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SolmeTix
{
    /// <summary>
    /// Date and time editor. Its text and editor members come from TextEditorFrame; in Input style
    /// DateTimeFrameController puts the separators of ReadFormat into typed text, at Positions.
    /// </summary>
    public class DateTimeFrame : TextEditorFrame, IDateTimeFrame
    {
        DateTime? _selectedDate;
        public DateTime? SelectedDate
        {
            get { return _selectedDate; }
            set { if (_selectedDate == value) return; _selectedDate = value; FirePropertyChanged(nameof(SelectedDate)); }
        }

        DateTime? _minDate;
        public DateTime? MinDate
        {
            get { return _minDate; }
            set { if (_minDate == value) return; _minDate = value; FirePropertyChanged(nameof(MinDate)); }
        }

        DateTime? _maxDate;
        public DateTime? MaxDate
        {
            get { return _maxDate; }
            set { if (_maxDate == value) return; _maxDate = value; FirePropertyChanged(nameof(MaxDate)); }
        }

        TimeZoneInfo _timeZone;
        public TimeZoneInfo TimeZone
        {
            get { return _timeZone; }
            set { if (_timeZone == value) return; _timeZone = value; FirePropertyChanged(nameof(TimeZone)); }
        }

        Calendar _calendar;
        public Calendar Calendar
        {
            get { return _calendar; }
            set { if (_calendar == value) return; _calendar = value; FirePropertyChanged(nameof(Calendar)); }
        }

        int _minuteInterval;
        public int MinuteInterval
        {
            get { return _minuteInterval; }
            set { if (_minuteInterval == value) return; _minuteInterval = value; FirePropertyChanged(nameof(MinuteInterval)); }
        }

        DateInputMode _mode;
        public DateInputMode Mode
        {
            get { return _mode; }
            set { if (_mode == value) return; _mode = value; FirePropertyChanged(nameof(Mode)); }
        }

        DateInputStyle _style;
        public DateInputStyle Style
        {
            get { return _style; }
            set { if (_style == value) return; _style = value; FirePropertyChanged(nameof(Style)); }
        }

        string _readFormat;
        /// <summary>
        /// Setting it also sets Positions: each character that is no letter is a separator at its
        /// index, so "dd.MM.yyyy" gives '.' at 2 and 5.
        /// </summary>
        public string ReadFormat
        {
            get { return _readFormat; }
            set
            {
                if (_readFormat == value)
                    return;
                _readFormat = value;
                Positions = value?.Select((symbol, index) => (symbol, index)).Where(x => !char.IsLetter(x.symbol)).ToDictionary(x => x.index, x => x.symbol);
                FirePropertyChanged(nameof(ReadFormat));
            }
        }

        /// <summary>
        /// Separators of ReadFormat by index, in ascending order; null while ReadFormat is null.
        /// </summary>
        public Dictionary<int, char> Positions { get; private set; }

        /// <summary>
        /// Formats with ReadFormat in the current language's culture; null gives null.
        /// </summary>
        public string ConvertDateToString(DateTime? date)
        {
            return date?.ToString(ReadFormat, Language.CurrentCulture);
        }

        public override string ToString()
        {
            return string.Format("[DateTimeFrame: SelectedDate={0}, Text={1}, ReadFormat={2}, Style={3}, Mode={4}, State={5}]", SelectedDate, Text, ReadFormat, Style, Mode, State);
        }
    }
}
