/// <summary>
/// Creates one shared T lazily on the first read of instance.
/// </summary>
public class Singleton<T> where T: class, new() {
	private static T mInstance;
	
	public static T instance {
		get {
			if (Singleton<T>.mInstance == null) {
				Singleton<T>.mInstance = new T();
			}
			return Singleton<T>.mInstance;
		}
	}
}
