using System;
using System.Collections.Generic;
using System.Linq;
using SolmeTix.SystemExtensions.Domain;

namespace SolmeTix
{
    /// <summary>
    /// Page view model holding the page's data. Add, Set, ReplaceData and the Notify methods call
    /// the key's subscribers with its value and the SubscribeOnAnyData subscribers with its key.
    /// </summary>
    public class PageVM : Frame, IPageVM, IDataHolder
    {
        readonly Dictionary<string, object> _data = new Dictionary<string, object>();
        readonly Dictionary<string, List<Action<object>>> _subscribers = new Dictionary<string, List<Action<object>>>();
        readonly List<Action<string>> _anyDataSubscribers = new List<Action<string>>();

        public PageVM()
        {
            Data = new ReadonlyDictionary<string, object>(_data);
        }

        bool _active;
        public bool Active
        {
            get { return _active; }
            set
            {
                if (_active == value)
                    return;
                _active = value;
                FirePropertyChanged(nameof(Active));
            }
        }

        public ReadonlyDictionary<string, object> Data { get; }

        public void ReplaceData(IDictionary<string, object> data)
        {
            _data.Clear();
            foreach (var pair in data)
                _data.Add(pair.Key, pair.Value);

            NotifyAllSubscribers();
        }

        public void NotifyAllSubscribers()
        {
            foreach (var key in _data.Keys.ToArray())
                NotifyParamsChanged(key);
        }

        /// <summary>
        /// Key subscribers are called only while the key holds a value.
        /// </summary>
        public void NotifyParamsChanged(string key)
        {
            if (_data.TryGetValue(key, out var value) && _subscribers.TryGetValue(key, out var handlers))
                foreach (var handler in handlers.ToArray())
                    handler(value);

            foreach (var handler in _anyDataSubscribers.ToArray())
                handler(key);
        }

        public void Subscribe<T>(string key, Action<T> handler)
        {
            _subscribers.GetOrAdd(key, x => new List<Action<object>>()).Add(value => handler((T)value));
        }

        public void SubscribeOnAnyData(Action<string> handler)
        {
            _anyDataSubscribers.Add(handler);
        }

        public void Add<T>(string key, T value)
        {
            // Dictionary.Add throws for a key already there.
            _data.Add(key, value);
            NotifyParamsChanged(key);
        }

        public void Set<T>(string key, T value)
        {
            _data[key] = value;
            NotifyParamsChanged(key);
        }

        public void Clear()
        {
            _data.Clear();
        }

        public void Remove(string key)
        {
            _data.Remove(key);
        }

        public bool HasKey(string key)
        {
            return _data.ContainsKey(key);
        }

        public T Get<T>(string key)
        {
            return (T)GetAbstract(key);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a missing key, as Get does.
        /// </summary>
        public object GetAbstract(string key)
        {
            return _data[key];
        }
    }
}
