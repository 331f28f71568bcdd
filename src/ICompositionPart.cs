using System;

namespace SolmeTix
{
    /// <summary> Описание сервиса, который можно сконструировать. </summary>
    public interface ICompositionPart
    {
        /// <summary> Тип сервиса, котрый можно сконструировать. </summary>
        Type ServiceType { get; }

        /// <summary> Создание сервиса по описанию. </summary>
        /// <returns> Новый сервис. </returns>
        IServiceEntry BuildServiceEntry();
    }
}
