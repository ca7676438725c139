/*
 * Supplies the name, type and port that BonjourAnnouncer.Start reads each time it starts while
 * stopped.
 */
using System;

namespace BelraFen
{
    public interface IBonjourAnnouncerDelegate
    {
        string bonjourServiceName(BonjourAnnouncer announcer);

        string bonjourServiceType(BonjourAnnouncer announcer);

        UInt16 bonjourServicePort(BonjourAnnouncer announcer);
    }
}
