/*
 * Runs a three-round lock puzzle. SetupPuzzle lays out a ring of keys (4, then 10, then 20) and
 * picks a random lock. TryKey checks each placed key against that lock. A wrong key shuffles every
 * key to a new ring position and shakes the cogs. A right key goes to CompletePuzzle, which counts
 * the round in solved, plays a chain animation and builds the next, larger ring until the third
 * win tells the parent GameOver. puzzleKeys, lockIndex and solved are the state these methods
 * share.
 */
using NormeRio.Common;
using NormeRio.Localization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KeyPuzzle : MonoBehaviour
{
    public GameObject prefab_PuzzleKey;
    public UnityEngine.UI.Image image_Lock;
    public Sprite[] keys;
    public List<Sprite> keyEnds;
    public Sprite[] locks;
    public UnityEngine.InputSystem.PlayerInput playerInput;

    [Spine.Unity.SpineAnimation()]
    public string chain1_unlock;
    [Spine.Unity.SpineAnimation()]
    public string chain2_unlock;
    [Spine.Unity.SpineAnimation()]
    public string chain3_unlock;
    [Spine.Unity.SpineAnimation()]
    public string cogAnim;

    public Spine.Unity.SkeletonGraphic skeletonGraphic_Cogs;

    /// <summary>
    /// Keys of the current round. SetupPuzzle replaces it, and BounceOtherKeys, ShuffleKeys and the
    /// final round of CompletePuzzle read it.
    /// </summary>
    private List<PuzzleKey> puzzleKeys;
    /// <summary>
    /// Index of the current lock, used for both locks and keyEnds, so the two lists must line up by
    /// index. A key matches when its keyEndIndex equals this value.
    /// </summary>
    private int lockIndex;
    /// <summary>
    /// Rounds won so far. While it is 0 the first ring is being built, so SetupPuzzle skips the cog
    /// spin.
    /// </summary>
    private int solved;

    private void Start()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.metalGateClose);

        skeletonGraphic_Cogs.transform.eulerAngles = new Vector3(0, 0, 180);
        // The cogs start upside down and ease back to upright over 6 seconds, and the second sound
        // comes 2 seconds in.
        LeanTween.rotateZ(skeletonGraphic_Cogs.gameObject, 0, 6).setEase(LeanTweenType.easeOutCubic);
        LeanTween.delayedCall(2, ContinueIntro);


        SetupPuzzle(4);
    }

    private void ContinueIntro()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.earnDread);
    }

    /// <summary>
    /// Called from Start and after each win with the key count. Each old key gets
    /// OnCompleted(false) before the list is replaced.
    /// </summary>
    private void SetupPuzzle(int totalKeys)
    {
        if(puzzleKeys != null)
        {
            for (int i = 0; i < puzzleKeys.Count; i++)
            {
                puzzleKeys[i].OnCompleted(false);
            }
        }


        puzzleKeys = new List<PuzzleKey>();


        lockIndex = Random.Range(0, locks.Length);

        // The lock shrinks to nothing in 1 second, swaps to the new sprite while invisible, then
        // grows back over 2 seconds, so the lock change is hidden.
        LeanTween.scale(image_Lock.gameObject, Vector3.zero, 1).setEase(LeanTweenType.easeInOutCubic).setOnComplete(()=> {
            LeanTween.scale(image_Lock.gameObject, Vector3.one, 2).setEase(LeanTweenType.easeInOutCubic);
            image_Lock.sprite = locks[lockIndex];
        });

        LeanTween.rotateLocal(image_Lock.gameObject, new Vector3(0, 0, 180), 1).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() => {           
            LeanTween.rotateLocal(image_Lock.gameObject, Vector3.zero, 2).setEase(LeanTweenType.easeInOutCubic);
        });

        if (solved > 0)
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.rouletteSpin);

            LeanTween.rotateLocal(skeletonGraphic_Cogs.gameObject, new Vector3(0, 0, 180), 1).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() => {
                LeanTween.rotateLocal(skeletonGraphic_Cogs.gameObject, Vector3.zero, 2).setEase(LeanTweenType.easeInOutCubic);
            });
        }

        // Working pool of key ends. Each end taken is removed, so no two keys share an end and
        // keyEnds needs at least totalKeys entries (20 in the last round).
        var availableKeyEnds = keyEnds.ToList();

        int correctKeyIndex = Random.Range(0, totalKeys);

        int keyIndex = 0;
        // Spacing passed to each key: 4 keys give 90 degrees, 20 keys give 18.
        float angle = 360f / totalKeys;
        for (int i = 0; i < totalKeys; i++)
        {
            var keyGO = Instantiate(prefab_PuzzleKey, transform);
            int keyEndIndex = Random.Range(0, availableKeyEnds.Count);

            //make sure correctKeyIndex has the correct end
            if(i == correctKeyIndex)
            {
                // For the chosen slot the random pick is replaced by the lock's own end, as long
                // as that end is still in the pool.
                int index = availableKeyEnds.IndexOf(keyEnds[lockIndex]);
                if(index >= 0)
                {
                    keyEndIndex = index;
                }
            }

            var puzzleKey = keyGO.GetComponent<PuzzleKey>();
            puzzleKey.Init(this, i, angle);
            // The key gets the end's index in the full keyEnds list, not in the shrinking pool, so
            // TryKey can compare it with lockIndex.
            puzzleKey.SetKey(keyEnds.IndexOf(availableKeyEnds[keyEndIndex]), keys[keyIndex], availableKeyEnds[keyEndIndex]);

            puzzleKeys.Add(puzzleKey);

            availableKeyEnds.RemoveAt(keyEndIndex);

            keyIndex++;
            // Key body sprites cycle through keys; with 3 sprites the keys get 0, 1, 2, 0, 1 and
            // so on.
            if(keyIndex >= keys.Length)
            {
                keyIndex = 0;
            }
        }

    }

    public void BounceOtherKeys(PuzzleKey key)
    {
        for (int i = 0; i < puzzleKeys.Count; i++)
        {
            if(puzzleKeys[i] != key)
            {
                int distance = Mathf.Abs(puzzleKeys[i].positionIndex - key.positionIndex);
                // Distance is measured around the ring: with 10 keys, positions 1 and 9 are 8
                // apart directly but only 2 apart the other way.
                if(distance>puzzleKeys.Count * 0.5f)
                {
                    distance =  puzzleKeys.Count - distance;
                }

                // Neighbours pass 0, and each further step adds 0.04, so distance 3 passes 0.08.
                puzzleKeys[i].BounceKey((distance-1) * 0.04f);
            }
        }
    }

    //Call this when a key is placed
    public bool TryKey(PuzzleKey key)
    {
        // Only the end index decides a match. The key's ring position plays no part.
        if(key.keyEndIndex == lockIndex)
        {
            //success!
            CompletePuzzle(key);
            return true;
        }

        //Wiggle the lock/puzzle
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.locked);

        // Shuffling comes before the wiggle, so every wrong try also moves all keys to new places.
        ShuffleKeys();

        // The cogs turn 5 degrees in 0.1 seconds, then spring back over 0.7 seconds with an
        // elastic ease.
        LeanTween.rotate(skeletonGraphic_Cogs.gameObject, new Vector3(0, 0, 5), 0.1f).setOnComplete(() => {           
            LeanTween.rotate(skeletonGraphic_Cogs.gameObject, Vector3.zero, 0.7f).setEase(LeanTweenType.easeOutElastic);
        });

        return false;
    }

    private void CompletePuzzle(PuzzleKey key)
    {
        //solved succesfully
        solved++;

        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.unlock);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.chainClank);

        // Each chain animation uses its own Spine track (0, 1, 2), so a later chain does not
        // replace an earlier one. A fourth or later win only plays the sounds.
        if(solved == 1)
        {
            //chain 1 released
            skeletonGraphic_Cogs.AnimationState.SetAnimation(0, chain1_unlock, false);
            SetupPuzzle(10);
        }
        else if(solved == 2)
        {
            //chain 2 released
            skeletonGraphic_Cogs.AnimationState.SetAnimation(1, chain2_unlock, false);
            SetupPuzzle(20);
        }
        else if(solved == 3)
        {
            //chain 3 released
            skeletonGraphic_Cogs.AnimationState.SetAnimation(2, chain3_unlock, false);
            // Track 3 loops the cog animation alongside the three chain tracks.
            skeletonGraphic_Cogs.AnimationState.SetAnimation(3, cogAnim, true);

            // The winning key gets OnCompleted(true) and every other key gets false. No new round
            // is built after this.
            for (int i = 0; i < puzzleKeys.Count; i++)
            {
                if (puzzleKeys[i] == key)
                {
                    puzzleKeys[i].OnCompleted(true);
                }
                else
                {
                    puzzleKeys[i].OnCompleted(false);
                }
            }


            //Play ending
            GetComponentInParent<GameOver>().OnCompleted();

            LeanTween.delayedCall(0.3f, () => {
                SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.useRightPlant);
            });

            // The first extra sound comes 0.3 seconds after the win, and the final pulse and sound
            // come at 3 seconds.
            LeanTween.delayedCall(3, PlayFinalSFX);
        }
    }

    private void PlayFinalSFX()
    {
        float dir = 1.07f;
        // setLoopPingPong(1) grows the cogs to 1.07 and back once, taking 0.5 seconds each way.
        LeanTween.scale(skeletonGraphic_Cogs.gameObject, new Vector3(dir, dir, dir), 0.5f).setLoopPingPong(1).setEase(LeanTweenType.easeInOutCubic);

        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.exploreReady);
    }

    /// <summary>
    /// Gives each key a distinct position from 0 to Count-1 by drawing from a shrinking list of
    /// indexes, then sends the key home to that place.
    /// </summary>
    private void ShuffleKeys()
    {
        List<int> indexs = new List<int>();

        for (int i = 0; i < puzzleKeys.Count; i++)
        {
            indexs.Add(i);
        }

        for (int i = 0; i < puzzleKeys.Count; i++)
        {
            int index = Random.Range(0, indexs.Count);
            puzzleKeys[i].SetPositionIndex(indexs[index]);
            puzzleKeys[i].ReturnHome();
            indexs.RemoveAt(index);
        }
    }
}
