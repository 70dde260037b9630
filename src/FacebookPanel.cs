using UnityEngine;

/// <summary>
/// The Facebook container on the level result popups. The popups show it on opening and close it
/// through ExitFacebookPanel when they are left.
/// </summary>
public class FacebookPanel : MonoBehaviour
{
	public void ExitFacebookPanel()
	{
		gameObject.SetActive(false);
	}
}
