using System.Collections.Generic;

namespace SolmeTix
{
    /// <summary> Пакет изменений в контейнере. </summary>
    public interface ICompositionBatch
    {
        /// <summary> Добавить описание сервиса в новый пакет. </summary>
        void AddPart(ICompositionPart part);

        /// <summary> Удалить описание сервиса из нового пакета. </summary>
        void RemovePart(ICompositionPart part);
        
        /// <summary> Добавить локатор сервисов в новый пакет. </summary>
        void AddExternalServiceLocator(IServiceLocator serviceLocator);
        
        /// <summary> Все сервисы, которые были добавлись в пакет (изменения). </summary>
        IEnumerable<ICompositionPart> Parts { get; }

        /// <summary> Все локаторы сервисов, которые были добавлены в пакет (изменения). </summary>
        IEnumerable<IServiceLocator> ExternalServiceLocators { get; }
    }
}
