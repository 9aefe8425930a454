// The script-sequence controllers, as their controller assets would hold them (the level intro, the
// victory and failure sequences, a tutorial per event, the tutorial levels' own sequences), each a
// chain of states that "Next" advances; and the prefab content around them: the character dialog on
// the GameEngine canvas, the story menu, the HUD's skip button and task list, the tutorial event
// manager and the rating on the evaluation's victory panel.
using System;
using System.Collections.Generic;
using DorneBex.BaF.Config;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.UI;
using UnityEngine;
using UnityEngine.UI;
using State = UnityEngine.RuntimeAnimatorController.State;

namespace Example
{
	public static class Sequences
	{
		// The length of the speech box's and the task list's clips.
		private const float ClipTime = 0.2f;

		public static RuntimeAnimatorController Intro, Victory, Failed;

		private static CharacterConfig g_Queen, g_Bee;
		private static TutorialEventManager.EventController[] g_Tutorials;
		private static MenuData g_StoryMenu;
		private static PlayerTaskEntryController g_TaskEntry;

		// The controllers are assets the level files name, so they exist before the level files load.
		public static void RegisterControllers()
		{
			g_Queen = Assets.Load<CharacterConfig>("Character_Queen");
			g_Bee = Assets.Load<CharacterConfig>("Character_Bee");

			// The intro hands over to the level's own sequence where the level file names one, else it
			// stays as the level's base sequence.
			Intro = Controller("LevelIntroSequence", out State[] intro,
				new StateMachineBehaviour[] { State<LevelBranchState>("m_Value", LevelBranchState.LevelValue.ScriptSequence, "m_Function", ValidateFunction.Equal, "m_Reference", 1f, "m_BranchTrigger", "LevelSequence") },
				new StateMachineBehaviour[] { State<PlayOnState>() });
			intro[0].transitions["LevelSequence"] = Intro.AddState("End", State<EndState>());

			// The last level's victory tells the story before the evaluation.
			Victory = Controller("VictorySequence", out State[] victory,
				new StateMachineBehaviour[] { State<LevelBranchState>("m_Value", LevelBranchState.LevelValue.Successors, "m_Function", ValidateFunction.Equal, "m_Reference", 0f, "m_BranchTrigger", "LastLevel") },
				new StateMachineBehaviour[] { State<OpenMenuState>("m_Menu", MenuID.LevelEvaluation) });
			victory[0].transitions["LastLevel"] = Victory.AddState("Story", State<OpenMenuState>("m_Menu", MenuID.BeeContinued));
			Failed = Controller("FailedSequence", out _, new StateMachineBehaviour[] { State<OpenMenuState>("m_Menu", MenuID.LevelEvaluation) });

			List<TutorialEventManager.EventController> tutorials = new List<TutorialEventManager.EventController>();
			foreach (TutorialEvent.TutorialEventType type in Enum.GetValues(typeof(TutorialEvent.TutorialEventType)))
			{
				RuntimeAnimatorController tutorial = Controller("Tutorial_" + type, out _, Step(Talk("Tutorial/" + type)), Step(State<EndState>()));
				tutorials.Add(new TutorialEventManager.EventController { type = type, controller = tutorial });
			}
			g_Tutorials = tutorials.ToArray();

			Assets.Register("TutorialLevel1Sequence", Controller("TutorialLevel1Sequence", out _,
				Step(Talk("Tutorial/Level1Welcome", false)),
				Step(Talk("Tutorial/Level1StartWave")),
				Step(State<WaitForInteractionState>("m_Interaction", InteractionType.StartWave, "m_Task", "Tutorial/Level1StartWaveTask")),
				Step(State<PlayOnState>())));
			Assets.Register("TutorialLevel2Sequence", Controller("TutorialLevel2Sequence", out _,
				Step(State<LevelSettingsState>("m_SpawnUpdatingEnabled", false), Talk("Tutorial/Level2Welcome", false)),
				Step(State<HighlightState>("m_Target", "BeeHive", "m_CinemaMode", true), Talk("Tutorial/Level2Hive")),
				Step(State<LevelSettingsState>()),
				Step(State<PlayOnState>())));
		}

