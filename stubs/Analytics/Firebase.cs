// Stand-in for the Firebase Unity SDK's app object (Firebase.FirebaseApp, DependencyStatus): the
// dependency check answers at once; there is no Firebase to reach.
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available
	}

	public sealed class FirebaseApp
	{
		FirebaseApp()
		{
		}

		public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
		{
			return Task.FromResult(DependencyStatus.Available);
		}
	}
}
