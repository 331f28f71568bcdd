using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Threading.Tasks.Sources;
using System.Threading;

namespace SolmeTix
{
    /// <summary> Контроллер получения/обновления данных страницы. </summary>
    public interface IDataController
    {
        /// <summary>
        /// When set, loads should not run at the same time.
        /// </summary>
        bool ExclusiveLoading { get; set; }
        /// <summary>
        /// Links the value read by the expression to a data key.
        /// </summary>
        void Link<TYPE>(Expression<Func<TYPE>> expr, string key);
        void Link<TYPE>(Expression<Func<TYPE>> expr, string onPropertyName, string key);
        /// <summary>
        /// The load function receives the token so an older request can be cancelled when a new one
        /// starts.
        /// </summary>
        Task<N> Load<N>(string key, Func<CancellationToken, Task<N>> loadFunc, CancellationToken token = default);
    }

    /// <summary>
    /// The data controller of a view and the data holder frame it fills.
    /// </summary>
    public interface IDataController<VIEW, FRAME> : IDataController
    {
    }
}
