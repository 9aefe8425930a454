/*
 * Hooks a pooled object implements to react when it is spawned and despawned.
 */
namespace DorneBex.Utils
{
	public interface IPooledObject
	{
		void OnSpawn();
		void OnDespawn();
	}
}
