using UnityEngine;

/// <summary>
/// Hides the background clouds on the main camera when its aspect ratio rounds to 1.8, and shows
/// them for any other aspect ratio.
/// </summary>
public class AnimateCloudMaterial : MonoBehaviour
{
    /// <summary>
    /// private fields
    /// </summary>
    [SerializeField]
    private Material m_CloudMaterial;

    [SerializeField]
    private GameObject[] m_Clouds;

    [SerializeField]
    private float m_CloudScrollSpeed = 0.05f;

    private static int m_LoadCount = 0;

    // Use this for initialization
    private void Start()
    {
        // The aspect ratio is rounded to one decimal, for example 1280/720 = 1.777 gives "1.8" and
        // 1280/960 = 1.333 gives "1.3"; always with a dot, whatever the current culture.
        string cameraAspectString = Camera.main.aspect.ToString("F1", System.Globalization.CultureInfo.InvariantCulture);

        bool isActive = true;

        m_LoadCount++;

        // 4:3
        if (cameraAspectString == "1.3") // 1280/960=1.33333333
        {

        }

        // 16:10
        if (cameraAspectString == "1.6") // 1280/800=1.60000000
        {

        }

        // 9:5
        if (cameraAspectString == "1.8") // 1280/720=1.777777778
        {
            isActive = false;
        }

        for (int i = 0; i < m_Clouds.Length; i++)
        {
            m_Clouds[i].SetActive(isActive);
        }
    }

    // Update is called once per frame
    private void Update()
    {

    }
}
