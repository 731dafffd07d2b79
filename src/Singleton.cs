using UnityEngine;
 
//this class will make a clean version of singleton in our system by extending it
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static bool m_ShuttingDown = false;
    private static object m_Lock = new object();
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            // Once the app quits, Instance returns null instead of recreating an object during
            // teardown.
            if (m_ShuttingDown)
            {
                return null;
            }
 
            

            lock (m_Lock)
            {
                // An instance already in the scene is preferred over creating a new persistent
                // one.
                if (m_Instance == null)
                {
                    
                    // Search for existing instance.
                    m_Instance = (T)FindObjectOfType(typeof(T));
 
                    // Create new instance if one does not exist.
                    if (m_Instance == null)
                    {
                        var singletonObject = new GameObject();
                        m_Instance = singletonObject.AddComponent<T>();
                        singletonObject.name = typeof(T).ToString() + " (Singleton)";
 
                        //make instance persitant
                        DontDestroyOnLoad(singletonObject);
                    }
                }
 
                return m_Instance;
            }
        }
    }
 
 
    private void OnApplicationQuit()
    {
        m_ShuttingDown = true;
    }
 
 
    private void OnDestroy()
    {
        // A destroyed instance is forgotten, so the next call finds or creates another.
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }
}
