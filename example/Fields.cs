// The "main" scene's parts for the worker bees' resources and the camera, as the scene and prefab
// files would hold them: what a resource tile adds (regrowth, pollination of a neighbour), the HUD's
// resource parts (balance icons per resource, the nectar warnings, the water boost button) and the
// ground the game camera's drags and zooms aim at.
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class Fields
	{
		private static Transform g_PollinationEffect;

		// A resource tile refills after it is emptied; a flower tile (meadow, field) also pollinates a
		// free desert neighbour when it runs empty.
		public static void Tile(GameObject in_Root, HexTile.TileType in_Type)
		{
			Example.Build.Add<RegenerateResources>(in_Root, "m_RegenerationRate", 0.2f);
			if (in_Type == HexTile.TileType.Meadow || in_Type == HexTile.TileType.Field)
			{
				if (g_PollinationEffect == null)
				{
					g_PollinationEffect = Example.Build.Prefab("PollinationEffect", () => Example.Build.Object("PollinationEffect").transform);
				}
				Example.Build.Add<PollinateNeighbor>(in_Root, "m_PollinationEffectPrefab", g_PollinationEffect);
			}
		}

		// The HUD's resource parts: a balance display per resource (its icons show whether harvests
		// outpace the upkeep), the low and empty nectar warnings and the water boost with its button.
		public static void Hud(Transform in_Hud)
		{
			foreach (FieldResource.ResourceType type in new[] { FieldResource.ResourceType.Nectar, FieldResource.ResourceType.Pollen, FieldResource.ResourceType.Water })
			{
				GameObject balance = Example.Build.Object(type + "Balance", in_Hud);
				Example.Build.Add<ResourceBalanceDisplayController>(balance, "m_ResourceType", type,
					"m_PositiveBalanceIcon", Example.Build.Image(balance.transform, "Positive"), "m_NegativeBalanceIcon", Example.Build.Image(balance.transform, "Negative"));
			}

			// Filled while inactive: both read their serialized values when enabled.
			GameObject nectar = Example.Build.Object("NectarFeedback", in_Hud);
			nectar.SetActive(false);
			GameObject low = Example.Build.Label(nectar.transform, "LowNectar", "Nectar is running low").gameObject;
			GameObject none = Example.Build.Label(nectar.transform, "NoNectar", "No nectar: the towers sleep").gameObject;
			Example.Build.Add<NectarFeedback>(nectar, "m_LowNectarFeedback", low, "m_NoNectarFeedback", none);

			GameObject boost = Example.Build.Object("WaterBoost", in_Hud);
			boost.SetActive(false);
			StartWaterBoost startBoost = boost.AddComponent<StartWaterBoost>();
			Button button = Example.Build.Button(boost.transform, "WaterBoostButton", "Boost", startBoost, "StartBoost");
			Example.Build.Set(startBoost, "m_BoostButtonGO", button.gameObject);
			nectar.SetActive(true);
			boost.SetActive(true);
		}

		// The ground plane under the whole map, on the layer the game camera raycasts for drags and
		// pinches.
		public static void CameraGround()
		{
			GameObject ground = Example.Build.Object("CameraGround", null, null, "CameraGround");
			Example.Build.Add<BoxCollider>(ground, "m_Size", new Vector3(1000f, 0.01f, 1000f));
		}
	}
}
