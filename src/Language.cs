/*
 * Routes translation and culture settings to a registered ILanguageService and falls back when
 * none exists. Without the service, Translate returns its input, TranslationEnabled reads false
 * and ignores writes, CurrentCulture reads the UI culture, and event subscriptions are dropped.
 * Setting CurrentCulture always updates CultureInfo.CurrentUICulture before passing the value on,
 * so the UI culture changes even without the service.
 */
using System;
using System.Globalization;

namespace SolmeTix;

public static class Language
{
    public static string Translate(this string self)
    {
        if (!Container.HasEntry<ILanguageService>())
        {
            return self;
        }

        return Service.Translate(self);
    }

    public static bool TranslationEnabled
    {
        get => Container.HasEntry<ILanguageService>() && Service.TranslationEnabled;
        set
        {
            if (!Container.HasEntry<ILanguageService>())
            {
                return;
            }

            Service.TranslationEnabled = value;
        }
    }

    public static CultureInfo CurrentCulture
    {
        get => Container.HasEntry<ILanguageService>() ? Service.CurrentCulture : CultureInfo.CurrentUICulture;
        set
        {
            CultureInfo.CurrentUICulture = value;

            if (!Container.HasEntry<ILanguageService>())
            {
                return;
            }

            Service.CurrentCulture = value;
        }
    }

    /// <summary>
    /// A handler added while no service is registered is not stored anywhere, so it does not fire
    /// even if a service is registered later; removing it then likewise does nothing.
    /// </summary>
    public static event Action<CultureInfo> CurrentCultureChanged
    {
        add
        {
            if (!Container.HasEntry<ILanguageService>())
            {
                return;
            }

            Service.CurrentCultureChanged += value;
        }
        remove
        {
            if (!Container.HasEntry<ILanguageService>())
            {
                return;
            }

            Service.CurrentCultureChanged -= value;
        }
    }

    public static event Action<bool> TranslationEnabledChanged
    {
        add
        {
            if (!Container.HasEntry<ILanguageService>())
            {
                return;
            }

            Service.TranslationEnabledChanged += value;
        }
        remove
        {
            if (!Container.HasEntry<ILanguageService>())
            {
                return;
            }

            Service.TranslationEnabledChanged -= value;
        }
    }

    private static ILanguageService Service => System.Service<ILanguageService>.GetInstance();
}
