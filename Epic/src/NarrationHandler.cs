/*
 * Queues narration strings and shows them one at a time by instantiating the narration prefab
 * under container. AddNarration goes through the static Instance, so a handler's Awake must have
 * run first. Update starts the next queued text once the current one's display time plus one
 * second has passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class NarrationHandler : MonoBehaviour
{
    public static NarrationHandler Instance;
    public Transform container;
    public GameObject narrationPrefab;

    private List<string> queue;
    private float timeLastShown;
    private float prevNarrationTime;
    private string currentNarration;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        queue = new List<string>();
    }

    public static void AddNarration(string text)
    {
        Instance.DoAddNarration(text);
    }

    private void DoAddNarration(string text)
    {
        // Text that is already waiting or showing is ignored, so repeated triggers don't stack
        // copies.
        if (queue.Contains(text) || currentNarration == text) return;

        queue.Add(text);
    }

    private void DisplayNext()
    {
        // Display time is one second per 12 characters, with a minimum of 4: 60 characters give 5
        // seconds, 30 give 4.
        float time = Mathf.Max(4, queue[0].Length / 12f);

        timeLastShown = Time.time;
        prevNarrationTime = time;
        currentNarration = queue[0];

        var obj = Instantiate(narrationPrefab, container);
        obj.GetComponent<Narration>().SetText(queue[0], time);

        queue.RemoveAt(0);
    }

    private void Update()
    {
        // The next text can start at time + 1, while the previous Narration object keeps sliding
        // until time + 2.
        if (Time.time > timeLastShown + prevNarrationTime + 1)
        {
            currentNarration = "";
        }

        // The next queued narration waits until the current one no longer counts as showing, so
        // they play one after another.
        if (queue.Count > 0 && string.IsNullOrEmpty(currentNarration))
        {
            DisplayNext();
        }
    }
}
