/*
 * Scatters the level's honey dew over every fog tile once per scene and keeps each tile's fog
 * particles running while there is dew to hide. The first Start to run calls SpreadHoneyDew, which
 * reads the level config, stores the amount in shared static state and hands out the dew. Each
 * tile's Start then reads that shared amount to decide whether to play its fog or mark itself
 * unfogged.
 */
using DorneBex.BaF.Config;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using DorneBex.Utils.SystemTime;
using UnityEngine;

namespace DorneBex.BaF.Game
{
	public class HoneyDewFog : MonoBehaviour
	{
        /// <summary>
        /// Static so that only the first fog tile does the spreading. It is reset in Awake, which
        /// Unity runs for every object of a loaded scene before any Start.
        /// </summary>
        private static bool g_WasSpread;

        private static int g_LevelHoneyDewAmount;

        // container
        private ResourceContainer m_Container;

        [SerializeField]
        GlobalParticleInstance[] m_FogParticleSystem;

        private bool m_Fogged = true; 

        // Use this for initialization
        void Awake ()
        {
            g_WasSpread = false; 
        }

        void Start ()
        {
            m_Container = GetComponent<ResourceContainer>();


            SpreadHoneyDew();

            if (g_LevelHoneyDewAmount > 0)
            {
                for (int i = 0; i < m_FogParticleSystem.Length; i++)
                {
                    m_FogParticleSystem[i].Play();
                }
            }
            else
            {
                m_Fogged = false; 
            }
        }

        public void DisableFog()
        {
            foreach (GlobalParticleInstance fog in m_FogParticleSystem)
            {
                fog.Stop();
            }
            m_Fogged = false;
        }

		public static void SpreadHoneyDew()
		{
			if ( g_WasSpread == true )
			{
				return;
			}

			int levelHoneyDewAmount = Level.Instance().levelFile.config.honeyDewAmount;

			if (Countdown.IsLevelCountdownActive(Level.Instance().levelFile))
			{
				Countdown countdown = Countdown.LoadLevelFileCountdown(Level.Instance().levelFile);
				if (countdown != null && countdown.GetRemainingSeconds() > 0)
				{
					// While a level countdown still has seconds left, no dew is spread and every
					// tile starts unfogged.
					levelHoneyDewAmount = 0;
				}
			}

			g_LevelHoneyDewAmount = levelHoneyDewAmount;
			g_WasSpread = true; 

			HoneyDewFog[] fogTiles = FindObjectsOfType<HoneyDewFog>();

			while (levelHoneyDewAmount > 0)
			{
				// Hands out dew round-robin, 1 to 3 per tile on each visit and never more than
				// remains, until the total is used up. For example, 5 over two tiles may go 2 then
				// 3, which ends the loop.
				foreach (HoneyDewFog fog in fogTiles)
				{
					ResourceContainer container = fog.gameObject.GetComponent<ResourceContainer>();
					int randAmount = Mathf.Min(UnityEngine.Random.Range(1, 4), levelHoneyDewAmount);
					levelHoneyDewAmount -= randAmount;

					container.AddResources(FieldResource.ResourceType.HoneyDew, randAmount);
				}
			}
		}

        public bool fogged { get { return (m_Fogged); } }
	}
}
