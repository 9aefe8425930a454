namespace DigitalOpus.MB.Core
{
	/// <summary>
	/// Log levels used by MB2_Logger
	/// </summary>
	public enum MB2_LogLevel
	{
		/// <summary>
		/// Implicit values 0 to 5, from none up to trace.
		/// </summary>
		none,
		error,
		warn,
		info,
		debug,
		trace,
		
	}

	/// <summary>
	/// Used to control what to do with lightmap scale and offset. 
	/// </summary>
	public enum MB2_LightmapOptions
	{
		/// <summary>
		/// Preserves current lightmapping for objects in the meshes atlas but probes will be lost.
		/// Was called RENDER_INTO_ATLAS.
		/// </summary>
		preserve_current_lightmapping,
		/// <summary>
		/// Loses mesh lightmapping for all meshes but generates a valid lightmap UV set. 
		/// Can be used to bake light into a prefab. 
		/// Was called GENERATE_LIGHTMAP_UVS.
		/// </summary>
		ignore_UV2,
		/// <summary>
		/// Copies UV2 unchanged from source meshes into the atlas.
		/// Use this option if you have a UV2 laid out for each mesh (if you want to control packing of lightmaps)
		/// Was called COPY_UV2_UNCHANGED
		/// </summary>
		copy_UV2_unchanged,
		/// <summary>
		/// FOR USE WITH UNITY LIGHTMAPPING ONLY.
		/// MeshBaker will unwrap and generate UV2 for the resulting combined mesh using Unity's built in lightmap unwrapper.
		/// Use this option to use the highest quality lightmaps after combining.
		/// This method can have a very long build step.
		/// Was called GENERATE_NEW_UV2_LAYOUT
		/// </summary>
		generate_new_UV2_layout
	}

	public enum MB2_OutputOptions
	{
		/// <summary>
		/// Takes slightly less time than other options and has the smallest build size.
		/// This is the best option for creating stand alone builds.
		/// Generally best performance. In Editor meshes are serialized (editor only) each build causing editor to use slightly more 
		/// memory after a couple of builds. 
		/// </summary>
		bakeIntoSceneObject,
		/// <summary>
		/// Good for editor iteration but leave project folder with a large number of meshes between builds 
		/// </summary>
		bakeMeshAssetsInPlace,
		/// <summary>
		/// Takes the longest to build but has best performance overall for editor and stand alone builds
		/// </summary>
		bakeIntoPrefab,
	}
	
	/// <summary>
	/// Chose which algorithm to use for packing textures into an atlas
	/// </summary>
	public enum MB2_PackingAlgorithmEnum
	{
		/// <summary>
		/// Or Rectangle Packer. The Unity algorithm is not as efficient as Mesh Bakers algorithm, 
		/// however it is faster to run than Mesh Bakers and gives almost identical results.
		/// 
		/// Unity's rectangle packer doesn't do a perfect job of packing rectangles. There will often be small amounts of wasted space.
		/// </summary>
		UnitysPackTextures,
		/// <summary>
		///	If slowness of build is the problem then try Unity's texture packer. It is quicker and gives nearly identical atlasing. 
		///	The difference between the two algorithms is very small.
		/// </summary>
		MeshBakerTexturePacker
	}

	/// <summary>
	/// Implicit values: none is 0, quick 1, robust 2.
	/// </summary>
	public enum MB2_ValidationLevel
	{
		none,
		quick,
		robust
	}
}
