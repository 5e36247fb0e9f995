/*
 * Names two cabin options, OldCabin and NewCabin, as plain enum values.
 */
namespace Dordevel
{
	public enum ECabinExperiment
	{
		OldCabin,
		NewCabin
	}
}
