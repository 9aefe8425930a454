using UnityEngine;
using DigitalOpus.MB.Core;

namespace DigitalOpus.MB.Core
{
  /// <summary>
  /// meshRenderer is 0 and the default.
  /// </summary>
  public enum MB_RenderType
  {
    meshRenderer,
    skinnedMeshRenderer
  }
 

  /// <summary>
	/// The possilbe action to take. This is used to decide which source objects are valid given the selected output option.
  /// prefabOnly can be selected for a source object even if the output type is sceneObject (objects will not be shared between source objects)
  /// sceneObjOnly can be selected for a source object and result is a scene object. This results in the source
  /// object being ignored.Context sensitive help will give the user feedback in these cases. Can be set 
  /// when the prefab type is sceneobject and the source game object is a prefab instance. Prefab object will
  /// either be left behind in the scene or shared among scene objects depending on the bakeTextureAtlasesOnly flag.
  /// dontCare works in all cases.
  /// </summary>
	public enum MB_ObjsToCombineTypes
	{
    /// <summary>
    /// dontCare is 2; prefabOnly is 0 and the default.
    /// </summary>
    prefabOnly,
    sceneObjOnly,
    dontCare,
	}

  /// <summary>
  /// Same names as MB2_OutputOptions in a different order: bakeIntoPrefab is 0 here and 2 there,
  /// and bakeIntoSceneObject is 3 here and 0 there, so values don't carry over between the two
  /// enums.
  /// </summary>
  public enum MB_OutputOptions
  {
    bakeIntoPrefab,
    bakeMeshsInPlace,
    bakeTextureAtlasesOnly,
    bakeIntoSceneObject
  }
}
