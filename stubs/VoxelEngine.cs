// Stand-in for the voxel engine package: GameManager imports its namespace and uses nothing of it.
// A namespace is seen from another assembly only through a type in it.
namespace VoxelEngine
{
    internal static class Nothing
    {
    }
}
