// Stand-in for Apple's Bonjour service (its COM interop: DNSSDService, DNSSDServiceClass), a host
// service that can't be had here. It announces nothing on the network: it prints one line on
// standard output when a service is registered and one when that registration is stopped.
using System;

namespace Bonjour
{
    public interface DNSSDService
    {
        DNSSDService Register(int flags, uint ifIndex, string serviceName, string regtype, string domain, string host, ushort port, object record, object eventManager);

        void Stop();
    }

    public class DNSSDServiceClass : DNSSDService
    {
        private string registration;

        public DNSSDService Register(int flags, uint ifIndex, string serviceName, string regtype, string domain, string host, ushort port, object record, object eventManager)
        {
            var registered = new DNSSDServiceClass { registration = string.Format("{0} ({1}) on port {2}", serviceName, regtype, port) };
            Console.WriteLine("Bonjour: registered " + registered.registration);
            return registered;
        }

        public void Stop()
        {
            Console.WriteLine("Bonjour: stopped " + registration);
        }
    }
}
