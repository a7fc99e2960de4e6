/*
 * Forces a Renderer's sorting layer and order to the inspector values. It applies them in Awake
 * and on inspector edits, and reapplies them each frame if anything else has changed them.
 */
using UnityEngine;

public class MeshSortingOrder : MonoBehaviour
{
    public string layerName;
    public int order;

    private Renderer rend;
    
    private void Awake() {
        rend = GetComponent<Renderer>();
        rend.sortingLayerName = layerName;
        rend.sortingOrder = order;
    }

    public void Update() {
        if (rend.sortingLayerName != layerName) {
            rend.sortingLayerName = layerName;
        } 
        if (rend.sortingOrder != order) {
            rend.sortingOrder = order;
        }
    }

    public void OnValidate() {
        rend = GetComponent<Renderer>();
        rend.sortingLayerName = layerName;
        rend.sortingOrder = order;
    }
}