		private static StateMachineBehaviour[] Step(params StateMachineBehaviour[] in_Behaviours)
		{
			return in_Behaviours;
		}

		// A controller whose states follow one another on "Next"; the first is the default state.
		private static RuntimeAnimatorController Controller(string in_Name, out State[] out_States, params StateMachineBehaviour[][] in_Steps)
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController();
			controller.name = in_Name;
			out_States = new State[in_Steps.Length];
			for (int i = 0; i < in_Steps.Length; i++)
			{
				out_States[i] = controller.AddState("Step" + (i + 1), in_Steps[i]);
				if (i > 0)
				{
					controller.AddTransition(out_States[i - 1], "Next", out_States[i]);
				}
			}
			return controller;
		}

		private static T State<T>(params object[] in_Fields) where T : BaseState
		{
			T state = ScriptableObject.CreateInstance<T>();
			Build.Set(state, in_Fields);
			return state;
		}

		// A line of the queen (left) to the worker bee (right); dialog lines can be skipped.
		private static TalkState Talk(string in_Term, bool in_EndDialog = true)
		{
			return State<TalkState>("m_LeftCharacter", g_Queen, "m_RightCharacter", g_Bee, "m_Side", CharacterDialog.Side.Left,
				"m_Text", in_Term, "m_EndDialog", in_EndDialog, "m_Skipable", true, "m_Interuptable", false);
		}

		// The "main" scene's tutorial event manager, with a controller for every event type.
		public static void AddTutorialEventManager()
		{
			Build.Add<TutorialEventManager>(Build.Object("TutorialEventManager"), "m_Controller", g_Tutorials);
		}

		// The character dialog on the GameEngine's canvas: a left and a right character.
		public static void AddDialog(Transform in_Canvas)
		{
			GameObject dialog = Build.Object("CharacterDialog", in_Canvas);
			dialog.AddComponent<RectTransform>();
			dialog.AddComponent<Canvas>();
			Build.Add<CanvasScaler>(dialog, "m_ReferenceResolution", new Vector2(1920f, 1080f));
			Build.Add<CharacterDialog>(dialog, "m_LeftCharacter", Character(dialog.transform, "LeftCharacter"), "m_RightCharacter", Character(dialog.transform, "RightCharacter"));
		}

		// A side of the character dialog, hidden until a dialog shows it: the character's picture and
		// its speech box, whose clips report through a relay when they end.
		private static Character Character(Transform in_Parent, string in_Name)
		{
			GameObject root = Build.Object(in_Name, in_Parent);
			root.AddComponent<RectTransform>();
			GameObject picture = Build.Object("Character", root.transform);
			picture.AddComponent<RectTransform>();
			picture.AddComponent<Animator>();
			GameObject speechBox = Build.Object("SpeechBox", root.transform);
			speechBox.AddComponent<RectTransform>();
			speechBox.AddComponent<Animator>();
			speechBox.AddComponent<CharacterAnimationEventRelay>();
			speechBox.AddComponent<SpeechBoxClip>();
			Animator.RegisterEvent(speechBox, "MoveIn", "OnSpeechBoxMoveInFinished", ClipTime);
			Animator.RegisterEvent(speechBox, "MoveOut", "OnSpeechBoxMoveOutFinished", ClipTime);
			Text label = Build.Label(speechBox.transform, "Text");
			label.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(800f, 280f);
			Character character = Build.Add<Character>(root, "m_CharacterImage", picture.AddComponent<Image>(),
				"m_CharacterAnimator", picture.GetComponent<Animator>(), "m_SpeechBoxImage", speechBox.AddComponent<Image>(),
				"m_SpeechBoxAnimator", speechBox.GetComponent<Animator>(), "m_SpeechBoxLabel", label);
			root.SetActive(false);
			return character;
		}

		// What the speech box's clips show: the box and its text come in, or go out.
		private class SpeechBoxClip : MonoBehaviour
		{
			private void OnSpeechBoxMoveInFinished()
			{
				GetComponentInChildren<Text>(true).enabled = true;
			}

