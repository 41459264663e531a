/*
 * Base of the game's plain (non-component) singletons: inst creates the one instance on first use.
 */
public class Singleton<T> where T : class, new()
{
    private static T _inst = null;

    public static T inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new T();
            }
            return _inst;
        }
    }
}
