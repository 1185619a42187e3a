/*
 * Shared TCP listen port, plus the multicast address and port for announcements.
 */
namespace RemoteBrain
{
    public class NetworkPort
    {
		public static int RemoteBrainPort = 61234;
		public static int MulticastPort = 6123;
		public static string MulticastAddress = "224.5.6.7";
    }
}
