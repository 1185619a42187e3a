namespace RemoteBrain
{
    public class NetworkPort
    {
		public const int RemoteBrainPort = 61234;
		public const int MulticastPort = 6123;
		public const string MulticastAddress = "224.5.6.7";
    }
}
