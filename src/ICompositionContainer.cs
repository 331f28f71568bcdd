/*
 * Contract for a disposable service locator that also lists external service locators.
 */
using System;
using System.Collections.Generic;

namespace SolmeTix
{
    public interface ICompositionContainer : IServiceLocator, IDisposable
    {
        IEnumerable<IServiceLocator> ExternalServiceLocators { get; }
    }
}
