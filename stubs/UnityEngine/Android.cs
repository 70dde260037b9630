// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass): there is no Java side, so
// every call gives the default value; a call asking for a Java object gives an empty one, whose calls
// give defaults again.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;

		internal AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Default<T>();
		}

		protected static T Default<T>()
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject("java.lang.Object");
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			return Default<T>();
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Default<T>();
		}
	}
}
