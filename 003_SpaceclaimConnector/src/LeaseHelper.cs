using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace Melmedex.MaterialDesigner.Connector
{
    /// <summary>
    /// Lease accessor helper class.
    /// </summary>
    internal static class LeaseHelper
    {
        /// <summary>
        /// Return the lease object associated with the specified MarshalByRefObject *if* it was created; null otherwise.
        /// </summary>
        /// <param name="obj">MarshalByRefObject whose ILease is needed</param>
        /// <returns>ILease for this object *if* the lease was created; null otherwise.</returns>
        public static ILease GetLifetimeLease(this MarshalByRefObject obj)
        {
            // Objects whose InitializeLifetimeService returns null have no lease; the as-cast
            // yields null instead of throwing, so callers must check.
            return RemotingServices.GetLifetimeService(obj) as ILease;
        }
    }
}
