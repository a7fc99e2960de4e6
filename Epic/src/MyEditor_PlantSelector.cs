/*
 * Lists one button per plant asset and sends the chosen plant back to the MyEditor_Plant that
 * opened the selector.
 */
using UnityEngine;
using UnityEngine.UI;


public class MyEditor_PlantSelector : MonoBehaviour
{
    public Transform container;
    public GameObject plantButtonPrefab;
    public AllPlantData allPlantData;
    MyEditor_Plant plantToChange;

    /// <summary>
    /// Call this once after instantiation. Each call adds a further full set of buttons, because
    /// existing ones are not cleared.
    /// </summary>
    public void SetPlant(MyEditor_Plant plant)
    {
        plantToChange = plant;
        AddAllPlants();
    }

    void AddAllPlants()
    {
        for (int i = 0; i < allPlantData.plants.Length; i++)
        {
            AddPlantNameButton(allPlantData.plants[i]);
        }
    }

    void AddPlantNameButton(PlantData plantData)
    {
        GameObject go = Instantiate(plantButtonPrefab, container);
        go.GetComponent<MyEditor_Label>().SetText(plantData.plantName);
        // The lambda captures this call's plantData, so each button passes its own plant.
        go.GetComponent<Button>().onClick.AddListener(() => OnClickNewPlant(plantData));
    }

    void OnClickNewPlant(PlantData newPlantData)
    {
        plantToChange.UpdatePlant(newPlantData);
    }
}
