// What a scene or prefab file holds, built in code: objects under a parent, components with their
// serialized values, and the plain UI pieces (labels, images, buttons) the menus are made of.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class Build
	{
		public static GameObject Object(string in_Name, Transform in_Parent = null, string in_Tag = null, string in_Layer = null)
		{
			GameObject go = new GameObject(in_Name);
			if (in_Parent != null)
			{
				go.transform.SetParent(in_Parent);
			}
			if (in_Tag != null)
			{
				go.tag = in_Tag;
			}
			if (in_Layer != null)
			{
				go.layer = LayerMask.NameToLayer(in_Layer);
			}
			return go;
		}

		// A component with its serialized values, given as name, value, name, value, ...
		public static T Add<T>(GameObject in_Object, params object[] in_Fields) where T : Component
		{
			T component = in_Object.GetComponent<T>() ?? in_Object.AddComponent<T>();
			Set(component, in_Fields);
			return component;
		}

		public static void Set(object in_Target, params object[] in_Fields)
		{
			for (int i = 0; i + 1 < in_Fields.Length; i += 2)
			{
				Host.SetField(in_Target, (string)in_Fields[i], in_Fields[i + 1]);
			}
		}

		public static Text Label(Transform in_Parent, string in_Name, string in_Text = "")
		{
			Text label = Object(in_Name, in_Parent).AddComponent<Text>();
			label.text = in_Text;
			return label;
		}

		public static Image Image(Transform in_Parent, string in_Name)
		{
			return Object(in_Name, in_Parent).AddComponent<Image>();
		}

		// A button, wired as in the inspector to the handler of the given component if one is named.
		public static Button Button(Transform in_Parent, string in_Name, string in_Label = null, Component in_Target = null, string in_Handler = null)
		{
			Button button = Object(in_Name, in_Parent).AddComponent<Button>();
			if (in_Handler != null)
			{
				button.onClick.AddPersistentListener(in_Target, in_Handler);
			}
			if (in_Label != null)
			{
				Label(button.transform, "Label", in_Label);
			}
			return button;
		}

		// A prefab: everything the builder makes is an asset, registered by its name for asset files.
		public static T Prefab<T>(string in_Name, System.Func<T> in_Builder) where T : UnityEngine.Object
		{
			T prefab = Host.Prefab(in_Builder);
			Assets.Register(in_Name, prefab);
			return prefab;
		}
	}
}
