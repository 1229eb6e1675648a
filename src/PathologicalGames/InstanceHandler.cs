/*
 * Provides the points where pooled objects are created and destroyed. Each helper calls the
 * matching public delegate if one is assigned, and otherwise falls back to Unity's Instantiate or
 * Destroy. Assigning either delegate therefore changes how every caller of these helpers builds or
 * removes instances.
 */
using UnityEngine;
using System;

namespace PathologicalGames 
{
	/// <summary>
	/// Contains delegates used to instantiate and destroy GameObjects.  Allows them to be overridden with custom behavior.
	/// </summary>
	public static class InstanceHandler
	{
        //Delegate for instantiating the prefab.
        public delegate GameObject InstantiateDelegate(GameObject prefab, Vector3 pos, Quaternion rot);
		/// <summary>
		/// Called by SpawnPool to create a new instance.  Defaults to Instantiate(prefab, pos, rot) with GameObject typing.
		/// </summary>
        public static InstantiateDelegate InstantiateDelegates;
		
        //Delegate for destroying the instance.
        public delegate void DestroyDelegate(GameObject instance);
		/// <summary>
		/// Called when SpawnPool needs to destory an instance.  Defaults to Destroy(instance).
        /// </summary>
        public static DestroyDelegate DestroyDelegates;
        //Internal Functions

        /// <summary>
        /// Calls the InstantiateDelegate which is used to create new instances.
        /// </summary>
        /// <param name="prefab">The GameObject to instantiate.</param>
        /// <param name="pos">The position to create the instance at.</param>
        /// <param name="rot">The rotation to create the instance with.</param>
        /// <returns>A GameObject of the newly created instance.</returns>
		static internal GameObject InstantiatePrefab(GameObject prefab, Vector3 pos, Quaternion rot){
			// If several handlers are combined into the delegate, all of them run and the instance
			// returned is the last handler's.
			if (InstantiateDelegates != null)
			{
				// Nothing checks the handler's return value, so a null result goes straight back
				// to the caller.
				return InstantiateDelegates(prefab, pos, rot);
			}
			else{ return GameObject.Instantiate(prefab, pos, rot) as GameObject;}
		}
        /// <summary>
        /// Calls the DestroyDelegate which is used to destroy (or pool) instances.
        /// </summary>
        /// <param name="instance">The instance to destroy.</param>
        static internal void DestroyInstance(GameObject instance)
		{
			// Combined handlers all run in order, and none of them triggers the default Destroy.
			if (DestroyDelegates != null)
			{
				DestroyDelegates(instance);
			}
			else{ GameObject.Destroy(instance);}
		}
	}
}
