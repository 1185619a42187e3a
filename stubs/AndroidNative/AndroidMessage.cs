// Stand-in for the Android native plug-in's AndroidMessage pop-up: nothing is shown; each message is recorded.
using System.Collections.Generic;

public class AndroidMessage
{
	// Stand-in's own: every message created, in order.
	public static readonly List<AndroidMessage> shown = new List<AndroidMessage>();

	public string title;
	public string message;

	public static AndroidMessage Create(string title, string message)
	{
		AndroidMessage popup = new AndroidMessage { title = title, message = message };
		shown.Add(popup);
		return popup;
	}
}
