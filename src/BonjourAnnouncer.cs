/*
 * Registers one network service through the DNS-SD library, taking its name, type and port from
 * the delegate in askFor each time Start runs while stopped, and ends that registration in Stop or
 * in the finalizer. All instances share one static service object, while each instance keeps its
 * own registration handle.
 */
using System;

namespace BelraFen
{
    public class BonjourAnnouncer
    {
        /// <summary>
        /// Must be set before Start; while it is null, Start registers nothing and returns false.
        /// </summary>
        public IBonjourAnnouncerDelegate askFor;

        /// <summary>
        /// Shared by every instance; the first constructor to run creates it.
        /// </summary>
        private static Bonjour.DNSSDService m_service = null;
        private Bonjour.DNSSDService m_register = null;
        private string serviceName;
        private string serviceType;
        private UInt16 servicePort;
        private bool isRunning = false;

        public BonjourAnnouncer()
        {
            if (m_service == null)
            { m_service = new Bonjour.DNSSDServiceClass(); }
        }

        public bool Start()
        {
            if ((!isRunning) && (askFor != null))
            {
                this.serviceName = askFor.bonjourServiceName(this);
                this.serviceType = askFor.bonjourServiceType(this);
                this.servicePort = askFor.bonjourServicePort(this);
                try
                {
                    // The handle returned here is kept so that Stop can end exactly this
                    // registration.
                    m_register = m_service.Register(0, 0, serviceName, serviceType, null, null, servicePort, null, null);
                    // Set only after Register returns without throwing, so a failed registration
                    // is logged and Start returns false.
                    isRunning = true;
                }
                catch (Exception excpt)
                {
                    SimpleLogger.LogMessage(excpt.ToString());
                }
            }
            return (isRunning);
        }

        public void Stop()
        {
            if (isRunning && m_register != null)
            {
                // Cleared before the call, and the exception is swallowed, so a failing Stop still
                // leaves the announcer able to Start again.
                isRunning = false;
                try
                {
                    m_register.Stop();
                    m_register = null;
                }
                catch (Exception) { }
            }
        }

        ~BonjourAnnouncer()
        {
            Stop();
        }

    }
}
