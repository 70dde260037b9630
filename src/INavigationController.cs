/// <summary>
/// A screen on the stack that decides whether the back button may close it.
/// </summary>
public interface INavigationController
{
    bool OnBackButton();
}
