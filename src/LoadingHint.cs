/// <summary>
/// The loading overlay shown while a level loads; it fades in and out like Loading.
/// </summary>
public class LoadingHint : Loading
{
}
