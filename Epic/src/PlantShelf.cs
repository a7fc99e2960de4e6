/*
 * Keeps the list of plants on one shelf and lays them out along its width. AddPlant inserts a
 * plant in left-to-right order by world x and RemovePlant drops it. Both can lead to
 * ReshufflePositions, which sorts again by x and sends each plant a target through
 * UpdateDesiredPos. ShuffleItemsToFit briefly adds a hovering plant so the others leave room for
 * it. Awake must run before any other member, because it creates the list and caches the
 * RectTransform.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class PlantShelf : MonoBehaviour
{
    public int ID { get; private set; }
    public float shelfBuffer = 20;
    /// <summary>
    /// Minimum spacing between neighbouring plants, in world units, used when the shelf has room.
    /// </summary>
    private float plantGap_GlobalTransform = 0.5f;
    /// <summary>
    /// Width each plant is counted as taking, in the shelf's local rect units; IsFull and the
    /// crowded layout both use it.
    /// </summary>
    private float plantGap_ShelfTransform = 50;
    public float bottom { get { return rt.rect.min.y; } }
    public float centreX { get { return rt.rect.center.x;  } }

    List<Plant> plantsOnShelf;
    public Transform container;
    RectTransform rt;

    private void Awake()
    {
        plantsOnShelf = new List<Plant>();
        rt = GetComponent<RectTransform>();
    }

    public void SetID(int ID)
    {
        this.ID = ID;
    }

    /// <summary>
    /// The shelf is full only once the plants' combined width exceeds the usable width. For
    /// example, width 300 with buffer 20 leaves 260, so 5 plants (250) fit and 6 (300) make it
    /// full.
    /// </summary>
    public bool IsFull()
    {
        float shelfFilledSpace = plantsOnShelf.Count * plantGap_ShelfTransform;
        float shelfSpaceTotal = rt.rect.width - (shelfBuffer * 2.0f);
        return shelfFilledSpace > shelfSpaceTotal;
    }

    /// <summary>
    /// Adds the plant without reshuffling, then records this shelf's ID and prevPos for the plant
    /// in player data.
    /// </summary>
    public void ReturnPlantToShelf(Plant plant, Vector3 prevPos)
    {
        AddPlant(plant, false, false);
        PlayerData.instance.UpdatePlantInfo(plant.plantData.plantID, ID, prevPos);
    }

    public void AddPlant(Plant plant, bool reposition = true, bool setPositionsImmediately = false)
    {
        plant.AddToShelf(this);
            
            bool plantIsPlaced = false;
        // Inserts before the first plant lying further right, else appends; a plant at an equal x
        // goes after the existing one.
        for(int i=0; i<plantsOnShelf.Count; i++)
        {
            if(plant.transform.position.x < plantsOnShelf[i].transform.position.x)
            {
                plantIsPlaced = true;
                plantsOnShelf.Insert(i, plant);
                break;
            }
        }
        
        if(!plantIsPlaced) 
        {
            plantsOnShelf.Add(plant);
        }


        if(reposition) ReshufflePositions(true, setPositionsImmediately);
    }

    public void RemovePlant(Plant plant)
    {
        // The reshuffle runs even when the plant was not on this shelf.
        if(plantsOnShelf.Contains(plant))
        {
            plantsOnShelf.Remove(plant);
        }

        ReshufflePositions();
    }

    /// <summary>
    /// A hovering plant takes its place in the layout but is not moved itself.
    /// </summary>
    public void ReshufflePositions(bool added = false, bool setPositionsImmediately = false, Plant hoveringPlant = null)
    {
        // Sorting first makes index order match left-to-right position, which both spacing loops
        // below depend on.
        plantsOnShelf = plantsOnShelf.OrderBy(o => o.transform.position.x).ToList();
        
        float shelfFilledSpace = plantsOnShelf.Count * plantGap_ShelfTransform;
        float shelfSpaceTotal = rt.rect.width - (shelfBuffer * 2.0f);

        float halfGap = plantGap_ShelfTransform * 0.5f;

        // Crowded case: plants get evenly spaced centres. For example, usable width 260 with 6
        // plants gives gapSize of about 43.3, so the first centre is buffer plus 21.7 from the
        // rect's left edge.
        if(shelfFilledSpace > shelfSpaceTotal)
        {
            float gapSize = shelfSpaceTotal / plantsOnShelf.Count;

            for(int i=0; i< plantsOnShelf.Count; i++)
            {
                Vector3 setPos = plantsOnShelf[i].transform.position;

                // Each plant's y is the rect's bottom plus 0.3 of its unscaledHeight, converted to
                // world space.
                Vector3 heightPos = new Vector3(0, bottom + 0.3f * plantsOnShelf[i].unscaledHeight);
                setPos.y = rt.TransformPoint(heightPos).y;

                setPos.x = rt.TransformPoint(rt.rect.min + new Vector2(shelfBuffer + (gapSize * i) + (gapSize * 0.5f), 0)).x;   
                if (plantsOnShelf[i] != hoveringPlant) plantsOnShelf[i].UpdateDesiredPos(setPos, container, setPositionsImmediately);
            }
        }
        else
        {
            float previousX = 0;
            for(int i=0; i< plantsOnShelf.Count; i++)
            {
                Vector3 setPos = plantsOnShelf[i].transform.position;

                Vector3 heightPos = new Vector3(0, bottom + 0.3f * plantsOnShelf[i].unscaledHeight);
                setPos.y = rt.TransformPoint(heightPos).y;

                    // Uncrowded case: each plant keeps its current x but is pushed right to stay
                    // at least plantGap_GlobalTransform past the previous one.
                    if(i > 0 && setPos.x < previousX + plantGap_GlobalTransform)
                    {
                        setPos.x =  previousX + plantGap_GlobalTransform;
                    }

                // keep it within the boundaries of the shelf
                setPos.x = Mathf.Clamp(setPos.x, 
                rt.TransformPoint(rt.rect.min + new Vector2(shelfBuffer + halfGap, 0)).x, 
                rt.TransformPoint(rt.rect.max - new Vector2(shelfBuffer + halfGap, 0)).x);

                // placePosition is the room needed by this plant and those to its right. With 4
                // plants at index 1 it is 150, so if the left edge plus 150 passes the right
                // limit, the plant is pulled left to leave space for the rest.
                float placePosition = (plantsOnShelf.Count - i) * plantGap_ShelfTransform;

                if(rt.InverseTransformPoint(setPos).x - halfGap + placePosition > rt.rect.max.x - shelfBuffer)
                {
                    setPos.x =rt.TransformPoint(new Vector2(rt.rect.max.x - shelfBuffer - placePosition + halfGap, 0)).x;
                }

                if (plantsOnShelf[i] != hoveringPlant) plantsOnShelf[i].UpdateDesiredPos(setPos, container, setPositionsImmediately);
                // Records the x after all clamps, so the next plant is spaced from where this one
                // actually ends up.
                previousX = setPos.x;
            }
        }
    }

    /// <summary>
    /// While a dragged plant hovers over the shelf, the plants on it make room for it where it is;
    /// none is made for the watering can, which is held over a plant to water it.
    /// </summary>
    public void ShuffleItemsToFit(Plant plant)
    {
        // The guard stops a duplicate entry. The temporary Add and Remove leave the list as it was
        // apart from the reshuffle's x ordering.
        if (plant.plantData.isWateringCan || plantsOnShelf.Contains(plant)) return;
        plantsOnShelf.Add(plant);
        ReshufflePositions(false, false, plant);
        plantsOnShelf.Remove(plant);
    }


}
