using DorneBex.BaF.Audio;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Controls the displaying of a single resource amount
	/// </summary>
	public class ResourceDisplayController : MonoBehaviour
	{
		private void Update()
		{
			if (m_Initialised)
			{
				UpdateResourceLabel();
			}
		}

		/// <summary>
		/// Sets up the resource display
		/// </summary>
		/// <param name="in_InitialValue">initial amount of resource</param>
		/// <param name="in_MaxValue">maximum amount of resource</param>
		protected virtual void Initialise(int in_InitialValue, int in_MaxValue)
		{
            m_StartAmount = in_InitialValue;

			// This is a reference to the shared object, so writes through it change the stored
			// animation state.
			ValueAnimationData resourceData = m_ResourceAnimationData;
			resourceData.displayedValue = resourceData.targetValue = in_InitialValue;
			resourceData.maxValue = in_MaxValue;

			if (m_Label != null)
			{
				resourceData.label = m_Label;
				resourceData.label.text = MathUtils.GetNumberStringWithSeparators(in_InitialValue);
			}
            if (m_FillSprite != null)
            {
                // A max value of 0 gives a division by zero, which for floats yields NaN or
                // infinity rather than an exception.
                m_FillSprite.fillAmount = ((float)resourceData.displayedValue / resourceData.maxValue);
            }

			m_Initialised = true;
		}

		/// <summary>
		/// Updates the displayed value with a slight animation.		
		/// </summary>
		protected void UpdateResourceLabel()
		{
			ValueAnimationData resourceData = m_ResourceAnimationData;
			if (resourceData.displayedValue != resourceData.targetValue)
			{
				if (resourceData.timeToNextChange > 0.0f)
				{
					resourceData.timeToNextChange -= Time.deltaTime;
					if (resourceData.timeToNextChange <= 0.0f)
					{
						//increment value
						int step = 1;
						// Large gaps count faster: a gap of 120 moves 3 per tick, a gap of 60
						// moves 2, and a gap of 10 moves 1.
						if (Mathf.Abs(resourceData.displayedValue - resourceData.targetValue) > 50)
						{
							step = 2;
						}
						if (Mathf.Abs(resourceData.displayedValue - resourceData.targetValue) > 100)
						{
							step = 3;
						}
						// Each step moves toward the target; a step of 2 or 3 can pass it when the
						// gap shrinks unevenly.
						resourceData.displayedValue += step * (int)Mathf.Sign(resourceData.targetValue - resourceData.displayedValue);
						//update label
						if (resourceData.label != null)
						{
							UpdateLabelText(resourceData.label, resourceData.displayedValue);
						}

						//play sound
						AudioManager.PlaySound(SoundType.UI_SingleTick, false);

                        //update fill image
                        if (m_FillSprite != null)
                        {
                            m_FillSprite.fillAmount = ((float)resourceData.displayedValue / resourceData.maxValue);
                        }
					}
				}
				else
				{
					//compute time to next change
					int difference = Mathf.Abs(resourceData.targetValue - resourceData.displayedValue);
					if (difference != 0)
					{
						// Gaps at or above m_MaxDelta evaluate the curve at 0 and smaller gaps
						// nearer 1, so the curve sets how the delay shifts as the gap closes.
						resourceData.interpolationValue =  m_Curve.Evaluate(1.0f - Mathf.Clamp01((float)difference / m_MaxDelta));
						// With the defaults the delay lies between 0.1 and 0.75 seconds, depending
						// on the curve value.
						resourceData.timeToNextChange = Mathf.Lerp(m_MinTime, m_MaxTime, resourceData.interpolationValue);
					}
				}
			}
		}

		/// <summary>
		/// Updates the label text
		/// </summary>
		/// <param name="in_Label">label to update</param>
		/// <param name="in_Amount">amount to display</param>
		protected virtual void UpdateLabelText(Text in_Label, int in_Amount)
		{
			in_Label.text = MathUtils.GetNumberStringWithSeparators(in_Amount);
		}

        protected void SetTargetValue(int in_Value)
        {
            ValueAnimationData resourceData = m_ResourceAnimationData;
            // Only the target is set here; the displayed value catches up over later Update calls.
            resourceData.targetValue = in_Value;
        }

        #region fields
		//serialised fields
                
		[SerializeField] protected Image m_FillSprite;
		[SerializeField] protected Text m_Label;
        [SerializeField] protected float m_FeedbackDelay = 0.25f;
        [SerializeField] protected float m_MinTime = 0.1f;
        [SerializeField] protected float m_MaxTime = 0.75f;		
		[SerializeField] protected int m_MaxDelta = 10;
		[SerializeField] protected AnimationCurve m_Curve;

		protected int m_StartAmount;
		protected ValueAnimationData m_ResourceAnimationData = new ValueAnimationData();
		protected bool m_Initialised;
        #endregion
	}
    /// <summary>
    /// Bundles the data which is required to animate the change of a displayed value.
    /// </summary>
    public class ValueAnimationData
    {
        public int nextTargetValue;
        public int targetValue;
        public int displayedValue;
        public int maxValue;
        public float timeToNextChange;
        public float interpolationValue;
        public AudioSource audioSource;
        public Text label;
    }
}
