/*
 * Handler shapes for area and checkpoint events; countdown handlers also get the whole seconds
 * left.
 */
namespace Dordevel.InGameEnvironments
{
    public delegate void CheckpointActionEventHandler(object sender);
    public delegate void PlayableAreaEventHandler(object sender);
    public delegate void CountdownEventHandler(object sender, int seconds);
}
