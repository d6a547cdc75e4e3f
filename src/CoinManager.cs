/*
 * Makes the coin manager a singleton that survives scene loads. Instance finds or creates one
 * object, and Awake destroys any second copy. Once the live copy is destroyed or the application
 * quits, Instance returns null from then on.
 */
using UnityEngine;
using Welrinor;

public class CoinManager : BaseCoinManager
{

	#region Singleton
    private static object _lock = new object();
    private static CoinManager _instance;
    private static bool applicationIsQuitting = false;

    public void OnDestroy()
    {
        // Only the live instance going away marks the quit; a destroyed duplicate does not.
        if (!applicationIsQuitting && _instance == this)
        {
            AppIsQuiting();
            applicationIsQuitting = true;
        }
    }

    public void OnApplicationQuit()
    {
        if (!applicationIsQuitting)
        {
            AppIsQuiting();
            applicationIsQuitting = true;
        }
    }

    /// <summary>
    /// Hook run at most once, on whichever comes first: OnDestroy of the live instance or
    /// OnApplicationQuit.
    /// </summary>
    protected virtual void AppIsQuiting()
    {
        
    }

    public static bool HasInstance
    {
        get
        {
            if (applicationIsQuitting)
                return false;
            
            // Reading HasInstance goes through Instance, so it creates the manager when none
            // exists yet.
            return Instance != null;
        }
    }

    public static CoinManager Instance {
        get {
            if (applicationIsQuitting) {
                WelrinorLog.Error(typeof(CoinManager) +
                    " [Welrinor.Singleton] is already destroyed. Returning null. Please check HasInstance first before accessing instance in destructor.");
                return null;
            }
            
			lock(_lock) {
				if (_instance == null) {
					_instance = (CoinManager) FindObjectOfType(typeof(CoinManager));

					if (_instance == null && !applicationIsQuitting)
					{
						var go = new GameObject();
						_instance = go.AddComponent<CoinManager>();
						go.name  = typeof(CoinManager).ToString() + " [Welrinor.SingleTon]";
						DontDestroyOnLoad(go);
					}
				}
				
				return _instance;
			}
		}
	}

	protected void Awake()
    {
		if ( _instance && _instance != this ) {
			WelrinorLog.Info( name + " : Destroying double instance." );
			Destroy( gameObject );
		} else {
			// The first instance to wake claims the static slot, even before Instance is ever
			// read.
			_instance = this;
			DontDestroyOnLoad( gameObject );
		}
	}
	
	#endregion

    new public void Initialize()
    {
       // Calling this reloads the count from PlayerPrefs under the fixed key, replacing any
       // in-memory value.
       Initialize( 10, "SampleCoinManagerKey" );
    }
}
