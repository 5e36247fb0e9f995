/*
 * Shared test for float-valued tutorial targets: the value is optionally made absolute, then
 * compared with targetValue using the chosen operator.
 */
using UnityEngine;

namespace Dordevel.UserInterface.Tutorial
{
	public abstract class TutorialSucessConditionFloat : TutorialSuccessCondition
	{
		[Header("Value settings")]
		[SerializeField]
		protected EComparisonOperator targetOperator;
		[SerializeField]
		protected bool valueIsAbs = true;
		[SerializeField]
		protected float targetValue = 1.0f;
		
		protected bool CheckConditions(float axisValue)
		{
			// An input of -0.8 becomes 0.8, so More than 0.5 passes for either direction.
			if (valueIsAbs)
			{
				axisValue = Mathf.Abs(axisValue);
			}

			switch (targetOperator)
			{
				case EComparisonOperator.More:
				{
					return axisValue > targetValue;
				}
				case EComparisonOperator.MoreOrEquals:
				{
					return axisValue >= targetValue;
				}
				case EComparisonOperator.Equals:
				{
					// This is exact float equality: with targetValue 1.0, only a value of exactly
					// 1.0 passes.
					return axisValue == targetValue;
				}
				case EComparisonOperator.Less:
				{
					return axisValue < targetValue;
				}
				case EComparisonOperator.LessOrEquals:
				{
					return axisValue <= targetValue;
				}
				default:
				{
					return false;
				}
			}
		}
	}
}
