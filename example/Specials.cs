// The prefabs of the enemy specials, as their prefab files would hold them: the zombee that comes out
// of its hood (its cloaked and infested meshes and its burst effect), the infested bee, the rhino
// beetle that leaves a flea when killed, the pesticide plane with its cloud and the factory with one
// child per stage; and the cage's collider, on which a bee is dropped to free the caged one.
using System.Linq;
using System.Text;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.Utils.FSM;
using UnityEngine;

namespace Example
{
	public static class Specials
	{
		private static PlaneController g_Plane;
		private static Facility g_Facility;

		public static void RegisterPrefabs(Transform in_Cage, Transform in_DeathEffect)
		{
			if (g_Plane != null)
			{
				return;
			}
			Build.Add<SphereCollider>(in_Cage.gameObject, "m_IsTrigger", true, "m_Radius", 0.3f);
			Build.Prefab("FighterBee", () => Zombee(in_DeathEffect));
			Build.Prefab("Enemy_InfestedBee", () => MainScene.Enemy<AttackerState>(UnitManager.UnitType.Enemy_InfestedBee, in_DeathEffect));
			Build.Prefab("Enemy_RhinoBeetle", () =>
			{
				EnemyMobileUnit beetle = MainScene.Enemy<AttackerState>(UnitManager.UnitType.Enemy_RhinoBeetle, in_DeathEffect);
				Build.Add<SpawnOnDeath>(beetle.gameObject, "m_UnitType", UnitManager.UnitType.Enemy_Flea);
				return beetle;
			});
			Transform cloud = Build.Prefab("PesticideCloud", () => Build.Object("PesticideCloud").transform);
			g_Plane = Build.Prefab("PesticidePlane", () => Build.Add<PlaneController>(Build.Object("PesticidePlane"), "m_PesticideCloudPrefab", cloud));
			g_Facility = Build.Prefab("Facility", () =>
			{
				GameObject root = Build.Object("Facility", null, "Facility");
				GameObject[] stages = new GameObject[3];
				for (int i = 0; i < stages.Length; i++)
				{
					stages[i] = Build.Object("Stage" + (i + 1), root.transform);
				}
				return Build.Add<Facility>(root, "m_StageObjects", stages);
			});
		}

		// The Level's plane and factory prefabs.
		public static void SetLevelPrefabs(Level in_Level)
		{
			Build.Set(in_Level, "m_PlanePrefab", g_Plane, "m_FacilityPrefab", g_Facility);
		}

		// A zombee: an enemy whose AI starts in ZombeeState, with the renderer whose mesh it swaps and
		// the particle system on the AI object.
		private static EnemyMobileUnit Zombee(Transform in_DeathEffect)
		{
			EnemyMobileUnit zombee = MainScene.Enemy<ZombeeState>(UnitManager.UnitType.FighterBee, in_DeathEffect);
			SkinnedMeshRenderer renderer = zombee.GetComponentInChildren<Animator>().gameObject.AddComponent<SkinnedMeshRenderer>();
			GameObject ai = zombee.GetComponentInChildren<StackFSM>().gameObject;
			ai.AddComponent<ParticleSystem>();
			Build.Add<ZombeeState>(ai, "m_Renderer", renderer, "m_InfestedMesh", BlankMesh("ZombeeInfested"), "m_CloakedMesh", BlankMesh("ZombeeCloaked"));
			return zombee;
		}

		// What `screen` adds to a unit's line: a cloaked enemy, a caged or infected bee.
		public static string State(Unit in_Unit)
		{
			EnemyUnitData enemy = in_Unit.unitData as EnemyUnitData;
			WorkerBee bee = in_Unit as WorkerBee;
			return (enemy != null && enemy.isCurrentlyCloaked ? ", cloaked" : "") + (bee != null && bee.isCaged ? ", caged" : "")
				+ (bee != null && bee.isInfected ? ", infected" : "");
		}

		// The plane, its clouds with the resources of the tile under each, and the factories with the
		// stage they show.
		public static void Describe(StringBuilder in_Text, HexGrid in_Grid)
		{
			foreach (PlaneController plane in Object.FindObjectsOfType<PlaneController>())
			{
				in_Text.AppendLine("pesticide plane at " + in_Grid.ConvertWorldCoordsToAxialCoords(plane.transform.position));
			}
			foreach (Transform cloud in Object.FindObjectsOfType<Transform>().Where(t => t.name == "PesticideCloud(Clone)"))
			{
				HexTile tile = in_Grid.GetHexTile(in_Grid.ConvertWorldCoordsToAxialCoords(cloud.position));
				ResourceContainer resources = tile != null ? tile.resources : null;
				in_Text.AppendLine("pesticide cloud on " + in_Grid.ConvertWorldCoordsToAxialCoords(cloud.position) + (resources == null ? "" : ", "
					+ tile.resourceType.ToString().ToLower() + " " + (int)resources.GetAvailableResources(tile.resourceType) + "/" + (int)resources.GetResourceCapacity(tile.resourceType)));
			}
			foreach (Facility facility in Object.FindObjectsOfType<Facility>())
			{
				int stage = Enumerable.Range(0, facility.transform.childCount).FirstOrDefault(i => facility.transform.GetChild(i).gameObject.activeSelf);
				in_Text.AppendLine("factory at " + facility.GetCoords() + ", stage " + (stage + 1) + "/" + facility.transform.childCount);
			}
		}

		private static Mesh BlankMesh(string in_Name)
		{
			Mesh mesh = new Mesh();
			mesh.name = in_Name;
			return mesh;
		}
	}
}
