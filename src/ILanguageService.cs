/*
 * Declares translation of strings under a current culture, with change events for the culture and
 * for the translation switch.
 */
using System;
using System.Globalization;

namespace SolmeTix
{
    public interface ILanguageService
    {
        bool TranslationEnabled { get; set; }
        string Translate(string value);
        CultureInfo CurrentCulture { get; set; }
        event Action<CultureInfo> CurrentCultureChanged;
        event Action<bool> TranslationEnabledChanged;
    }
}
