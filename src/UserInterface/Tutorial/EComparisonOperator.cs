namespace Dordevel.UserInterface.Tutorial
{
	/// <summary>
	/// None is the unset value, which never passes a check.
	/// </summary>
	public enum EComparisonOperator
	{
		None,
		More,
		MoreOrEquals,
		Equals,
		Less,
		LessOrEquals
	}
}
