/*
 * Holds the set of objects that belong to one resource skin of a worker bee. The values are set in
 * the inspector, because both setters are private.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
	[System.Serializable]
	public class BeeWorkerSkin : MonoBehaviour
	{
		[SerializeField] private GameObject[]		m_GameObjects;
		[SerializeField] private SkinTypes			m_SkinType;

		public enum SkinTypes
		{
			water,
			nectar,
			pollen
		}

		public SkinTypes				skinType { get { return m_SkinType; }
			private set
			{
				m_SkinType = value;
			} }
		public GameObject[]				gameObjects { get { return m_GameObjects; }
			private set
			{
				m_GameObjects = value;
			} }
	}
}
