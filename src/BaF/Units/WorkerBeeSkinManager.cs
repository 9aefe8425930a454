/*
 * Changes how a worker bee looks. ChangeSkin drives the Animator's Outfit parameter and shows only
 * the objects of the chosen skin. ChangeToRambee swaps in another mesh and registers the renderer
 * with the mesh baker again. Setting isMarked to true turns on the touch marker.
 */
using UnityEngine;
using System.Collections.Generic;
using DorneBex.Utils.MeshBaking;

namespace DorneBex.BaF.Units
{
public class WorkerBeeSkinManager : MonoBehaviour 
{
    [System.Serializable] public class BeeWorkerSkin // Some ugly stuff to make the inspector and name-encapsulation happy
    {
        public GameObject[]                 m_GameObjects;
        public SkinTypes                    m_SkinType;
        
        /// <summary>
        /// The order of these values matters, because ChangeSkin passes each one's integer value to
        /// the Animator: Water is 0 and None is 5.
        /// </summary>
        public enum SkinTypes
        {
            Water,
            Nectar,
            Pollen,
            HoneyDew,
            Tower,
            None
        }
        
        public SkinTypes                skinType { get { return m_SkinType; }
            private set
            { 
                m_SkinType = value;
            } }
        public GameObject[]                  gameObjects { get { return m_GameObjects; } 
            private set
            { 
                m_GameObjects = value;
            } }		
    }

	[SerializeField] private Animator					m_Animator;
	[SerializeField] private List<BeeWorkerSkin>		m_Skins = new List<BeeWorkerSkin>();
	[SerializeField] private Renderer					m_Renderer;
	[SerializeField] private Mesh						m_RambeeMesh;
	[SerializeField] private ParticleSystem				m_SpawnParticle;
	[SerializeField] private bool						m_MarkedBee;

	void Start () 
	{
	}

	public void ChangeSkin( BeeWorkerSkin.SkinTypes in_SkinType )
    {
		// Example: Pollen sends 2.0 to the Outfit parameter.
		m_Animator.SetFloat( "Outfit", (float)in_SkinType );

        foreach( BeeWorkerSkin currentSkin in m_Skins )
        {
            // Every entry whose type matches is shown and every other entry is hidden. Scaling to
            // zero hides the objects while leaving them active, and several entries with the same
            // type are all shown.
            if ( currentSkin.skinType == in_SkinType )
            {
                for ( int i = 0; i < currentSkin.gameObjects.Length; i++ )
                {
                    currentSkin.gameObjects[ i ].transform.localScale = Vector3.one;
                }
            }
            else
            {
                for ( int i = 0; i < currentSkin.gameObjects.Length; i++ )
                {
                    currentSkin.gameObjects[ i ].transform.localScale = Vector3.zero;
                }
            }
        }
    }

	public void ChangeToRambee()
	{
		// The renderer is enabled before the bee is baked again.
		m_Renderer.enabled = true;

		BakedObject bakedObject = GetComponent<BakedObject>();
		GameObject[] renderers = bakedObject.GetRenderers<SkinnedMeshRenderer>();

		// Delete this bee from the mesh bake manager
		MeshBakerManager.Instance.Delete( m_Renderer.gameObject, LayerMask.NameToLayer( "WorkerBee" ), bakedObject.meshBakerID );
		( m_Renderer as SkinnedMeshRenderer ).sharedMesh = m_RambeeMesh;
		// The bee is baked with the same layer and baker ID it was deleted with, and after the
		// mesh swap, so the baker takes the new mesh.
		MeshBakerManager.Instance.Bake( m_Renderer.gameObject, LayerMask.NameToLayer( "WorkerBee" ), bakedObject.meshBakerID );

		m_SpawnParticle.Play();
	}

	public bool isMarked
	{
		get { return m_MarkedBee;}
		set 
		{ 
			m_MarkedBee = value; 
			
			// Only setting the flag to true activates the marker; setting it to false just stores
			// the value.
			if ( m_MarkedBee )
			{
				GetComponent<WorkerTouchControl>().ActivateMarker();
			}
		}
	}
}
}
