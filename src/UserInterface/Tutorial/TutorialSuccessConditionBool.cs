/*
 * Adds a serialized boolean that subclasses compare their target's on/off state against.
 */
using UnityEngine;

namespace Dordevel.UserInterface.Tutorial
{
	public abstract class TutorialSuccessConditionBool : TutorialSuccessCondition
	{
		[Header("Condition settings")]
		[SerializeField]
		protected bool targetValue = false;
	}
}
