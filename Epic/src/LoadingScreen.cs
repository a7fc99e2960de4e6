using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent loading overlay shown while scenes load in the background.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public static LoadingScreen Instance;

    private void Awake()
    {
        // If the instance reference has not been set, yet,
        if (Instance == null)
        {
            // Set this instance, as it's the first one
            Instance = this;
        }
        // Otherwise (if the static instance has already been set, meaning there's a duplicate of this object),
        else if (Instance != this)
        {
            // Then destroy this instance and return
            Destroy(gameObject);
            // Skip the persist and hide steps on a duplicate.
            return;
        }

        // Mark this game object to not be destroyed on loading new scene
        DontDestroyOnLoad(gameObject);

        // Start disabled
        gameObject.SetActive(false);
    }

    public static void LoadScene(string sceneName)
    {
        // Enable the loading screen
        Show();
        // Use the singleton to execute the CO function (has to be a standard IEnumerator method)
        Instance.StartCoroutine(LoadSceneAsync(sceneName));
    }

    public static void Show()
    {
        Instance.gameObject.SetActive(true);
    }
    public static void Hide()
    {
        Instance.gameObject.SetActive(false);
    }

    private static IEnumerator LoadSceneAsync(string sceneName)
    {
        // Let a frame pass, to give the UI a chance to render
        yield return null;

        // Short pause so the overlay is visible before loading starts.
        yield return new WaitForSeconds(0.1f);

        // Start an asynchronous operation to load the scene
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneName);

        // While the asynchronous operation to load the new scene is not yet complete,
        while (!asyncOperation.isDone)
        {
            // Continue on the next frame
            yield return null;
        }

        // Settings are turned off on every load.
        GlobalReferences.settingsAreEnabled = false;
        // Once the asynchronous operation is complete, disable the loading screen
        Hide();
    }
}