			private void OnSpeechBoxMoveOutFinished()
			{
				GetComponentInChildren<Text>(true).enabled = false;
			}
		}

		// The story menu: the queen and the worker bee talk, then the level evaluation opens.
		public static MenuData StoryMenu()
		{
			if (g_StoryMenu == null)
			{
				g_StoryMenu = Menus.Menu<BeeContinuedMenu>("BeeContinued", MenuID.BeeContinued, true, false, (menu, root) =>
				{
					BeeContinuedMenu.DialogEntity[] dialog = new BeeContinuedMenu.DialogEntity[3];
					for (int i = 0; i < dialog.Length; i++)
					{
						CharacterDialog.Side side = i % 2 == 0 ? CharacterDialog.Side.Left : CharacterDialog.Side.Right;
						dialog[i] = new BeeContinuedMenu.DialogEntity { m_Character = side == CharacterDialog.Side.Left ? g_Queen : g_Bee, m_Side = side, m_Text = "Story/Line" + (i + 1) };
					}
					Build.Set(menu, "m_Dialog", dialog, "m_LeftStartCharacter", g_Queen, "m_RightStartCharacter", g_Bee,
						"m_NextMenu", MenuID.LevelEvaluation, "m_IsLocaKey", true);
				});
			}
			return g_StoryMenu;
		}

		// The HUD's skip button (shown while a dialog can be skipped) and the player's task list.
		public static void AddHud(Transform in_Hud)
		{
			Button skip = Build.Button(in_Hud, "SkipDialogButton");
			skip.gameObject.AddComponent<Image>().enabled = false;
			Build.Image(skip.transform, "Icon").enabled = false;
			skip.onClick.AddPersistentListener(skip.gameObject.AddComponent<SkipDialogButtonController>(), "OnButtonClicked");

			if (g_TaskEntry == null)
			{
				g_TaskEntry = Build.Prefab("PlayerTaskEntry", () =>
				{
					GameObject entry = Build.Object("PlayerTaskEntry");
					entry.AddComponent<RectTransform>().sizeDelta = new Vector2(400f, 40f);
					entry.AddComponent<Animator>();
					return Build.Add<PlayerTaskEntryController>(entry, "m_CheckedImage", Build.Image(entry.transform, "Checked"), "m_Label", Build.Label(entry.transform, "Label"));
				});
			}
			GameObject tasks = Build.Object("PlayerTasks", in_Hud);
			tasks.AddComponent<RectTransform>();
			tasks.AddComponent<Animator>();
			Animator.RegisterEvent(tasks, "Hide", "OnHideAnimationEnded", ClipTime);
			GameObject content = Build.Object("Content", tasks.transform);
			Build.Add<PlayerTaskOverviewController>(tasks, "m_LinePrefab", g_TaskEntry, "m_ContentRoot", content.AddComponent<RectTransform>());
		}

		// The victory panel counts up the stars, the honey pots, the play time and the honeydew.
		public static void AddRating(Transform in_Victory)
		{
			Animator honeyDew = Build.Object("HoneyDew", in_Victory).AddComponent<Animator>();
			Build.Add<LevelRatingAnimation>(in_Victory.gameObject, "m_PlayTimeLabel", Build.Label(in_Victory, "PlayTime"),
				"m_StarPlayTimeLabel", Build.Label(in_Victory, "StarPlayTime"), "m_HoneyPotsLabel", Build.Label(in_Victory, "HoneyPots"),
				"m_StarHoneyPotsLabel", Build.Label(in_Victory, "StarHoneyPots"), "m_TotalHoneyDewLabel", Build.Label(honeyDew.transform, "TotalHoneyDew"),
				"m_HarvestedHoneyDewLabel", Build.Label(honeyDew.transform, "HarvestedHoneyDew"), "m_HoneyDewAnimator", honeyDew,
				"m_Stars", LevelContent.Stars(Build.Object("Stars", in_Victory).transform));
		}
	}
}
