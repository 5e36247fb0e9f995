/*
 * A two-valued switch whose default value, zero, is Disabled.
 */
namespace Dordevel
{
	public enum ECheckpointAnimationExperiment
	{
		Disabled,
		Enabled
	}
}
