using UnityEngine;


/// <summary>
/// Shows the starting desk items, passed as day 0, visit -1 so they sort before any visit.
/// </summary>
public class MyEditor_StartingItems : MonoBehaviour
{
    public GameObject deskItemPrefab;
    public StartingData startingData;

    void Start()
    {
        AddItems();
    }

    public void AddItems()
    {
        for (int i = 0; i < startingData.startingItems.Length; i++)
        {
            GameObject go = Instantiate(deskItemPrefab, transform);
            go.GetComponent<MyEditor_DeskItem>().SetItem(startingData.startingItems[i], 0, -1);
        }
    }
}
