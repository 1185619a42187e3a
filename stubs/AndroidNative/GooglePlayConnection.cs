// Stand-in for the Android native plug-in's Google Play connection: connect() always succeeds, on the next frame,
// as a signed-in player would.
using System;

public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public class GooglePlayConnectionResult
{
	public bool IsSuccess;
	public int code;
}

public class GooglePlayConnection
{
	private static GooglePlayConnection instance;

	public static GooglePlayConnection Instance
	{
		get { return instance ?? (instance = new GooglePlayConnection()); }
	}

	public static GPConnectionState state { get; private set; }

	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	public void connect()
	{
		if (state != GPConnectionState.STATE_DISCONNECTED)
			return;
		state = GPConnectionState.STATE_CONNECTING;
		AndroidNativeFrames.Later(delegate
		{
			state = GPConnectionState.STATE_CONNECTED;
			if (ActionConnectionResultReceived != null)
				ActionConnectionResultReceived(new GooglePlayConnectionResult { IsSuccess = true, code = 0 });
		});
	}
}
