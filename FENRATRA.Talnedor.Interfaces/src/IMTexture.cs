namespace FENRATRA.Talnedor
{
    /// <summary>
    /// LoadFromFile returns success as a bool.
    /// </summary>
    public interface IMTexture
    {
        /// <summary> Loads from file.</summary>
        /// <param name="fileName">File name</param>
        bool LoadFromFile(string fileName);
    }
}
