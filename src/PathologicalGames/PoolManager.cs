using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// Provides static access to all instances of SpawnPool subclasses indexed by their  
	/// names. Automatically adds a new pool to the scene when you access one that doesn't
	/// exist. Simplifies the access of pool, which can be stored in a Dictionary but without
	/// the hasel of having a separate Dictionary and management class.
	/// <remarks>Isn't it funny how scary a little blog of code can look when you don't 
	/// understand it (and how much you hate it if you did write it).</remarks>
	/// </summary>
	/// <example><code>
	/// Transform objInst = PoolManager.Pools["MyPool"].Spawn("MyPrefabType");
	/// 
	/// if ( PoolManager.Pools.NamesAsString.IndexOf("MyBullets") == -1 )
	/// {
	///		PoolManager.Pools.CreatePool("MyBullets");
	///		Debug.Log("No pool for bullets! Created one.");
	/// }
	/// </code></example>
	public static class PoolManager
	{
		/// <summary>
		/// The one shared registry for the whole program. readonly only stops the instance being
		/// replaced; pools inside it can still be created.
		/// </summary>
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}
}
