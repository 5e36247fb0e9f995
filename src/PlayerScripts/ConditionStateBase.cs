namespace Dordevel.PlayerScripts
{
    /// <summary>
    /// Base class for win-lose conditions.
    /// </summary>
    public class ConditionStateBase : StateBase
    {
        public EGameoverReason StateId { get; protected set; }
    }
}
