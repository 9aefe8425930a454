// What a player would see, as text: the open menus and dialogs, each active Text, the active buttons,
// and in a level the map and the HUD values (LevelText).
using System.Linq;
using System.Text;
using DorneBex.BaF.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Builds a text snapshot of the current screen by querying every loaded object of each UI type
	/// in turn, appending one line per finding to a shared StringBuilder, and finally letting
	/// LevelText add the level's part. Path gives each label or scroll content a readable
	/// slash-separated hierarchy path.
	/// </summary>
	public static class ScreenText
	{
		public static string Describe()
		{
			StringBuilder text = new StringBuilder();
			text.AppendLine("== scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", time scale " + Time.timeScale);
			MenuManager menus = MenuManager.Instance();
			// When no MenuManager instance exists, the active-menu note is left out and only the
			// found menu IDs are listed.
			text.AppendLine("menus: " + string.Join(", ", Object.FindObjectsOfType<MenuBaseComponent>().Select(m => m.GetID()))
				+ (menus != null ? " (active " + menus.GetActiveMenuID() + ")" : ""));
			ShopContent.Wallet(text);
			foreach (ModalDialog dialog in Object.FindObjectsOfType<ModalDialog>())
			{
				text.AppendLine("dialog: " + dialog.name);
			}
			foreach (Text label in Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text.Length > 0))
			{
				// Line breaks become " / " so each label stays on one output line.
				text.AppendLine("  " + Path(label.transform) + ": " + label.text.Replace("\n", " / "));
			}
			// Distinct lists buttons sharing a name, such as several "Back" buttons, once.
			text.AppendLine("buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>().Where(b => b.enabled && b.interactable).Select(b => b.name).Distinct()));
			foreach (ScrollRect scroll in Object.FindObjectsOfType<ScrollRect>().Where(s => s.transform.childCount > 0))
			{
				// The first child's local y shows how far that content has scrolled.
				text.AppendLine("scroll: " + Path(scroll.transform.GetChild(0)) + " at y " + scroll.transform.GetChild(0).localPosition.y);
			}
			text.AppendLine("sound: " + string.Join(", ", Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name)));
			LevelText.Describe(text);
			return text.ToString();
		}

		public static string Path(Transform in_Transform)
		{
			// Recursion climbs to the root first, so a "Title" under "Menu" under root "Canvas"
			// yields "Canvas/Menu/Title".
			return in_Transform.parent == null ? in_Transform.name : Path(in_Transform.parent) + "/" + in_Transform.name;
		}
	}
}
