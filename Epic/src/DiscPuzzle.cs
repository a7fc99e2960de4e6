using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game-over puzzle of stacked discs, each starting turned away from upright. Clicking a disc turns
/// it and the disc after it one step; the puzzle is solved when every disc is upright.
/// </summary>
public class DiscPuzzle : MonoBehaviour
{
    public Button[] discs;
    public int steps = 8;

    private int[] turns;
    private bool completed;

    private void Start()
    {
        turns = new int[discs.Length];
        for (int i = 0; i < discs.Length; i++)
        {
            int disc = i;
            discs[i].onClick.AddListener(() => TurnDisc(disc));
            turns[i] = Random.Range(1, steps);
            discs[i].transform.localEulerAngles = new Vector3(0, 0, turns[i] * 360f / steps);
        }
    }

    public void TurnDisc(int disc)
    {
        if (completed)
        {
            return;
        }

        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.rouletteSpin);
        for (int i = disc; i <= disc + 1 && i < discs.Length; i++)
        {
            turns[i] = (turns[i] + 1) % steps;
            LeanTween.rotateLocal(discs[i].gameObject, new Vector3(0, 0, turns[i] * 360f / steps), 0.3f).setEase(LeanTweenType.easeOutCubic);
        }

        foreach (int turn in turns)
        {
            if (turn != 0)
            {
                return;
            }
        }

        completed = true;
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.unlock);
        GetComponentInParent<GameOver>().OnCompleted();
    }
}
