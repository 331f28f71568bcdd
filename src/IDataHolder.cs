using SolmeTix.SystemExtensions.Domain;
using System;
using System.Collections.Generic;

namespace SolmeTix {
    /// <summary>
    /// Values are kept as object under string keys, and Data is read-only, so every change goes
    /// through Add, Set, Remove, Clear or ReplaceData. Add only accepts a new key and Get only an
    /// existing one; both throw otherwise, so call HasKey first when a key may or may not exist.
    /// </summary>
    public interface IDataHolder {

        /// <summary>
        /// The key value storage
        /// </summary>
        public ReadonlyDictionary<string, object> Data { get; }

        /// <summary>
        /// Replaces data
        /// </summary>
        public void ReplaceData(IDictionary<string, object> data);

        /// <summary>
        /// Forcefully calls all subscribers
        /// </summary>
        public void NotifyAllSubscribers();

        /// <summary>
        /// Forcefully calls all subscribers to be aware of parameters changed
        /// </summary>
        public void NotifyParamsChanged(string key);

        /// <summary>
        /// Subscribes to value change in data by key
        /// </summary>
        public void Subscribe<T>(string key, Action<T> handler);

        /// <summary>
        /// Subscribes to all changes in data
        /// </summary>
        public void SubscribeOnAnyData(Action<string> handler);

        /// <summary>
        /// Adds data to storage,
        /// throws exception if data already exists
        /// </summary>
        public void Add<T>(string key, T value);

        /// <summary>
        /// Sets value of data in storage
        /// </summary>
        public void Set<T>(string key, T value);

        /// <summary>
        /// Clears data storage
        /// </summary>
        public void Clear();

        /// <summary>
        /// Removes data from storage
        /// </summary>
        public void Remove(string key);

        /// <summary>
        /// Checks if data value exists by key
        /// </summary>
        public bool HasKey(string key);

        /// <summary>
        /// Returns value from storage,
        /// throws exception if data not exists
        /// </summary>
        public T Get<T>(string key);

        /// <summary>
        /// Returns untyped values from storage
        /// </summary>
        public object GetAbstract(string key);
    }
}
