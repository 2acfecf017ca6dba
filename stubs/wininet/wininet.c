/* Stand-in for WinINet's InternetGetConnectedState (wininet.dll) under Mono on Linux.
 * Built as libwininet.so beside the service's exe, where Mono resolves DllImport("wininet.dll").
 * Reports connected when a non-loopback network interface is up. */
#include <ifaddrs.h>
#include <net/if.h>

int InternetGetConnectedState(int *flags, int reserved)
{
    struct ifaddrs *list, *ifa;
    int connected = 0;
    (void)reserved;
    if (flags)
        *flags = 0;
    if (getifaddrs(&list) != 0)
        return 0;
    for (ifa = list; ifa; ifa = ifa->ifa_next)
        if ((ifa->ifa_flags & IFF_UP) && !(ifa->ifa_flags & IFF_LOOPBACK))
            connected = 1;
    freeifaddrs(list);
    return connected;
}
