/*
 * Gives each T one shared instance, created with new T() on the first read of Instance.
 */
namespace STAR {
	public class Singleton<T> where T : new() {
		static T _ssgi = default(T);
		static public T Instance {
			get { return _ssgi == null ? _ssgi = new T() : _ssgi; }
		}
	}
}
