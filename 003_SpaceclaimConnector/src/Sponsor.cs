using System;
using System.Runtime.Remoting.Lifetime;

namespace Melmedex.MaterialDesigner.Connector
{
    /// <summary>
    /// Sponsor object that is indefinitely renewed to keep objects alive.
    /// </summary>
    public sealed class Sponsor : MarshalByRefObject, ISponsor
    {
        /// <summary>
        /// Constructor & instance
        /// </summary>
        private static readonly Sponsor instance = new Sponsor();
        /// <summary>
        /// Private so Instance is the only sponsor, shared by every registered object.
        /// </summary>
        private Sponsor() { }
        public static Sponsor Instance { get { return instance; } }

        /// <summary>
        /// Eliminates the initial (infinite) lease time of the object *and* any
        /// existing sponsors, resulting in a Null lease for the object.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        /// <summary>
        /// Register a MarshalByRefObject with the sponsor.
        /// </summary>
        /// <param name="obj">object to register</param>
        public void Register(MarshalByRefObject obj)
        {
            // Null-lease objects never expire, so there is nothing to sponsor. Each Renewal
            // extends the lease by its InitialLeaseTime, so a registered object stays alive until
            // unregistered.
            var lease = obj.GetLifetimeLease();
            if (lease != null)
                lease.Register(this);
        }

        /// <summary>
        /// Unregister a MarshalByRefObject from the sponsor.
        /// </summary>
        /// <param name="obj">object to unregister</param>
        public void Unregister(MarshalByRefObject obj)
        {
            // Required for every registered object that should become collectable; otherwise
            // renewal never stops.
            var lease = obj.GetLifetimeLease();
            if (lease != null)
                lease.Unregister(this);
        }

        /// <summary>
        /// Request for sponsorship of the specified lease object.
        /// </summary>
        /// <param name="lease">The lease for which to request sponsorship.</param>
        /// <returns>The amount of time to extend the lease.</returns>
        public TimeSpan Renewal(ILease lease) { return lease.InitialLeaseTime; }
    }
}
