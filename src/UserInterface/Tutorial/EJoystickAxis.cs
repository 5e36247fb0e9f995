namespace Dordevel.UserInterface.Tutorial
{
	/// <summary>
	/// Numbered by position from 0; Horizontal is the default.
	/// </summary>
	public enum EJoystickAxis
	{
		Horizontal,
		Vertical,
		Both
	}
}
