namespace Welrinor {
    /// <summary>
    /// One instance per scene, destroyed with its scene; the next scene's copy takes over.
    /// </summary>
    public class WelrinorSingletonScene<T> : WelrinorSingletonSafe<T> where T : UnityEngine.MonoBehaviour {
    }
}
