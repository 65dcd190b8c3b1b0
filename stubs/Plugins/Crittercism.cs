// Stand-in for Crittercism (the crash-reporting SDK): it keeps the user name that crash reports
// would carry.
public static class Crittercism
{
	public static string Username { get; private set; }

	public static void SetUsername(string username)
	{
		Username = username;
	}
}
