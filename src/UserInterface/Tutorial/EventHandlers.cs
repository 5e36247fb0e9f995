namespace Dordevel.UserInterface.Tutorial
{
	public delegate void ConditionEventHandler(object sender);
	public delegate void TutorialActionEventHandler(object sender);
}
