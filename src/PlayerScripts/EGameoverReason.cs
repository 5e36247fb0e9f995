namespace Dordevel.PlayerScripts
{
    /// <summary>
    /// Crash is 0, the value of an unset reason.
    /// </summary>
    public enum EGameoverReason
    {
        Crash,
        NoFuel,
        OutOfArea
    }
}
