// The premium items of a level, as the main scene's prefab files would hold them: the scorpion that
// heals the bees around it, the black ninja wasp that hops from enemy to enemy and the dung beetle
// ball that rolls over enemies; and what a player sees of them on the map, with the HUD capacities
// and the worker bee cooldown the research upgrades change.
using System.Linq;
using System.Text;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using UnityEngine;

namespace Example
{
	public static class Items
	{
		private static ScorpionHeal g_Scorpion;
		private static BlackNinjaWasp g_Wasp;
		private static GameObject g_DungBeetleBall;

		// The hex menu places the items; the level places the dung beetle balls its file names.
		public static void Wire(HexMenu in_HexMenu, Level in_Level)
		{
			if (g_Scorpion == null)
			{
				g_Scorpion = Build.Prefab("ScorpionHeal", Scorpion);
				g_Wasp = Build.Prefab("BlackNinjaWasp", Wasp);
				g_DungBeetleBall = Build.Prefab("DungBeetleBall", () =>
				{
					GameObject ball = Build.Object("DungBeetleBall", null, null, "DungBeetleBall");
					Build.Add<SphereCollider>(ball, "m_Radius", 0.4f);
					Build.Object("Renderer", ball.transform).AddComponent<Renderer>();
					ball.AddComponent<DungBeetleBall>();
					return ball;
				});
			}
			Build.Set(in_HexMenu, "m_ScorpionPrefab", g_Scorpion, "m_BlackNinjaWaspPrefab", g_Wasp, "m_DungBeetleBallPrefab", g_DungBeetleBall);
			Build.Set(in_Level, "m_DungBeetlePrefab", g_DungBeetleBall);
		}

		// The scorpion: its look, the particles of its coming and going, and the heal radius.
		private static ScorpionHeal Scorpion()
		{
			GameObject root = Build.Object("ScorpionHeal");
			Build.Add<SphereCollider>(root, "m_IsTrigger", true);
			Renderer look = Build.Object("Scorpion", root.transform).AddComponent<Renderer>();
			look.enabled = false;
			ParticleSystem particle = Build.Object("Particle", root.transform).AddComponent<ParticleSystem>();
			return Build.Add<ScorpionHeal>(root, "m_Scorpion", look, "m_ScorpionParticle", particle);
		}

		// The wasp, with the trail it shows from its first hop on.
		private static BlackNinjaWasp Wasp()
		{
			GameObject root = Build.Object("BlackNinjaWasp");
			Build.Object("Trail", root.transform).AddComponent<ParticleSystem>().gameObject.SetActive(false);
			return Build.Add<BlackNinjaWasp>(root, "m_EnemyLayer", new LayerMask { value = 1 << LayerMask.NameToLayer("EnemyUnit") });
		}

		// The HUD's resource capacities and the hive's worker bee cooldown (the part of it still to
		// run), which the research upgrades change; the items on the map by hex coordinates.
		public static void Describe(StringBuilder in_Text, HexGrid in_Grid)
		{
			Level level = Level.Instance();
			in_Text.AppendLine("HUD capacities:" + string.Concat(FieldResource.GetTypes().Select(t => " " + t.ToString().ToLower() + " " + (int)level.GetResources().GetResourceCapacity(t) + ","))
				+ " worker bee cooldown " + Mathf.RoundToInt(level.GetRemainingNormalizedWorkerCooldown() * 100f) + "%");
			foreach (ScorpionHeal scorpion in Object.FindObjectsOfType<ScorpionHeal>())
			{
				in_Text.AppendLine("scorpion at " + in_Grid.ConvertWorldCoordsToAxialCoords(scorpion.transform.position) + (scorpion.enabled ? ", healing" : ", leaving"));
			}
			foreach (BlackNinjaWasp wasp in Object.FindObjectsOfType<BlackNinjaWasp>())
			{
				in_Text.AppendLine("black ninja wasp at " + in_Grid.ConvertWorldCoordsToAxialCoords(wasp.transform.position));
			}
			foreach (DungBeetleBall ball in Object.FindObjectsOfType<DungBeetleBall>())
			{
				in_Text.AppendLine("dung beetle ball at " + in_Grid.ConvertWorldCoordsToAxialCoords(ball.transform.position));
			}
		}
	}
}
