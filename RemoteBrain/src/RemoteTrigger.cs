/*
 * Pairs an integer ID and a name with a RemoteBrainServer.LocalFunc callback, which Trigger
 * invokes directly.
 */
namespace RemoteBrain
{
	public class RemoteTrigger
	{
		private int mID;
		private string mName;
		private RemoteBrainServer.LocalFunc mFunc;

        public int id { get { return mID; } }
		public string name { get { return mName; } }

		public RemoteTrigger(int id, string name, RemoteBrainServer.LocalFunc func)
		{
			mID = id;
			mName = name;
			mFunc = func;
		}

		public void Trigger()
		{
			mFunc();
		}
	}
}
