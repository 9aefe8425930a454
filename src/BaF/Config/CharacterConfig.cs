/*
 * Holds per-character dialogue presentation as a Unity asset: name, sprite, speech box and font
 * colors, offset, voice sound and pitch, and scale.
 */
using UnityEngine;
using System;
using DorneBex.BaF.Audio;
using DorneBex.BaF.UI;
using DorneBex.Utils;

namespace DorneBex.BaF.Config
{
	[Serializable]
	public class CharacterConfig : ScriptableObject
	{
		public string		characterName;
		public Sprite		sprite;
		public Color		speechBoxColor;
		public float		offset;

		public SoundType	voiceSound = SoundType.UI_NPC_Voice;
		public float		voicePitch = 1f;
		public Color		fontColor = Color.white;
		public float		scale = 1f;
	}
}
