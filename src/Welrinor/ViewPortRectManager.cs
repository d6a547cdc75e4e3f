namespace Welrinor
{
    /// <summary>
    /// Owner of the camera viewport. The cameras draw to the whole screen as set in the scenes, so
    /// starting it only makes the manager exist.
    /// </summary>
    public class ViewPortRectManager : WelrinorSingleton<ViewPortRectManager>
    {
        public void Initialize()
        {
        }
    }
}
