using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem;
using System;
using Steamworks;

public class GlobalReferences : MonoBehaviour {

	public static int minSaveVersion = 0;

	public static int version = 1;
	public static string displayedVersion = "1.1.28";

	public static MouseMode mouseMode = MouseMode.Normal;

	public static bool settingsAreEnabled = false;

	public Texture2D buttonCursor;
	public List<FontWithLocale> defaultFontMap;

	public static string currentControlScheme;
	public static Vector2 virtualMousePos;

	public static GlobalReferences Instance {
		get;
		private set;
	}

	/// <summary>
	/// The first instance is kept across scene loads; any later copy destroys itself, so Instance
	/// always points at the original.
	/// </summary>
	void Awake() {
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static Vector2 GetMousePos() {
		// The real mouse is read only under the mouse scheme with a mouse present; otherwise the
		// virtual cursor position is used.
		if (currentControlScheme == ControlScheme.mouseScheme && Mouse.current != null) {
			return Mouse.current.position.ReadValue();
		} else {
			return virtualMousePos;
		}
	}

	public static GameObject GetObjectUnderMouse() {
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.position = GetMousePos();

		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventData, results);

		//we want to select the result that is the highest on the screen (aka, the one with the lowest sorting... index, i guess)
		int highestSortingLayer = -int.MaxValue;
		int highestSortingOrder = -int.MaxValue;
		float lowestSortingIndex = int.MaxValue;
		GameObject uiElementClicked = null;

		// Comparisons use >= and <=, so on ties a later result wins. A higher layer or order starts
		// the comparisons below it afresh. Returns null when nothing is hit.
		foreach (RaycastResult result in results) {
			if (result.sortingLayer >= highestSortingLayer) {
				if (result.sortingLayer > highestSortingLayer) {
					highestSortingOrder = -int.MaxValue;
				}
				highestSortingLayer = result.sortingLayer;
				if (result.sortingOrder >= highestSortingOrder) {
					if (result.sortingOrder > highestSortingOrder) {
						lowestSortingIndex = int.MaxValue;
					}
					highestSortingOrder = result.sortingOrder;
					if (result.index <= lowestSortingIndex) {
						lowestSortingIndex = result.index;
						uiElementClicked = result.gameObject;
					}
				}
			}
		}

		return uiElementClicked;
	}

	public static int SeededRandomRange(int seed, int low, int high) {
		System.Random seededRandom = new System.Random(seed);
		// Makes high inclusive. With low -2, high 3: Next(0, 6) gives 0..5, shifted to -2..3. The
		// same seed always returns the same value.
		high++;

		int val;

		if (low < 0) {
			val = seededRandom.Next(0, high - low) + low;
		} else {
			val = seededRandom.Next(low, high);
		}

		return val;
	}
}
