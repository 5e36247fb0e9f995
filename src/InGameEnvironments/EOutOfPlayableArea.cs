namespace Dordevel.InGameEnvironments
{
    /// <summary>
    /// What happens when the countdown outside the playable area reaches zero.
    /// </summary>
    public enum EOutOfPlayableArea
    {
        RespawnNearCheckpoint,
        GameOver
    }
}
