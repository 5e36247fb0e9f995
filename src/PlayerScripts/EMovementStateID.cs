namespace Dordevel.PlayerScripts
{
    /// <summary>
    /// Flying is 0, so an unset state reads Flying; the example sets Grounded by hand.
    /// </summary>
    public enum EMovementStateID
    {
        Flying,
        Grounded,
        Gliding,
        Motionless
    }
}
