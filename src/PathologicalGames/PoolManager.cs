using UnityEngine;

namespace PathologicalGames 
{
	/// <summary>
	/// Holds one static collection of spawn pools. The field cannot be reassigned, but the
	/// collection's contents can change.
	/// </summary>
	public static class PoolManager
	{
		/// Contains all pools spawned at any time through the static class.	
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}
}
