// The host's part of the game, what Unity does for it: it registers the scene builders, boots the
// "menu" scene, runs the frames and reads the player's input from standard input, one command a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
	public static class Program
	{
		public static void Main()
		{
			Host.LogToConsole = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
			Scenes.Register();
			Host.LoadScene("menu");
			Host.Step();
			string line;
			while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			{
				try
				{
					Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
				}
				catch (Exception e)
				{
					Console.WriteLine("! " + (e.InnerException ?? e).Message);
				}
			}
			Console.WriteLine(Host.QuitRequested ? "The game quit." : "End of input.");
		}

		private static void Run(string[] in_Words)
		{
			if (in_Words.Length == 0 || in_Words[0].StartsWith("#"))
			{
				return;
			}
			switch (in_Words[0])
			{
				case "wait":
					Host.Run(Number(in_Words[1]));
					return;
				case "click":
					Click(in_Words[1], in_Words.Length > 2 ? string.Join(" ", in_Words.Skip(2)) : null);
					break;
				case "key":
					Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), in_Words[1]));
					break;
				case "tap":
					Touches(Point(in_Words, 1, out _), null, 0f, 0f);
					break;
				case "drag":
				{
					Vector2 from = Point(in_Words, 1, out int next);
					Vector2 to = Point(in_Words, next, out next);
					Touches(from, to, next < in_Words.Length ? Number(in_Words[next]) : 0f, 0f);
					break;
				}
				case "hold":
				{
					Vector2 at = Point(in_Words, 1, out int next);
					Touches(at, null, 0f, Number(in_Words[next]));
					break;
				}
				case "pinch":
				{
					Vector2 at = Point(in_Words, 1, out int next);
					Pinch(at, Number(in_Words[next]), Number(in_Words[next + 1]));
					break;
				}
				case "scroll":
					Host.Scroll(Number(in_Words[1]));
					break;
				case "focus":
					Host.SetFocus(in_Words[1] == "on");
					break;
				case "screen":
					Console.Write(ScreenText.Describe());
					return;
				default:
					Console.WriteLine("! unknown command: " + in_Words[0]);
					return;
			}
			// Lets the frame in which the input lands run, so its results show.
			Host.Step();
		}

		// A UnityEvent's persistent call: the handler on the active component of that type, or the
		// active Button of that name.
		private static void Click(string in_Target, string in_Argument)
		{
			int dot = in_Target.LastIndexOf('.');
			if (dot < 0)
			{
				// The newest of its name: the one on the menu in front.
				Button button = Object.FindObjectsOfType<Button>().LastOrDefault(b => b.name == in_Target && b.enabled);
				if (button == null || !button.IsInteractable())
				{
					throw new ArgumentException("no active button " + in_Target);
				}
				button.onClick.Invoke();
				return;
			}
			// "Parent/Type.Method": the component under an object of that name (one of several alike).
			string typeName = in_Target.Substring(0, dot);
			string under = typeName.Contains('/') ? typeName.Substring(0, typeName.LastIndexOf('/') + 1) : "";
			typeName = typeName.Substring(under.Length);
			Type type = typeof(DorneBex.BaF.Game.Level).Assembly.GetTypes().First(t => t.Name == typeName);
			Object target = Object.FindObjectsOfType(type).FirstOrDefault(o => (!(o is Behaviour b) || b.enabled)
				&& ScreenText.Path(((Component)o).transform).Contains(under));
			if (target == null)
			{
				throw new ArgumentException("no active " + typeName);
			}
			MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.First(m => m.Name == in_Target.Substring(dot + 1) && m.GetParameters().Length == (in_Argument == null ? 0 : 1));
			object[] arguments = in_Argument == null ? new object[0] : new[] { Argument(in_Argument, method.GetParameters()[0].ParameterType) };
			method.Invoke(target, arguments);
		}

		private static object Argument(string in_Text, Type in_Type)
		{
			if (in_Type.IsEnum)
			{
				return Enum.Parse(in_Type, in_Text);
			}
			return Convert.ChangeType(in_Text, in_Type, CultureInfo.InvariantCulture);
		}

		// One finger: down at the first point, held there for the first given seconds (a long touch),
		// moving to the second point over a few frames, held for the last given seconds, then lifted;
		// then the gesture's recognition time passes.
		private static void Touches(Vector2 in_From, Vector2? in_To, float in_HoldBefore, float in_HoldAfter)
		{
			const int moves = 5;
			Vector2 to = in_To ?? in_From;
			Host.QueueTouches(new Touch { fingerId = 0, position = in_From, phase = TouchPhase.Began });
			Stationary(in_From, in_HoldBefore);
			Vector2 last = in_From;
			for (int i = 1; i <= moves && in_From != to; i++)
			{
				Vector2 position = in_From + (to - in_From) * ((float)i / moves);
				Host.QueueTouches(new Touch { fingerId = 0, position = position, deltaPosition = position - last, phase = TouchPhase.Moved });
				last = position;
			}
			Stationary(to, in_HoldAfter);
			Host.QueueTouches(new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended });
			Host.Run(in_HoldBefore + in_HoldAfter + 0.5f);
		}

		// Two fingers on either side of a point, their distance going from the first to the second
		// given pixels over a few frames, then lifted.
		private static void Pinch(Vector2 in_At, float in_From, float in_To)
		{
			const int moves = 5;
			for (int i = 0; i <= moves + 1; i++)
			{
				float distance = in_From + (in_To - in_From) * Mathf.Min(i, moves) / moves;
				TouchPhase phase = i == 0 ? TouchPhase.Began : (i > moves ? TouchPhase.Ended : TouchPhase.Moved);
				Host.QueueTouches(new Touch { fingerId = 0, position = in_At - new Vector2(distance / 2f, 0f), phase = phase },
					new Touch { fingerId = 1, position = in_At + new Vector2(distance / 2f, 0f), phase = phase });
			}
			Host.Run(0.5f);
		}

		private static void Stationary(Vector2 in_At, float in_Seconds)
		{
			for (int i = 0; i < (int)(in_Seconds / Host.FrameTime); i++)
			{
				Host.QueueTouches(new Touch { fingerId = 0, position = in_At, phase = TouchPhase.Stationary });
			}
		}

		// A screen point: "X Y" in pixels, or what the player aims at through the game camera: a tile
		// by its hex coordinates "q,r", the hive as "hive", or a unit as `screen` lists it, by its type
		// and, of several, its place in that list ("WorkerBee" or "WorkerBee#2").
		private static Vector2 Point(string[] in_Words, int in_Index, out int out_Next)
		{
			if (float.TryParse(in_Words[in_Index], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
			{
				out_Next = in_Index + 2;
				return new Vector2(x, Number(in_Words[in_Index + 1]));
			}
			out_Next = in_Index + 1;
			string aim = in_Words[in_Index];
			Vector3 world;
			if (aim.Contains(','))
			{
				string[] coords = aim.Split(',');
				world = DorneBex.BaF.Game.Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(
					new DorneBex.BaF.Hex.AxialCoords(int.Parse(coords[0], CultureInfo.InvariantCulture), int.Parse(coords[1], CultureInfo.InvariantCulture)));
			}
			else if (aim == "hive")
			{
				world = DorneBex.BaF.Units.BeeHive.Instance().transform.position;
			}
			else
			{
				string[] parts = aim.Split('#');
				int place = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 1;
				DorneBex.BaF.Units.Unit unit = LevelText.Units().Where(u => u.unitType.ToString() == parts[0]).Skip(place - 1).FirstOrDefault();
				if (unit == null)
				{
					throw new ArgumentException("no unit " + aim);
				}
				world = unit.transform.position;
			}
			Vector3 screen = Camera.main.WorldToScreenPoint(world);
			return new Vector2(screen.x, screen.y);
		}

		private static float Number(string in_Text)
		{
			return float.Parse(in_Text, CultureInfo.InvariantCulture);
		}
	}
}
