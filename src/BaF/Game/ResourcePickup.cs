using UnityEngine;
using DorneBex.BaF.Audio;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;
using DorneBex.Utils.ObjectPooling;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// A honeydew drop lying in the level (layer "Pickup"). Tapping it adds its honeydew to the
	/// level's stock and returns it to the pool.
	/// </summary>
	public class ResourcePickup : MonoBehaviour
	{
		[SerializeField]
		private float m_Amount = 1.0f;

		private void OnEnable()
		{
			GestureManager.OnGestureDetected -= OnGestureDetected;
			GestureManager.OnGestureDetected += OnGestureDetected;
			AudioManager.PlaySound(SoundType.Game_ResourceDrop, transform.position);
		}

		private void OnDisable()
		{
			GestureManager.OnGestureDetected -= OnGestureDetected;
		}

		private void OnGestureDetected(Gesture in_Gesture)
		{
			try
			{
				if (in_Gesture.type == Gesture.Type.Tap && in_Gesture.raycastData.collider != null
					&& in_Gesture.raycastData.collider.GetComponentInParent<ResourcePickup>() == this)
				{
					Level.Instance().GetResources().AddResources(FieldResource.ResourceType.HoneyDew, m_Amount);
					AudioManager.PlaySound(SoundType.Game_ResourceDropCollect, transform.position);
					ObjectPool.Despawn(gameObject);
				}
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		public float amount
		{
			get { return m_Amount; }
			set { m_Amount = value; }
		}
	}
}
