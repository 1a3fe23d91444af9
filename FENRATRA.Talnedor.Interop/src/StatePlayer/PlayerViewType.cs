namespace FENRATRA.Talnedor.Interop
{
    /// <summary>How the state player's renderer draws: on screen, or at a fixed video size.</summary>
    public enum PlayerViewType
    {
        rvtDefault = 0,
        rvtVirtualReality = 1,
        rvtVideo2D = 2,
        rvtVideoOmniDirectionalStereo = 3
    }

    /// <summary>Whether flashing colours blink by the wall clock or by the replayed time.</summary>
    public enum PlayerFlashingColourTiming
    {
        flashColoursInRealTime = 0,
        flashColoursInSimTime = 1
    }
}
