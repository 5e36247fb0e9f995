/*
 * Three checkpoint shapes; CheckpointSwapper picks its prefab by matching a checkpoint's Type to
 * one of these.
 */
namespace Dordevel.InGameEnvironments
{
    public enum ECheckpointType
    {
        Cube,
        Ring,
        Arrow
    }
}
