/*
 * Collects composition parts in a list and passes them, with a list of service locators, to a new
 * CompositionContainer when BuildContainer is called. Parts added after that call are not seen by
 * a container that was already built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolmeTix.Composition
{
    public class CompositionBatch : ICompositionBatch
    {
        readonly List<ICompositionPart> _parts = new List<ICompositionPart>();
        readonly List<IServiceLocator> _resolvers = new List<IServiceLocator>();

        public void AddPart(ICompositionPart part)
        {
            if (part == null)
                throw new ArgumentNullException(nameof(part));

            _parts.Add(part);
        }

        public void RemovePart(ICompositionPart part)
        {
            if (part == null)
                throw new ArgumentNullException(nameof(part));

            // Removing a part that is not in the list does nothing; when the same part was added
            // twice, only its first occurrence is removed.
            _parts.Remove(part);
        }

        public IEnumerable<ICompositionPart> Parts
        {
            // Returns a copy of the list, so callers can enumerate it while parts are added or
            // removed.
            get { return _parts.ToArray(); }
        }

        internal CompositionContainer BuildContainer()
        {
            return new CompositionContainer(_parts, _resolvers);
        }
    }
}
