/*
 * Shows one GameObject out of a set keyed by control scheme and chooses again whenever PlayerInput
 * reports changed controls. Unlike the button version, it tolerates empty entries and a scheme
 * with no match, in which case nothing is shown. Awake builds the lookup before OnEnable hides all
 * objects and shows the first choice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static UnityEngine.InputSystem.InputControlScheme.MatchResult;

[System.Serializable]
public class GaneObjectWithControlScheme
{
    public GameObject obj;
    public SystemSpecificControlScheme controlScheme;
}

[System.Serializable]
public class SwitchableGameObject : MonoBehaviour
{
    [SerializeField] private PlayerInput playerInput;
    [SerializeField] private GaneObjectWithControlScheme[] gameObjects;

    Dictionary<SystemSpecificControlScheme, GameObject> dict_Objects;

    private GameObject currentObj;

    /// <summary>
    /// The gamepad scheme uses the GenericGamepad entry, which may be null; other schemes use
    /// MouseAndKeyboard, or null if that is missing.
    /// </summary>
    public GameObject obj
    {
        get
        {
            if(playerInput.currentControlScheme == ControlScheme.gamepadScheme)
            {
                return gamepadObject;
            }
            if (dict_Objects.ContainsKey(SystemSpecificControlScheme.MouseAndKeyboard))
            {
                return dict_Objects[SystemSpecificControlScheme.MouseAndKeyboard];
            }
            return null;
        }
    }

    public GameObject gamepadObject
    {
        get
        {
            if (dict_Objects != null && dict_Objects.ContainsKey(SystemSpecificControlScheme.GenericGamepad))
            {
                return dict_Objects[SystemSpecificControlScheme.GenericGamepad];
            }else
                return null;
        }
    }


    private void Awake()
    {
        dict_Objects = new Dictionary<SystemSpecificControlScheme, GameObject>();

        for (int i = 0; i < gameObjects.Length; i++)
        {
            // Each scheme may appear only once; a repeat makes Dictionary.Add throw in Awake.
            dict_Objects.Add(gameObjects[i].controlScheme, gameObjects[i].obj);
        }
    }


    private void OnEnable() 
    {
        if(playerInput == null)
        {
            playerInput = FindObjectOfType<PlayerInput>();
        }
        playerInput.onControlsChanged += OnControlsChanged;

        // Starts with every listed object hidden, skipping empty slots, so only the object
        // UpdateObject picks ends up active.
        for (int i = 0; i < gameObjects.Length; i++)
        {
            if(gameObjects[i].obj != null)
                gameObjects[i].obj.SetActive(false);
        }

        UpdateObject();
    }

    private void OnDisable()
    {
        playerInput.onControlsChanged -= OnControlsChanged;
    }

    void OnControlsChanged(PlayerInput input)
    {
        UpdateObject();
    }

    /// <summary>
    /// Hides the previously shown object before showing the new one. currentObj becomes null when
    /// no object matches, and the next change then has nothing to hide.
    /// </summary>
    void UpdateObject()
    {
        if (currentObj != null)
        {
            currentObj.SetActive(false);
        }

        if (obj != null)
        {
            obj.SetActive(true);
        }

        currentObj = obj;
    }
}
