/*
 * Declares a publish and subscribe bus where handlers register per message type with a thread
 * choice and are removed by their token.
 */
using System;

namespace SolmeTix
{
    public interface IMessageBus
    {
        void Publish(object message);
        ISubscribtionToken SubscribeOn<MESSAGE>(Action<MESSAGE> handler, bool holdHandler,
            SubscribtionCallingThread callingThread);

        void Unsubscribe(ISubscribtionToken token);
    }
}
