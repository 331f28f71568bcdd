/*
 * Contract for deciding, from the controller, view and frame types, whether to skip a controller.
 */
using System;

namespace SolmeTix
{
    public interface IControllerFilter
    {
        bool Skip(Type controllerType, Type viewType, Type frameType);
    }
}
