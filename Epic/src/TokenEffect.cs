/*
 * Spawns a burst of token objects under a UI parent at a given position and hands each one a
 * random outward push and a shared target to fly to.
 */
using UnityEngine;

public class TokenEffect : MonoBehaviour
{
    public GameObject tokenPrefab;
    public Transform target;
    public RectTransform parent;

    public void DoEffect(int totalTokens, Vector3 pos)
    {
        for(int i = 0; i < totalTokens; i++)
        {
            GameObject gO = Instantiate(tokenPrefab, pos, Quaternion.identity, parent);
            float force = 3f;
            // Each axis gets a random push between -3 and 3 units.
            gO.GetComponent<TokenMover>().SetTarget(new Vector3(Random.Range(-1f,1f) * force, Random.Range(-1f, 1f) * force, 0f), target);
        }
    }

}
