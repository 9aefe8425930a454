using UnityEngine;

namespace DorneBex.BaF.SFX
{
	// Script that sets the shader's wind variables that are visible on the hive, does not control the actually wind
	// used by particles and other stuff... if wee need more wind control that can be added too.
	public class HexTileWind : MonoBehaviour
	{
		[SerializeField]
		private Vector4 Wind = new Vector4(0.85f, 0.075f, 0.4f, 0.5f);
		
		[SerializeField]
		private float WindFrequency = 0.75f; // Used for the clouds

		[SerializeField]
		private float GrassWindFrequency = 1.5f; // Used for the grass
		
		private void Start()
		{
			// Wind is sent as a color because the shader reads a float4; the same vector feeds
			// both the hive and grass wind.
			Shader.SetGlobalColor("_Wind", Wind);
			Shader.SetGlobalColor("_GrassWind", Wind);
		}
		
		private void Update()
		{
		}
	}
}
