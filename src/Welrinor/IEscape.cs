namespace Welrinor {
    /// <summary>
    /// Receives the back key from WelrinorEscape while it is the latest one added.
    /// </summary>
    public interface IEscape {
        void Escaped();
    }
}
