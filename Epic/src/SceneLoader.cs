/*
 * Loads a scene by name with a coroutine and reports its progress to loadingBar each frame until
 * the load finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public LoadingBar loadingBar;
    public void LoadScene(string sceneName)
    {
        StartCoroutine(LoadSceneAsync(sceneName));
    }

    IEnumerator LoadSceneAsync(string sceneName)
    {
        // Waits one frame before the load begins.
        yield return null;

        AsyncOperation loader = SceneManager.LoadSceneAsync(sceneName);

        while (!loader.isDone)
        {
            Debug.Log("Loading progress (1): " + (loader.progress * 100) + "%");
            // Unity reports load progress as at most 0.9 until the scene activates, so dividing by
            // 0.9 rescales it to 0–1; for example, 0.45 becomes 0.5.
            float progress = Mathf.Clamp01(loader.progress / .9f);
            Debug.Log("Loading progress: " + (progress * 100) + "%");

            loadingBar.OnUpdate(progress);

            yield return null;
        }

    }
}
