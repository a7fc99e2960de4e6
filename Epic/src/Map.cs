/*
 * Maps the mouse over a desk map to cells of a 33 by 17 grid, showing a highlight and location
 * tooltips for the hovered cell in Explore mode. Clicks arrive through mapDeskItem's callback and
 * hover state through the pointer handlers; both convert the mouse to map-local coordinates and
 * then to cells. Exploring leaves Explore mode, zooms the camera for half a second and then passes
 * the cell's MapEntry to the event display.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;
using NormeRio.Localization;

public class Map : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Camera cam;
    public MapEvent mapEventObject;
    public GameObject currentIndicator;
    public MapTooltip mapTooltip;
    public TextMeshProUGUI gridRefTooltip;
    public DeskItem mapDeskItem;
    public MapOnDesk mapOnDesk;
    public EventTimer exploreEventTimer;
    public AllMapEntries mapData;
    public CameraController cameraController;

    int gridWidth = 33;
    int gridHeight = 17;
    /// <summary>
    /// Subtracting this maps local tile x -16..16 and y -9..7 to cells 0..32 and 0..16, so the
    /// local origin is cell (16, 9).
    /// </summary>
    Vector2Int offset = new Vector2Int(-16, -9);
    RectTransform rt;

    float tileSize = 33.333336f;
    Vector2Int currentGridPos;

    bool mouseIsOver;

    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        gridRefTooltip.text = "";
    }

    void OnEnable()
    {
        mapDeskItem.onClickedCallback += OnClicked;

        if (rt == null)
        {
            rt = GetComponent<RectTransform>();
        }
        UpdateIndicator();
    }

    private void OnDisable()
    {
        mapDeskItem.onClickedCallback -= OnClicked;
    }

    void OnClicked(GameObject objectClicked)
    {
        currentGridPos = GetGridLocationOfMouse();
        if (IsValidGridPos(currentGridPos))
        {
            ExploreLocation(currentGridPos);
        }
        else
        {
            // A click outside the grid bounds folds the map instead of exploring.
            mapOnDesk.Fold();
        }
    }

    private Vector2 InputPos()
    {
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, GlobalReferences.GetMousePos(), cam, out pos);
        return pos;
    }

    private Vector2Int GetGridLocationOfMouse()
    {
        Vector2 mousePos = InputPos();
        // Example: local point (-10, 20) floors to tile (-1, 0), and subtracting offset (-16, -9)
        // gives cell (15, 9).
        int xGridPos = Mathf.FloorToInt(mousePos.x / tileSize);
        int yGridPos = Mathf.FloorToInt(mousePos.y / tileSize);
        return new Vector2Int(xGridPos, yGridPos) - offset;
    }

    void Update()
    {
        UpdateIndicator();
    }

    void UpdateIndicator()
    {
        // Everything is hidden outside Explore mode and while the gamepad east button or left
        // mouse button is held.
        if (ModeTracker.currentMode != Mode.Explore || (Gamepad.current != null && Gamepad.current.buttonEast.isPressed) || (Mouse.current != null && Mouse.current.leftButton.isPressed))
        {
            currentIndicator.SetActive(false);
            mapTooltip.gameObject.SetActive(false);
            gridRefTooltip.gameObject.SetActive(false);
            return;
        }

        currentIndicator.SetActive(mouseIsOver);
        mapTooltip.gameObject.SetActive(mouseIsOver);
        gridRefTooltip.gameObject.SetActive(mouseIsOver);

        currentGridPos = GetGridLocationOfMouse();
        if (IsValidGridPos(currentGridPos))
        {
            // Converts back to local space at the cell centre: cell (16, 9) gives (0.5, 0.5) times
            // tileSize, about (16.7, 16.7).
            currentIndicator.transform.localPosition = (new Vector2(currentGridPos.x + 0.5f, currentGridPos.y + 0.5f) + offset) * tileSize;
            if (mouseIsOver)
            {
                MapEntry mapEntry = mapData.GetMapEntry(currentGridPos);
                // Entries with no phrase key show an empty tooltip instead of a translation
                // lookup.
                mapTooltip.UpdateText(string.IsNullOrEmpty(mapEntry.phrase_locationName) ? "" : LocalizationService.GetPhraseTranslation(mapEntry.phrase_locationName));
                gridRefTooltip.text = mapEntry.gridRef;
            }
            else
            {
                mapTooltip.UpdateText("");
                gridRefTooltip.text = "";
            }
            mapTooltip.transform.position = (Vector2)cam.ScreenToWorldPoint(GlobalReferences.GetMousePos());
        }
        else
        {
            currentIndicator.SetActive(false);
            mapTooltip.UpdateText("");
            gridRefTooltip.text = "";
        }
    }

    bool IsValidGridPos(Vector2Int gridPos)
    {
        return gridPos.x >= 0 && gridPos.x < gridWidth && gridPos.y >= 0 && gridPos.y < gridHeight;
    }

    /// <summary>
    /// Entry by grid reference; unlike the click path, it does not require Explore mode to be
    /// active.
    /// </summary>
    public void ExploreLocation(string gridRef)
    {
        Debug.Log("Go to location at start");
        ExploreLocation(mapData.GetMapEntry(gridRef));
    }

    void ExploreLocation(Vector2Int gridPos)
    {
        if (ModeTracker.currentMode == Mode.Explore)
        {
            ExploreLocation(mapData.GetMapEntry(gridPos));
        }
    }

    void ExploreLocation(MapEntry mapEntry)
    {
        exploreEventTimer.Reset(true);
        // Captured before ChangeMode switches the mode to Normal, so the explore-exit handling
        // below still knows the earlier mode.
        bool wasInExploreMode = ModeTracker.currentMode == Mode.Explore;
        ModeTracker.ChangeMode(Mode.Normal);
        mapOnDesk.plantsIdentifiedCounter.UpdateVisible();
        if (wasInExploreMode)
        {
            mapOnDesk.OnExitExploreMode(true);
        }
        float duration = 0.5f;
        cameraController.DoExploreZoom(duration);
        // The delay equals the zoom duration, so the event is shown once the zoom has run.
        LeanTween.delayedCall(duration, () => { OnFinishedZoom(mapEntry); });
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.doExplore, 1f, false);
        SteamAchievements.IncrementStat("locationsVisited");
    }

    void OnFinishedZoom(MapEntry mapEntry)
    {
        mapEventObject.DisplayEvent(mapEntry);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseIsOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseIsOver = false;
    }
}
