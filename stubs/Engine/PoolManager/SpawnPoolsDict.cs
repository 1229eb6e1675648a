// Stands in for PoolManager's SpawnPoolsDict (PathologicalGames), the collection of spawn pools
// that PoolManager.Pools holds. The game makes it and adds no pool, so it holds nothing.
namespace PathologicalGames
{
    public class SpawnPoolsDict
    {
    }
}
