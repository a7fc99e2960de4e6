using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Bootstrap scene behaviour that creates the scene loader and sends it straight to the Titles
/// scene.
/// </summary>
public class InitialLoad : MonoBehaviour
{
    public GameObject sceneLoaderPrefab;
    // Start is called before the first frame update
    void Start()
    {
        GameObject sceneLoader = Instantiate(sceneLoaderPrefab);
        sceneLoader.GetComponent<SceneLoader>().LoadScene("Titles");
    }
}
