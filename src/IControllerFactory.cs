using System;

namespace SolmeTix
{
    /// <summary>
    /// Фабрика контроллеров.
    /// </summary>
    public interface IControllerFactory
    {
        /// <summary> Тип контроллера </summary>
        Type ControllerType { get; }

        /// <summary> Тип представления, которое управляется этим контроллером </summary>
        Type ViewType { get; }

        /// <summary> Тип модели контрола, которое управляется этим контроллером</summary>
        Type FrameType { get; }

        /// <summary> Создание экземпляра </summary>
        Func<IBindingController> Factory { get; }
    }
}
