/*
 * Static front to the IMessageBus resolved from Service on every call, so each call uses whichever
 * instance is registered at that moment.
 */
using System;

namespace SolmeTix
{
    public static class GlobalMessageBus
    {
        static IMessageBus Bus
        {
            get{ return Service<IMessageBus>.GetInstance(); }
        }

        public static void Publish(object message)
        {
            Bus.Publish(message);
        }

        public static ISubscribtionToken SubscribeOn<MESSAGE>(Action<MESSAGE> handler, bool holdHandler, SubscribtionCallingThread callingThread)
        {
            return Bus.SubscribeOn(handler, holdHandler, callingThread);
        }

        /// <summary>
        /// Holds the handler strongly with an unspecified thread, which the buses here invoke on
        /// the publishing thread.
        /// </summary>
        public static ISubscribtionToken SubscribeOn<MESSAGE>(Action<MESSAGE> handler)
        {
            return Bus.SubscribeOn(handler, true, SubscribtionCallingThread.Unspecified);
        }

        public static void Unsubscribe(ISubscribtionToken token)
        {
            Bus.Unsubscribe(token);
        }
    }
}
