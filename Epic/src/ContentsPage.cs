/*
 * Lays out a plant book's contents buttons in fixed-height columns, filling each column from the
 * top before opening the next. It can also clear every button or swap the material on its
 * graphics.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentsPage : MonoBehaviour
{
    public MaskableGraphic[] renderers;

    public GameObject contentsButtonPrefab;
    public RectTransform[] columns;

    public int buttonsPerColumn = 9;
    private int buttonsInCurrentColumn;
    private float yGap = 5f;
    private float height = 30;
    
    private int currentColumnIndex;

    public int plantsPerPage { get { return columns.Length * buttonsPerColumn; } }
    /// <summary>
    /// True once the last column holds buttonsPerColumn buttons. AddPlant must not be called after
    /// that, because it would step past the last column.
    /// </summary>
    public bool isFull { get { return currentColumnIndex == columns.Length - 1 && buttonsInCurrentColumn == buttonsPerColumn; } }

    public void AddPlant(PlantBook plantBook, PlantData plantData)
    {
        buttonsInCurrentColumn++;

        if (buttonsInCurrentColumn > buttonsPerColumn)
        {
            currentColumnIndex++;
            buttonsInCurrentColumn = 1;
            columns[currentColumnIndex].gameObject.SetActive(true);
        }

        var instance = Instantiate(contentsButtonPrefab, columns[currentColumnIndex]);
        // With height 30 and yGap 5, button n sits at 15 - 30n - 5(n-1): the first at -15, the
        // second at -50, each 35 apart.
        instance.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, height * 0.5f - height * buttonsInCurrentColumn - yGap * (buttonsInCurrentColumn - 1 ));
        instance.GetComponent<ContentsButton>().Init(plantBook, plantData);

    }

    public void RemoveAll()
    {
        for(int i = 0; i < columns.Length; i ++)
        {
            foreach(RectTransform child in columns[i])
            {
                // Destroy only takes effect later in the frame, so each child is hidden right
                // away. Column 0 stays active for the next AddPlant, and the other columns reopen
                // as they fill.
                child.gameObject.SetActive(false);
                Destroy(child.gameObject);
            }

            if(i > 0)
            {
                columns[i].gameObject.SetActive(false);
            }
        }

        currentColumnIndex = 0;
        buttonsInCurrentColumn = 0;
    }

    public void UpdateMaterials(Material mat)
    {
        for(int i = 0; i < renderers.Length; i ++)
        {
            renderers[i].material = mat;
        }
    }
}
