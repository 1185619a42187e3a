// Stand-in for the iOS native plug-in's ISN_Result: whether a Game Center request succeeded.
public class ISN_Result
{
	public bool IsSucceeded { get; private set; }

	public ISN_Result(bool succeeded)
	{
		IsSucceeded = succeeded;
	}
}
