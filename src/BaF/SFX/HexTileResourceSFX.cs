/*
 * Plays a particle effect above the tile when HexTileSFXPlay is called, creating it on first use
 * as a child 0.5 units up.
 */
using UnityEngine;

namespace DorneBex.BaF.SFX
{
    public class HexTileResourceSFX : MonoBehaviour
    {
        [SerializeField]
        private Transform m_EffectPrefab;

        [SerializeField]
        private bool m_Collect = false; 

        private ParticleSystem m_EffectInstance;

        // Use this for initialization
        void Start ()
        {
            m_Collect = false; 
        }
    
	    public void HexTileSFXPlay ()
        {
            if (m_EffectInstance == null)
            {
                m_EffectInstance = Instantiate(m_EffectPrefab).GetComponent<ParticleSystem>();
                m_EffectInstance.transform.parent = transform;
                m_EffectInstance.transform.localPosition = new Vector3(0.0f, 0.5f, 0.0f);
            }

            Vector3 viewportPoint = Camera.main.WorldToViewportPoint(transform.position);
            // Viewport coordinates run from 0 to 1 across the main camera view, and positions on
            // or past an edge count as off screen and stop the effect.
            bool offscreen = viewportPoint.x >= 1 || viewportPoint.x <= 0 || viewportPoint.y <= 0 || viewportPoint.y >= 1;

            if (offscreen)
            {
                m_EffectInstance.Stop(); 
                return;
            }

            // Playing only when stopped keeps repeated calls from restarting a running effect.
            if (m_EffectInstance.isStopped)
            {
                m_EffectInstance.Play();
            }
        }
    }
}
