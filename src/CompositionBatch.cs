/*
 * Collects composition parts and external service locators before a container exists.
 * BuildContainer hands both lists to a new CompositionContainer, which copies the locators and
 * composes the parts in its constructor, so later changes to this batch do not reach that
 * container. Parts returns an array copy, so callers can enumerate it while adding or removing
 * parts.
 */
using System.Collections.Generic;
using System.Linq;

namespace SolmeTix;

public class CompositionBatch : ICompositionBatch
{
    private readonly List<ICompositionPart> _parts = new List<ICompositionPart>();
    private readonly List<IServiceLocator> _resolvers = new List<IServiceLocator>();

    public void AddPart(ICompositionPart part)
    {
        if (part == null)
        {
            throw new ArgumentNullException(nameof(part));
        }

        _parts.Add(part);
    }

    public void RemovePart(ICompositionPart part)
    {
        if (part == null)
        {
            throw new ArgumentNullException(nameof(part));
        }

        // List.Remove drops only the first part matching by Equals; removing a part that is not
        // present does nothing.
        _parts.Remove(part);
    }

    public IEnumerable<ICompositionPart> Parts => _parts.ToArray();

    public void AddExternalServiceLocator(IServiceLocator resolver)
    {
        if (resolver == null)
        {
            throw new ArgumentNullException(nameof(resolver));
        }

        _resolvers.Add(resolver);
    }

    public IEnumerable<IServiceLocator> ExternalServiceLocators
    {
        get
        {
            foreach (var resolver in _resolvers)
            {
                yield return resolver;
            }
        }
    }

    internal CompositionContainer BuildContainer() => new CompositionContainer(_parts, _resolvers);
}
