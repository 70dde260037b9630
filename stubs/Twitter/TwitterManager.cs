// Stand-in for the Twitter sign-in and posting client (global TwitterManager, reached through
// FacebookManager.twitterInstance): with no Twitter to reach, nobody is signed in, a login ends
// unsuccessful and no post is made.
using System;

public class TwitterManager
{
	public bool isUserLoggin()
	{
		return false;
	}

	public void Login(Action<bool> onDone)
	{
		if (onDone != null)
		{
			onDone(false);
		}
	}

	public void PostDialog(string text, Action<bool> onDone)
	{
		if (onDone != null)
		{
			onDone(false);
		}
	}
}
