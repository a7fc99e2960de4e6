/*
 * Serializable data holding hint text, phrase_hint and a requiredTriggers array.
 */
using UnityEngine;

[System.Serializable]
public class Hint {
	public Trigger[] requiredTriggers;
	[TextArea] public string hint;
	public string phrase_hint;
}
