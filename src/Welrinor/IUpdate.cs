namespace Welrinor
{
    /// <summary>
    /// An object polled by WelrinorUpdateManager at the interval it registered with.
    /// </summary>
    public interface IUpdate
    {
        void WelrinorUpdate();
    }
}
