/*
 * Shows each starting book page as an editor page widget once, on Start.
 */
using UnityEngine;


public class MyEditor_StartingPages : MonoBehaviour
{
    public GameObject pagePrefab;
    public StartingData startingData;

    void Start()
    {
        AddPages();
    }


    /// <summary>
    /// Calling this again adds duplicate widgets, because existing children are not cleared.
    /// </summary>
    public void AddPages()
    {
        for (int i = 0; i < startingData.startingPages.Length; i++)
        {
            GameObject go = Instantiate(pagePrefab, transform);
            go.GetComponent<MyEditor_Page>().SetPlant(startingData.startingPages[i]);
        }
    }
}
