/*
 * Gives tracking classes a Track helper that calls, by reflection, each handler in a delegate's
 * invocation list with the given arguments, and does nothing when the delegate is null.
 */
namespace CalveNor.Shared.Trackings
{
    using System;
    using System.Reflection;

    internal class TrackingBase
    {
        private protected void Track(MethodBase trackingMethod, MulticastDelegate multicastDelegate, params object[] parameters)
        {
            if (multicastDelegate == null) return;

            var subscribers = multicastDelegate.GetInvocationList();

            foreach (var subscriber in subscribers)
            {
                // The parameters array must match each handler's signature; otherwise reflection
                // throws instead of calling that handler.
                subscriber.Method.Invoke(subscriber.Target, parameters);
            }
        }
    }
}
