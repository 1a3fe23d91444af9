namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Changes the colour of a part of a flashing component
    /// </summary>
    public delegate void ChangeComponentColorCaller(IFlashingColorSubscriber component, string partName, IResourceColor rc);
}
