/*
 * Registers the framework's default services and controllers, which BootstrapperRunner places
 * ahead of application modules so that they can override them, for example
 * UnavailableLocationService for ILocationService. The message bus goes through Replace where the
 * other services use Register.
 */
using SolmeTix.Presentation;
using SolmeTix.Presentation.Controllers;
using System;

namespace SolmeTix;

class SolmeTixModule : Module
{
    public override void RegisterServices(ICompositionBatch batch)
    {
        batch.Register<ILocationService>(() => new UnavailableLocationService());
        batch.Register<IPrioritySolver>(() => new PrioritySolver());
        batch.Register<IBindingManager>(() => new BindingManager());
        batch.Register<IContentBuilderService>(() => new ContentBuilder.ContentBuilderService());
        batch.Replace<IMessageBus>(() => new LocalInMemoryMessageBus());

        batch.RegisterController(() => new TextFrameLanguageController());
        batch.RegisterController(() => new EditorFrameLanguageController());
        batch.RegisterController(() => new PageBindingController());
        batch.RegisterController(() => new DateTimeFrameController());
    }
}
