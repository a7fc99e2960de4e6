/*
 * Shows each starting plant once, on Start, through the SetPlant overload without context, so
 * their received-at labels stay hidden.
 */
using UnityEngine;
using UnityEngine.UI;


public class MyEditor_StartingPlants : MonoBehaviour
{
    public GameObject plantPrefab;
    public StartingData startingData;

    void Start()
    {
        AddPlants();
    }

    public void AddPlants()
    {
        for (int i = 0; i < startingData.startingPlants.Length; i++)
        {
            GameObject go = Instantiate(plantPrefab, transform);
            go.GetComponent<MyEditor_Plant>().SetPlant(startingData.startingPlants[i]);
        }
    }
}
