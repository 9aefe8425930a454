/*
 * Keeps one scene object that owns the editor-assigned unit, global-parameter and premium-item
 * data and serves them through static getters. Awake registers the first instance, keeps it across
 * scene loads in play mode and starts persistence, while a later duplicate destroys its own
 * object. Each getter searches for the object on demand when Awake hasn't run yet, so reads from
 * other scripts' Awake or from the editor still work; with no such object they return null.
 */
using UnityEngine;

using DorneBex.BaF.Persistence;

namespace DorneBex.BaF.Config
{
	/// <summary>
	/// Holds the global game databases and parameters.
	/// </summary>	
	[ExecuteInEditMode]
	public class GameParams : MonoBehaviour
	{
		//singleton
		private static GameParams g_Instance = null;

		//editor accessible member vars
		[SerializeField]
		private UnitDatabase		 m_UnitDatabase;

		[SerializeField]
		private GlobalParameters	 m_GlobalParameters;
		
		[SerializeField]
		private PremiumItemDatabase	 m_PremiumItemDatabase;

		//const
		private const string		 ASSET_PATH = "Assets\\Resources\\";
		
		public void Awake()
		{
			// A getter read before this Awake may already have found this same object.
			if(g_Instance == null || g_Instance == this)
			{
				g_Instance = this;
				
				// ExecuteInEditMode makes Awake run in the editor too, and DontDestroyOnLoad only
				// applies in play mode, so it is limited to that case.
				if (Application.isPlaying)
				{	
					DontDestroyOnLoad(gameObject);
				}

				PersistenceManager.Initialise(false);
			}
			else
			{
				Destroy(gameObject);
			}
		}
		
		//external getters
		public static UnitDatabase unitDB
		{
			get
			{
				if(g_Instance == null)
				{
					g_Instance = GameObject.FindObjectOfType<GameParams>();
				}
				
				if(g_Instance != null)
				{
					return g_Instance.m_UnitDatabase;
				}
	
				return null;
			}
		}
		
		public static GlobalParameters globalParameters
		{
			get
			{
				if(g_Instance == null)
				{
					g_Instance = GameObject.FindObjectOfType<GameParams>();
				}
				
				if(g_Instance != null)
				{
					return g_Instance.m_GlobalParameters;
				}
				
				return null;
			}
		}
		
		public static PremiumItemDatabase premiumItemDB
		{
			get
			{
				if(g_Instance == null)
				{
					g_Instance = GameObject.FindObjectOfType<GameParams>();
				}
				
				if(g_Instance != null)
				{
					return g_Instance.m_PremiumItemDatabase;
				}
				
				return null;
			}
		}
	}
}
