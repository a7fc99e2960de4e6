/*
 * Drives one plant or shelf item in the shelving UI. Init must run before the first frame, because
 * it creates the small animation that width and height read and sets isExistingPlant, which Start
 * uses to pick a starting shelf. Pointer clicks choose a target with GetClosestPlant. A left click
 * starts a drag, a right click releases or examines the plant, and a middle click sends it to the
 * first suitable slot. While isDragging is set, Update follows the pointer, snaps the plant to
 * slots or makes room on shelves, and runs the watering-can timer. StopDragging then commits the
 * plant to currentSlot or currentShelf, or tweens it back through UpdateDesiredPos using the
 * previous* fields recorded by BeforeMovingSomewhere.
 */
using System;
using System.Collections.Generic;
using NormeRio.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;

public class Plant : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
  /// <summary>
  /// Lets the saved label appear when it has text. DisableLabel and EnableLabel switch it and
  /// refresh the display.
  /// </summary>
  [SerializeField] private bool labelActive = true;

	/// <summary>
	/// Uniform scale applied while dragging. StopDragging tweens it back to 1.
	/// </summary>
	[SerializeField] private float scaleUpOnDrag = 1.1f;
	/// <summary>
	/// Seconds within which a second left click counts as a double click and starts a perma drag.
	/// </summary>
	[SerializeField] private float interval = 0.4f;

	public GameEvent onMouseOverEvent;
	public GameEvent onMouseExitEvent;
	public GameEvent onStartDraggingEvent;
	public GameEvent onStartDraggingElixirEvent;
	public GameEvent onStopDraggingEvent;

	private RectTransform rt;
	private bool isDragging;
	/// <summary>
	/// A perma drag keeps following the pointer with no button held and ends on a later release or
	/// click.
	/// </summary>
	private bool isPermaDragging;
	/// <summary>
	/// Set at the start of a perma drag so that Update ignores the release belonging to the double
	/// click itself.
	/// </summary>
	private bool justStartedPermaDragging;
	private Transform previousParent;
	private DragCanvas dragCanvas;
	public PlantSlot currentSlot;
	private WateringCan wateringCan;
	/// <summary>
	/// Watering-can state. currentPlantOver is the plant under the can this drag frame, and
	/// lastPlantOver is the previous target, so returning to it from empty space keeps the
	/// accumulated wateringTime.
	/// </summary>
	private Plant currentPlantOver;
	private Plant lastPlantOver;
	/// <summary>
	/// Blocks a second reward for the same plant. StartDragging clears it.
	/// </summary>
	private Plant lastPlantWatered;
	private float wateringTime;

	/// <summary>
	/// Last target given to UpdateDesiredPos, which skips the call when the new target is
	/// approximately equal to it.
	/// </summary>
	public Vector2 desiredPos { get; private set; }

	private Desk _desk;
	/// <summary>
	/// Found in the scene on first use and cached afterwards.
	/// </summary>
	private Desk desk
	{
		get
		{
			if (_desk == null)
				_desk = FindObjectOfType<Desk>();
			return _desk;
		}
	}
	public PlantShelf onShelf { get; private set; }
	public PlantData plantData { get; private set; }

	private bool labelShowing;
	public GameObject label;
	public GameObject label_Large;
	public GameObject label_Small;
	public TextMeshProUGUI text_Label;
	public Sprite[] colouredLabels;
	public Image image_Label;
	public EntryAnimBase[] labelAnims;
	private ExaminePlantPopup closerInspection;
	private PlantShelving plantShelving;
	private PlantShelf currentShelf;
	public bool leftAligned;
	private Vector2 previousLocalPos;
	private PlantShelf previousShelf;

	private GameObject smallAnim;
	private GameObject largeAnim;
	/// <summary>
	/// These sizes read smallAnim's rect and so need Init to have run. Width and height include
	/// this object's scale, while unscaledHeight does not.
	/// </summary>
	public float width => smallAnim.GetComponent<RectTransform>().rect.width * rt.localScale.x;
	public float height => smallAnim.GetComponent<RectTransform>().rect.height * rt.localScale.y;
	public float unscaledHeight => smallAnim.GetComponent<RectTransform>().rect.height;
	public float smallAnimYPos => smallAnim.transform.position.y;

	/// <summary>
	/// Taken from parents in Start and used only by GetClosestPlant.
	/// </summary>
	GraphicRaycaster m_Raycaster;
	PointerEventData m_PointerEventData;
	EventSystem m_EventSystem;

	private bool mouseIsOver;

	/// <summary>
	/// Fetched lazily from the desk's player input the first time a drag runs in Update.
	/// </summary>
	private InputAction clickAction;
	bool isExistingPlant;
	/// <summary>
	/// Offset of the small animation set in Init, handed to the watering can when watering stops.
	/// </summary>
	Vector3 smallAnimLocalPos;

	/// <summary>
	/// Time of the last left click and the plant that click chose. The second click of a double
	/// click reuses lastClicked rather than picking again.
	/// </summary>
	float lastClick = 0f;
	Plant lastClicked;


	private void Awake()
	{
		rt = GetComponent<RectTransform>();
		dragCanvas = FindObjectOfType<DragCanvas>();

    //Start off small
    label_Small.SetActive(false);
  }

	private void Start()
	{
    //Start off small
    HideBigLabel(false);
    
    m_Raycaster = GetComponentInParent<GraphicRaycaster>();
		m_EventSystem = GetComponentInParent<EventSystem>();

		// Self-placement runs only when nothing has called AddToShelf before the first frame.
		if (onShelf == null)
		{
      PlantShelf[] plantShelves = GetComponentInParent<PlantShelving>().shelves;

      List<int> emptyShelfIndexs = new List<int>();
			// Candidates exclude the last shelf, through the Length - 1 bound, and the shelf at
			// index 1.
			for (int i = 0; i < plantShelves.Length - 1; i++)
			{
				if (!plantShelves[i].IsFull() && i != 1)
				{
					emptyShelfIndexs.Add(i);
				}
			}

			PlantShelf shelf;

			if (emptyShelfIndexs.Count > 0)
			{
				//Choose a random shelf that's free
				int random = UnityEngine.Random.Range(-2, emptyShelfIndexs.Count);
				if (random <= 0)
				{
					shelf = plantShelves[emptyShelfIndexs[0]];
				}
				else
				{
					shelf = plantShelves[emptyShelfIndexs[random]];
				}
			}
			else
			{
				//Choose a random shelf - they're all full
				int random = UnityEngine.Random.Range(-2, plantShelves.Length);
				if (random <= 0)
				{
					shelf = plantShelves[0];
				}
				else
				{
					shelf = plantShelves[random];
				}
			}

			// A new plant always goes to the first shelf, whatever was picked above.
			if (!isExistingPlant)
			{
				shelf = plantShelves[0];
			}

			RectTransform newShelfRT = shelf.GetComponent<RectTransform>();

			Vector3 pos = transform.position;
			if (!isExistingPlant)
			{
        // New plants start at a fixed world position rather than a random spot on the shelf.
        pos.x = -2.6f;
				pos.y = 10f;
			}
			else
			{
        // On a shelf holding an ItemGetButton, the plant lands at a random x in the wider gap
        // beside the button. For example, a shelf spanning x -5 to 5 with the button at -1 to 1
        // gives equal widths of 4, and a tie goes to the right side because the comparison is
        // strict.
        ItemGetButton itemGetButton = shelf.GetComponentInChildren<ItemGetButton>();

        if (itemGetButton != null)
			  {
          RectTransform itemGetRect = itemGetButton.GetComponent<RectTransform>();
          float itemGetRectMinX = itemGetRect.TransformPoint(itemGetRect.rect.min).x;
          float itemGetRectMaxX = itemGetRect.TransformPoint(itemGetRect.rect.max).x;

          float newShelfMinX = newShelfRT.TransformPoint(newShelfRT.rect.min).x;
          float newShelfMaxX = newShelfRT.TransformPoint(newShelfRT.rect.max).x;

          float leftSideWidth = itemGetRectMinX - newShelfMinX;
          float rightSideWidth = newShelfMaxX - itemGetRectMaxX;
          if (leftSideWidth > rightSideWidth)
          {
            //Go on left side of item
            pos.x = UnityEngine.Random.Range(newShelfRT.TransformPoint(newShelfRT.rect.min).x, itemGetRectMinX);
            
          }
          else
          {
            //Go on right side of item
            pos.x = UnityEngine.Random.Range(itemGetRectMaxX, newShelfRT.TransformPoint(newShelfRT.rect.max).x);
          }
        }
        else if (shelf == plantShelves[0])
        {
          // On the first shelf, 20% of the shelf size is trimmed from each end before picking x.
          // For example, a 10-unit-wide shelf spanning 0 to 10 in local space allows local x from
          // 2 to 8, transformed to world space.
          Vector2 shelfSize = newShelfRT.rect.size * 0.2f;
          pos.x = UnityEngine.Random.Range(newShelfRT.TransformPoint(newShelfRT.rect.min + shelfSize).x, newShelfRT.TransformPoint(newShelfRT.rect.max - shelfSize).x);
				}
				else
				{
					pos.x = UnityEngine.Random.Range(newShelfRT.TransformPoint(newShelfRT.rect.min).x, newShelfRT.TransformPoint(newShelfRT.rect.max).x);
				}
			}
			  transform.position = pos;

        shelf.AddPlant(this, true, true);
    }
	}

	/// <summary>
	/// Call right after instantiation and before Start. It stores the shelving and popup
	/// references, builds the small animation under this transform, and lowers it by 30% of the
	/// scaled height. For example, a height of 200 at scale 1 puts it at y = -60.
	/// </summary>
	public void Init(PlantShelving _plantShelving, ExaminePlantPopup _closerInspection, PlantData _plantData, bool _isExistingPlant)
	{
		plantShelving = _plantShelving;
		closerInspection = _closerInspection;

		isExistingPlant = _isExistingPlant;
		plantData = _plantData;
		
		smallAnim = Instantiate(plantData.small, transform);
		smallAnimLocalPos = smallAnim.transform.localPosition;
		smallAnimLocalPos.y = -height * 0.3f;
		smallAnim.transform.localPosition = smallAnimLocalPos;

		UpdateLabelDisplay();
	}

	public void SetIsDragging(bool drag)
	{
		isDragging = drag;
	}

	/// <summary>
	/// Moves the label to the small animation's LabelPosMarker when one exists and brings it to the
	/// front. The label is shown only when a saved plant has non-blank label text and labelActive
	/// is set. labelColour indexes colouredLabels.
	/// </summary>
	private void UpdateLabelDisplay()
	{
    LabelPosMarker labelPosMarker = smallAnim.GetComponentInChildren<LabelPosMarker>();
		if (labelPosMarker != null)
		{
			label.transform.position = labelPosMarker.transform.position;
		}
		label.SetActive(false);
		label.transform.SetAsLastSibling();

		SavedPlant savedPlant = PlayerData.instance.GetSavedPlant(plantData.plantID);
		if (savedPlant != null)
		{
			string newLabel = savedPlant.label;
			if (!string.IsNullOrWhiteSpace(newLabel))
			{
				text_Label.text = newLabel;
				image_Label.sprite = colouredLabels[savedPlant.labelColour];
        label.SetActive(labelActive);
			}
		}
	}

	public void OnUpdatedLabel()
	{
		UpdateLabelDisplay();
	}

	/// <summary>
	/// The large animation is instantiated on the first call and lowered by 30% of its rect height
	/// times this object's y scale. Later calls only reactivate it.
	/// </summary>
	public void ShowLarge()
	{
    smallAnim.SetActive(false);
    if (largeAnim == null)
		{
			largeAnim = Instantiate(plantData.large, transform);
			Vector3 newLocalPos = largeAnim.transform.localPosition;
			newLocalPos.y = -largeAnim.GetComponent<RectTransform>().rect.height * transform.localScale.y * 0.3f;
			largeAnim.transform.localPosition = newLocalPos;
		}
		else
		{
			largeAnim.SetActive(true);
		}
	}

	/// <summary>
	/// Needs ShowLarge to have run first, since largeAnim is created only there.
	/// </summary>
	public void ShowSmall()
	{
		largeAnim.SetActive(false);
		smallAnim.SetActive(true);
	}

	public string GetExamineInfo()
	{
		return LocalizationService.GetPhraseTranslation(plantData.phrase_examinationDetails);
	}

	/// <summary>
	/// Raycasts the parent canvas at the pointer. Among hits that belong to a Plant, it returns the
	/// one whose transform lies nearest the pointer in world x and y, or this plant when no hit
	/// belongs to a Plant.
	/// </summary>
	Plant GetClosestPlant()
	{
		//Check all UI elements to see what one it really is
		m_PointerEventData = new PointerEventData(m_EventSystem);
		m_PointerEventData.position = GlobalReferences.GetMousePos();
		List<RaycastResult> results = new List<RaycastResult>();
		m_Raycaster.Raycast(m_PointerEventData, results);

		float closestDistance = int.MaxValue;
		Plant closestPlant = this;
		foreach (RaycastResult result in results)
		{
			Plant plant = result.gameObject.GetComponentInParent<Plant>();
			if (plant != null)
			{
				float thisDist = Vector2.Distance(Camera.main.ScreenToWorldPoint(GlobalReferences.GetMousePos()), (Vector2)plant.gameObject.transform.position);
				if (thisDist < closestDistance)
				{
					closestDistance = thisDist;
					closestPlant = plant;
				}
			}
		}

		return closestPlant;
	}

	public void OnPointerDown(PointerEventData evd)
	{
		// A click during a perma drag first drops the plant, then is handled as a fresh click.
		if (isPermaDragging)
		{
			StopDragging();
		}

		if (evd.button == PointerEventData.InputButton.Left)
		{
			// For example, with an interval of 0.4 and a previous click at 10.0, a click at 10.3
			// satisfies 10.4 > 10.3 and counts as a double click.
			bool doubleClicked = (lastClick + interval) > Time.time;
			lastClick = Time.time;

			if (!doubleClicked) lastClicked = GetClosestPlant();
			lastClicked.OnClicked(doubleClicked);
		}
		else if (evd.button == PointerEventData.InputButton.Right)
		{
			Plant plant = GetClosestPlant();

			// A right click frees a plant from its slot. Otherwise it opens examination, except
			// for shelf items.
			if (plant.currentSlot != null)
			{
				//Remove from slot
				plant.currentSlot.ReleaseCurrentPlant();
			}
			else
			{
				//Examine
				if (!(plant.plantData is ShelfItemData))
				{
					closerInspection.AddPlant(plant);
				}
			}
		}
		else if (evd.button == PointerEventData.InputButton.Middle)
		{
			Plant plant = GetClosestPlant();

			if (!(plant.plantData is ShelfItemData))
			{
				// Target priority runs map event, then lab, ritual, single slot, choice slots and
				// finally character event. The map event slot is taken whenever the plant can be
				// used there, even if another slot would also fit.
				PlantSlot nextFreeSlot = null;

				//Add to map event first, if needed
				if (CanBeUsedInMapEvent())
				{
					nextFreeSlot = plantShelving.mapEvent.plantSlot;
					// If the event slot already holds this plant, the click hands it to the
					// event's use handler rather than placing it again.
					if (nextFreeSlot.currentPlant == this)
					{
						//Release plant
						plantShelving.mapEvent.OnClickUsePlant();
						return;
					}
				}
				if (nextFreeSlot == null)
				{
					nextFreeSlot = GetNextFreeAndActiveLabSlot();
				}
				if (nextFreeSlot == null)
				{
					nextFreeSlot = GetNextFreeAndActiveRitualSlot();
				}
				if (nextFreeSlot == null)
				{
					nextFreeSlot = GetNextFreeAndActiveSingleSlot();
				}
				if (nextFreeSlot == null)
				{
					nextFreeSlot = GetNextFreeAndActiveChoiceSlot();
				}
				if (nextFreeSlot == null && CanBeUsedInCharacterEvent())
				{
					nextFreeSlot = plantShelving.characterEvent.plantSlot;
					if (nextFreeSlot.currentPlant == this)
					{
						//Release plant
						plantShelving.characterEvent.OnClickUsePlant();
						return;
					}
				}

				if (nextFreeSlot != null)
				{
					nextFreeSlot.AddPlantThatIsntBeingDragged(plant);

					// On gamepad, each CameraSizeHandler is centred on the slot within its clamp.
					// The hardware mouse and the software cursor are then moved to the slot's
					// screen point so the pointer follows the plant.
					if (GlobalReferences.currentControlScheme == ControlScheme.gamepadScheme)
					{
						//Reposition if off-screen
						CameraSizeHandler[] cameraSizeHandlers = FindObjectsOfType<CameraSizeHandler>();
						for (int i = 0; i < cameraSizeHandlers.Length; i++)
						{
							Vector3 newPos = cameraSizeHandlers[i].transform.position;
							newPos.x = nextFreeSlot.transform.position.x;
							newPos.y = nextFreeSlot.transform.position.y;
							cameraSizeHandlers[i].transform.position = cameraSizeHandlers[i].ClampPosition(newPos);
						}

						Vector2 newKeyboardMousePos = Camera.main.WorldToScreenPoint(nextFreeSlot.transform.position);
						if (Mouse.current != null)
						{
							Mouse.current.WarpCursorPosition(newKeyboardMousePos);
							InputState.Change(Mouse.current.position, newKeyboardMousePos);
						}
						SoftwareCursor softwareCursor = FindObjectOfType<SoftwareCursor>();
						softwareCursor.MoveVirtualMouse(newKeyboardMousePos);
					}
				}
			}
		}
	}

	/// <summary>
	/// True when a free lab or ritual slot exists or a character or map event accepts this plant.
	/// Single and choice slots are not consulted here.
	/// </summary>
	public bool CanBeUsed()
  {
		if (GetNextFreeAndActiveLabSlot() != null)
			return true;
		if (GetNextFreeAndActiveRitualSlot() != null)
			return true;
		if (CanBeUsedInCharacterEvent() || CanBeUsedInMapEvent())
			return true;

		return false;
	}

	/// <summary>
	/// First empty lab slot while the lab is visible. No CanAccept check is made.
	/// </summary>
	PlantSlot GetNextFreeAndActiveLabSlot()
	{
		if (plantShelving.lab.isVisible)
		{
			for (int i = 0; i < plantShelving.lab.plantSlots.Length; i++)
			{
				if (plantShelving.lab.plantSlots[i].currentPlant == null)
				{
					return plantShelving.lab.plantSlots[i];
				}
			}
		}

		return null;
	}

	PlantSlot GetNextFreeAndActiveRitualSlot()
	{
		if (plantShelving.shrineHandler.gameObject.activeInHierarchy)
		{
			for (int i = 0; i < plantShelving.shrineHandler.plantSlots.Length; i++)
			{
				if (plantShelving.shrineHandler.plantSlots[i].currentPlant == null)
				{
					return plantShelving.shrineHandler.plantSlots[i];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the single slot whenever it accepts this plant's data, with no separate occupancy
	/// test here.
	/// </summary>
	PlantSlot GetNextFreeAndActiveSingleSlot()
	{
		if (plantShelving.singleSlotHandler.gameObject.activeInHierarchy)
		{
			if (plantShelving.singleSlotHandler.plantSlot.CanAccept(plantData))
			{
				return plantShelving.singleSlotHandler.plantSlot;
			}
		}

		return null;
	}

	/// <summary>
	/// Checks the two choice slots in order and returns the first that is empty and accepts this
	/// plant.
	/// </summary>
	PlantSlot GetNextFreeAndActiveChoiceSlot()
	{
		if (plantShelving.choiceSlotHandler.gameObject.activeInHierarchy)
		{
			if (plantShelving.choiceSlotHandler.plantSlot1.currentPlant == null)
			{
				if (plantShelving.choiceSlotHandler.plantSlot1.CanAccept(plantData))
				{
					return plantShelving.choiceSlotHandler.plantSlot1;
				}
			}
			if (plantShelving.choiceSlotHandler.plantSlot2.currentPlant == null)
			{
				if (plantShelving.choiceSlotHandler.plantSlot2.CanAccept(plantData))
				{
					return plantShelving.choiceSlotHandler.plantSlot2;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Usable only while the slot is active, the current visit requires a plant, and the slot
	/// accepts this one. The map event check below follows the same rule.
	/// </summary>
	bool CanBeUsedInCharacterEvent()
  {
		//Currently in charcter event
		if (plantShelving.characterEvent.plantSlot.gameObject.activeInHierarchy)
		{
			if (plantShelving.characterEvent.CurrentVisitPlantRequired() != null)
			{
				if (plantShelving.characterEvent.plantSlot.CanAccept(plantData))
				{
					return true;
				}
			}
		}

		return false;
	}

	bool CanBeUsedInMapEvent()
  {
		if (plantShelving.mapEvent.plantSlot.gameObject.activeInHierarchy)
		{
			if (plantShelving.mapEvent.CurrentMapEntryPlantRequired() != null)
			{
				if (plantShelving.mapEvent.plantSlot.CanAccept(plantData))
				{
					return true;
				}
			}
		}

		return false;
	}

	public void OnClicked(bool doubleClicked)
	{
		StartDragging(doubleClicked);
	}

	/// <summary>
	/// BeforeMovingSomewhere must run before RemoveFromShelf, because it reads onShelf to record
	/// the origin shelf, and RemoveFromShelf clears it. Shelf items raise neither start event.
	/// </summary>
	void StartDragging(bool permaDrag)
	{
		isDragging = true;

		if (!(plantData is ShelfItemData))
		{
			if (plantData is ElixirData)
				onStartDraggingElixirEvent.Raise();
			else
				onStartDraggingEvent.Raise();
		}
		if (currentSlot != null)
		{
			currentSlot.ReleaseCurrentPlant();
		}

		BeforeMovingSomewhere();

		// Cancels any running move or scale tween on this object so it cannot fight the drag.
		LeanTween.cancel(gameObject);
		LeanTween.scale(gameObject, new Vector3(scaleUpOnDrag, scaleUpOnDrag, scaleUpOnDrag), 0.1f);

		RemoveFromShelf();

		//Needed as we may watered a spot, then moved the same can to water a spot again
		lastPlantWatered = null;
		isPermaDragging = permaDrag;
		justStartedPermaDragging = permaDrag;
	}

	/// <summary>
	/// The return point is recorded only when leaving a shelf. Leaving a slot keeps the older
	/// values. Resetting desiredPos to infinity makes the next UpdateDesiredPos call always run.
	/// </summary>
	public void BeforeMovingSomewhere()
	{
		//Remember where we came from
		if (onShelf != null)
		{
			previousShelf = onShelf;
			previousLocalPos = rt.localPosition;
			previousParent = rt.parent;
		}
		
		desiredPos = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
		rt.SetParent(dragCanvas.draggingContainer, false);
	}

	/// <summary>
	/// Converts the pointer into the local space of the current parent, which is the drag container
	/// during a drag.
	/// </summary>
	Vector2 InputPos()
	{
		Vector2 screenPoint = new Vector2();
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rt.parent.GetComponent<RectTransform>(), GlobalReferences.GetMousePos(), Camera.main, out screenPoint);
		return screenPoint;
	}

	private void Update()
	{
    // While the large label is open, it is mirrored for plants left of world x -7 and unmirrored
    // otherwise. The scale x and tilt sign of the label and text are flipped so they match what
    // ShowBigLabel and HideBigLabel chose.
    if (labelShowing)
    {
      if (transform.position.x < -7f)
      {
        Vector3 scale = label_Large.transform.localScale;
        if (scale.x > 0f)
        {
          scale.x = -scale.x;
          label_Large.transform.localScale = scale;
        }

        Vector3 angles = label_Large.transform.localEulerAngles;
        if ((angles.z > 0f) && (angles.z < 180f))
        {
          angles.z = -angles.z;
          label_Large.transform.localEulerAngles = angles;
        }

        scale = text_Label.transform.localScale;
        if (scale.x > 0f)
        {
          scale.x = -scale.x;
          text_Label.transform.localScale = scale;
        }
      }
      else
      {
        Vector3 scale = label_Large.transform.localScale;
        if (scale.x < 0f)
        {
          scale.x = -scale.x;
          label_Large.transform.localScale = scale;
        }

        Vector3 angles = label_Large.transform.localEulerAngles;
        if ((angles.z < 0f) || (angles.z > 180f))
        {
          angles.z = -angles.z;
          label_Large.transform.localEulerAngles = angles;
        }

        scale = text_Label.transform.localScale;
        if (scale.x < 0f)
        {
          scale.x = -scale.x;
          text_Label.transform.localScale = scale;
        }
      }
    }

    if (isDragging)
		{
			if (clickAction == null)
			{
				clickAction = desk.playerInput.actions["Click"];
			}

			if (isPermaDragging)
			{
				// The first release of a perma drag, which comes from the double click itself, is
				// swallowed. The next release drops the plant.
				if (clickAction.WasReleasedThisFrame())
				{
					if (justStartedPermaDragging)
					{
						justStartedPermaDragging = false;
					}
					else
					{
						StopDragging();
						return;
					}
				}
			}
			
			// A normal drag continues only while Click is held and only one touch is registered.
			// Otherwise the else branch below drops the plant.
			if (isPermaDragging || (clickAction.IsPressed() && !ControlScheme.MultipleTouchesRegistered()))
			{
				Vector2 newPos = InputPos();
				
				//Now actually figure out whether it's hovering over a slot or shelf
				PointerEventData eventData = new PointerEventData(EventSystem.current);
				eventData.position = GlobalReferences.GetMousePos();
				List<RaycastResult> objectsHit = new List<RaycastResult>();
				EventSystem.current.RaycastAll(eventData, objectsHit);
				// Slot and shelf targets are found anew every frame, so whatever is under the
				// pointer when the drag stops wins.
				currentSlot = null;
				currentShelf = null;
				bool foundWateringSpot = false;

				for (int raycastResultIndex = 0; raycastResultIndex < objectsHit.Count; raycastResultIndex++)
				{
					if (plantData is ShelfItemData)
					{
						if (plantData.isWateringCan)
						{
							Plant plant = objectsHit[raycastResultIndex].gameObject.GetComponentInParent<Plant>();
							// A watering can targets the first hit plant that is not itself, not
							// in a slot and not an elixir. wateringTime restarts only when
							// arriving from empty space at a plant other than lastPlantOver.
							if (plant != null && plant != this && !foundWateringSpot && plant.currentSlot == null && !(plant.plantData is ElixirData))
							{
								foundWateringSpot = true;
								if (currentPlantOver != plant)
								{
									//Start watering
									if (currentPlantOver == null && plant != lastPlantOver)
									{
										wateringTime = 0f;
									}
									currentPlantOver = plant;
									if (wateringCan == null)
									{
										wateringCan = GetComponentInChildren<WateringCan>();
									}
									wateringCan.StartWatering();
									lastPlantOver = plant;
								}
							}
						}
					}
					else
					{
						PlantSlot plantSlot = objectsHit[raycastResultIndex].gameObject.GetComponentInParent<PlantSlot>();

						if (plantSlot != null)
						{
							//If hovering over plant, don't hover over slot
							if (objectsHit[raycastResultIndex].gameObject.GetComponentInParent<Plant>() != null)
							{
								if (!plantSlot.hideSlotWhenOccupied)
								{ 
									plantSlot = null;
								}
							}
						}

						if (plantSlot != null)
						{
							//Choose for what the plant slot accepts
							if (plantSlot.allowsPlants == false && !(plantData is ElixirData))
							{
								plantSlot = null;
							}

							if (plantSlot != null && plantSlot.allowsElixirs == false && plantData is ElixirData)
							{
								plantSlot = null;
							}
						}

						if (plantSlot != null)
						{
							// Snaps onto the first acceptable slot and stops the scan, so any
							// shelf later in the list is not considered.
							rt.position = plantSlot.gameObject.GetComponent<RectTransform>().position;
							currentSlot = plantSlot;
							break;
						}
					}

					//Set yourself back on the sheleves next to the current shelf
					PlantShelf shelf = objectsHit[raycastResultIndex].gameObject.GetComponent<PlantShelf>();
					if (shelf != null)
					{
						currentShelf = shelf;

            shelf.ShuffleItemsToFit(this);
            
            break;
					}
				}

				// The can resets as soon as a frame finds no target. Otherwise time builds on a
				// plant not yet watered this drag, and at 4 seconds (about 240 frames at 60 fps)
				// it earns one token at the plant and the timer restarts.
				if (plantData is ShelfItemData && plantData.isWateringCan && currentPlantOver != null)
				{
					if (!foundWateringSpot)
					{
						ResetWateringCan();
					}
					else
					{
						//Water plant
						if (currentPlantOver != lastPlantWatered)
						{
							wateringTime += Time.deltaTime;
							
							if (wateringTime >= 4f)
							{
								SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.earnExploreBurst, 0.6f, false);
								desk.exploreTimer.EarnTokens(1f, currentPlantOver.transform.position, true);

								wateringTime = 0;
								lastPlantWatered = currentPlantOver;
								LeanTween.scale(currentPlantOver.gameObject, new Vector3(1.2f, 1.2f, 1.2f), 0.2f).setLoopPingPong(1);
								wateringCan.OnWatered(currentPlantOver);
							}
						}
					}
				}
				
				// Follows the pointer only when not snapped to a slot.
				if (currentSlot == null)
				{
					rt.localPosition = newPos;
				}
			}
			else
			{
				StopDragging();
			}
		}
		else
		{
			if (mouseIsOver)
			{
				//Raise in front
				GetClosestPlant().transform.SetAsLastSibling();
			}
		}
	}

	void StopDragging()
	{
		// A pointer still over the plant keeps the big label open. Otherwise it is hidden here,
		// since OnPointerExit skips hiding during a drag.
		if (!mouseIsOver)
		{
			HideBigLabel();
		}

		// Keeps the world position while leaving the drag container.
		rt.SetParent(dragCanvas.returningToShelfContainer, true);

		// isDragging must be false before ReturnToWhenceItCame, which does nothing during a drag.
		isDragging = false;
		isPermaDragging = false;

		// The slot takes precedence, then the shelf (with placement sounds), and otherwise the
		// plant returns to where it was picked up.
		if (currentSlot != null)
		{
			currentSlot.AcceptPlant(this);
		}
		else
		{
			if (currentShelf != null)
			{
				//On shelf again
				currentShelf.AddPlant(this, true, false);
        if (plantData is ShelfItemData)
        {
          SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.putWateringCanAway, 0.5f, UnityEngine.Random.Range(0.8f, 1.2f));
        }
        else
        {
          SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.putPlantAway, 0.1f, UnityEngine.Random.Range(0.8f, 1.2f));
        }
        SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.getItemOut_Solid, 0.3f, UnityEngine.Random.Range(0.7f, 1.1f));
      }
			else
			{
				ReturnToWhenceItCame();
			}
		}

		LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.1f);

		if (plantData is ShelfItemData)
		{
			ResetWateringCan();
		}

		onStopDraggingEvent.Raise();
  }

	/// <summary>
	/// Clears the watering target and stops the can, passing the small animation's offset.
	/// </summary>
	void ResetWateringCan()
	{
		currentPlantOver = null;
		if (wateringCan != null)
		{
			wateringCan.StopWatering(smallAnimLocalPos);
		}
	}

	/// <summary>
	/// Restores the label, sends the plant back to its recorded origin and clears currentSlot.
	/// </summary>
	public void ReleaseFromSlot()
	{
		EnableLabel();

		ReturnToWhenceItCame();
		currentSlot = null;
	}

	void ReturnToWhenceItCame()
	{
    if (!isDragging)
    {
      Debug.Log("ReturnToWhenceItCame() " + plantData.plantName);
      // Reparenting keeps the world position, which is reassigned explicitly before any tween
      // starts.
      Vector3 worldPos = rt.position;
      rt.SetParent(dragCanvas.returningToShelfContainer, true);
      rt.position = worldPos;
      if (previousShelf != null)
      {
        Debug.Log("Returning to shelf. Previous pos: " + previousLocalPos.ToString());
        // Returns to the recorded local position within the recorded parent, with a shelf
        // reshuffle once the tween finishes.
        UpdateDesiredPos(previousParent.TransformPoint(previousLocalPos), previousParent, false, true);
        previousShelf.ReturnPlantToShelf(this, previousLocalPos);

        LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.1f);
      }
      else
      {
        Debug.Log("Returning to somewhere else");
        UpdateDesiredPos(previousParent.TransformPoint(previousLocalPos), previousParent);
      }
    }
  }

	/// <summary>
	/// Only a target that differs from desiredPos restarts movement, so repeated calls with the
	/// same target each frame do not restart tweens. The tween runs in local coordinates, so the
	/// world target is converted into the current parent's space first. X settles in 0.25 s and Y
	/// in 0.5 s, and completing Y triggers OnReachedPos.
	/// </summary>
	public void UpdateDesiredPos(Vector2 newPos, Transform targetParent, bool setPositionImmediately = false, bool returningToShelf = false)
	{	
		if (!Mathf.Approximately(desiredPos.x, newPos.x) || !Mathf.Approximately(desiredPos.y, newPos.y))
		{
			desiredPos = newPos;

			LeanTween.cancel(gameObject);

			Vector2 localPos = transform.parent.InverseTransformPoint(newPos);
			
			if (setPositionImmediately)
			{
				transform.position = newPos;
				transform.SetParent(targetParent);
			}
			else
			{
				LeanTween.moveLocalX(gameObject, localPos.x, 0.25f).setEase(LeanTweenType.easeOutCubic);
				LeanTween.moveLocalY(gameObject, localPos.y, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
				{
					OnReachedPos(targetParent, returningToShelf);
				});
			}

			// While on a shelf, the saved position is stored in the target parent's local space.
			if (onShelf != null)
			{
				Vector2 unflippedPos = targetParent.InverseTransformPoint(newPos);
				PlayerData.instance.UpdatePlantInfo(plantData.plantID, onShelf.ID, unflippedPos);
			}
		}
	}

	/// <summary>
	/// Reparents once the move finishes. When returning to a shelf, onShelf must be set by then so
	/// the shelf can re-space its plants.
	/// </summary>
	void OnReachedPos(Transform targetParent, bool returningToShelf)
	{
		transform.SetParent(targetParent);
		if (returningToShelf)
		{
			//Update other plants
			onShelf.ReshufflePositions(false, false);
		}
	}

	/// <summary>
	/// Records the shelf and saves the current local position under the shelf's ID.
	/// </summary>
	public void AddToShelf(PlantShelf shelfToAddTo)
	{
		onShelf = shelfToAddTo;
		PlayerData.instance.UpdatePlantInfo(plantData.plantID, onShelf.ID, transform.localPosition);
	}

	/// <summary>
	/// Does nothing when the plant is not on a shelf.
	/// </summary>
	public void RemoveFromShelf()
	{
		if (onShelf != null)
		{
			onShelf.RemovePlant(this);
			onShelf = null;
		}
	}

	/// <summary>
	/// Opens the big label and enlarges the plant to 1.05 when it is not being dragged. Events and
	/// tooltips are raised only for plants, not shelf items.
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData)
	{
		mouseIsOver = true;

		ShowBigLabel();

		if (!isDragging)
		{
			float scaleToUse = 1.05f;
			LeanTween.scale(gameObject, new Vector3(scaleToUse, scaleToUse, scaleToUse), 0.1f);
		}

		if (!(plantData is ShelfItemData))
		{
			onMouseOverEvent.Raise();

			if (!isDragging)
			{
				desk.tooltipsHandler.OnOverPlant(this);
			}
		}
  }

	/// <summary>
	/// While dragging, the label and scale are left for StopDragging to restore.
	/// </summary>
	public void OnPointerExit(PointerEventData eventData)
	{
		mouseIsOver = false;
		
		if (!isDragging)
		{
			HideBigLabel();

			LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.4f);
		}

		if (!(plantData is ShelfItemData))
		{
			onMouseExitEvent.Raise();
		}
	}

	/// <summary>
	/// Setting labelShowing enables the flip logic in Update. This plant and its parent are raised
	/// so the label draws above neighbours, and the label opens to full size, mirrored left of
	/// world x -7.
	/// </summary>
	public void ShowBigLabel()
	{
    labelShowing = true;
    transform.SetAsLastSibling();
    transform.parent.SetAsLastSibling();

    float scaleVal = 1f;
    Vector3 scaleTo = new Vector3(scaleVal, scaleVal, scaleVal);

    if (transform.position.x < -7f)
    {
      //Flip to right
      scaleTo.x = -scaleVal;
    }
    LeanTween.cancel(label_Large);
    LeanTween.scale(label_Large, scaleTo, 0.5f).setEase(LeanTweenType.easeOutCubic);
    LeanTween.rotateZ(label_Large, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic);
  }

	/// <summary>
	/// Collapses the label to 0.18 scale and an 85-degree tilt, mirrored left of world x -7. Only
	/// the animated path clears labelShowing, when its 0.1-second scale tween completes. The
	/// instant path sets the world rather than local z rotation.
	/// </summary>
	public void HideBigLabel(bool animate = true)
	{
    float scaleVal = 0.18f;
    Vector3 scaleTo = new Vector3(scaleVal, scaleVal, scaleVal);
    float rotTo = 85f;
    if (transform.position.x < -7f)
    {
      //Flip to right
      scaleTo.x = -scaleVal;
      rotTo = -rotTo;
    }

    if (animate)
    {
      LeanTween.cancel(label_Large);
      LeanTween.scale(label_Large, scaleTo, 0.1f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnLabelAnimatedOut);
      LeanTween.rotateZ(label_Large, rotTo, 0.1f).setEase(LeanTweenType.easeOutCubic);
    }
    else
    {
      label_Large.transform.localScale = scaleTo;
      Vector3 eulers = label_Large.transform.eulerAngles;
      label_Large.transform.eulerAngles = new Vector3(eulers.x, eulers.y, rotTo);
    }
  }

  private void OnLabelAnimatedOut()
  {
		labelShowing = false;
	}

	/// <summary>
	/// Both toggles rebuild the label through UpdateLabelDisplay so the new flag takes effect at
	/// once.
	/// </summary>
	public void DisableLabel()
	{
		labelActive = false;
    UpdateLabelDisplay();
  }

	public void EnableLabel()
	{
		labelActive = true;
		UpdateLabelDisplay();
  }
}
