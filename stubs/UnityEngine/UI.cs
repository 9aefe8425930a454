// Stand-in for UnityEngine.UI: the uGUI components as plain data holders. Nothing is laid out or
// drawn; Button.onClick.Invoke() calls the button's listeners.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField]
		private Color m_Color = Color.white;

		[SerializeField]
		private Material m_Material;

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		/// <summary>
		/// Like the engine's default UI material, a graphic without one gets a material of its own.
		/// </summary>
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
				}
				return m_Material;
			}
			set { m_Material = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		[SerializeField]
		private string m_Text = string.Empty;

		[SerializeField]
		private int m_FontSize = 14;

		private TextGenerator m_TextGenerator;

		/// <summary>
		/// Never null: setting null stores an empty string, as in the engine.
		/// </summary>
		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public TextGenerator cachedTextGenerator
		{
			get
			{
				if (m_TextGenerator == null)
				{
					m_TextGenerator = new TextGenerator();
				}
				return m_TextGenerator;
			}
		}

		/// <summary>
		/// The scale factor is the canvas scale of a CanvasScaler that scales with the screen
		/// width, so generated sizes are in screen pixels.
		/// </summary>
		public TextGenerationSettings GetGenerationSettings(Vector2 in_Extents)
		{
			TextGenerationSettings settings = new TextGenerationSettings();
			settings.generationExtents = in_Extents;
			settings.fontSize = m_FontSize;
			settings.generateOutOfBounds = true;
			CanvasScaler scaler = GetComponentInParent<CanvasScaler>();
			settings.scaleFactor = scaler == null ? 1f : Screen.width / scaler.referenceResolution.x;
			return settings;
		}
	}

	public class Image : MaskableGraphic
	{
		[SerializeField]
		private Sprite m_Sprite;

		[SerializeField]
		private float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}

	public class RawImage : MaskableGraphic
	{
	}

	public class Selectable : MonoBehaviour
	{
		[SerializeField]
		private bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public bool IsInteractable()
		{
			return m_Interactable;
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		/// <summary>
		/// 0 shows the left end of the content, 1 the right end.
		/// </summary>
		[SerializeField]
		private float m_HorizontalNormalizedPosition;

		public float horizontalNormalizedPosition
		{
			get { return m_HorizontalNormalizedPosition; }
			set { m_HorizontalNormalizedPosition = value; }
		}
	}

	public class CanvasScaler : MonoBehaviour
	{
		[SerializeField]
		private Vector2 m_ReferenceResolution = new Vector2(800, 600);

		public Vector2 referenceResolution
		{
			get { return m_ReferenceResolution; }
			set { m_ReferenceResolution = value; }
		}
	}
}
