/*
 * Collects all registered build parts, sorts them once with the priority solver and builds one
 * BuildChain per part Context. The sorted order is kept within each chain. The chains are then
 * served by context name through an indexer that can also replace them.
 */
using SolmeTix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolmeTix
{
	public interface IContentBuilderService
    {
        ContentBuilder.IBuildChain this[string context] { get; set; } 
    }
}

namespace SolmeTix.ContentBuilder
{
    internal sealed class ContentBuilderService : IContentBuilderService
    {
        private readonly Dictionary<string, IBuildChain> _map = new Dictionary<string, IBuildChain>();
        //------------------------------------------------
        public ContentBuilderService()
        {
            var parts = Service<IBuildPart>.GetAllInstances().ToList();
            // The whole list is sorted before grouping, so each context's chain keeps that global
            // order and is built with ordered set to skip a second sort.
            SolveDependencyAndReorder(parts);

            var map = new Dictionary<string, List<IBuildPart>>();
            foreach (var part in parts)
                map.GetOrAdd(part.Context, x => new List<IBuildPart>()).Add(part);
            foreach (var kv in map)
                this._map.Add(kv.Key, new BuildChain(kv.Key, kv.Value, true));
        }
        //------------------------------------------------
        private static void SolveDependencyAndReorder(List<IBuildPart> builders)
        {
            var arr = builders.ToArray();
            builders.Clear();
            builders.AddRange(Service<IPrioritySolver>.GetInstance().Sort(arr));
        }
        //------------------------------------------------
        public IBuildChain this[string context]
        {
            // Reads without the lock the setter takes; GetOrDefault gives null for an unknown
            // context.
            get { return this._map.GetOrDefault(context); }
            set { lock (this._map) this._map[context] = value; }
        }
    }

}
