/*
 * Exposes PoolManager's pool named "Default" as a static field, looked up when the class is
 * initialized.
 */
using PathologicalGames;

public class DefaultPool
{
    public static SpawnPool pool = PoolManager.Pools["Default"];
}
