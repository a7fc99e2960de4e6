/*
 * After any button press, checks whether each button's current value matches the fixed code at the
 * same index. On a match it opens the secret drawer, makes every button play its completion
 * effect, plays a sound and awards an achievement.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonSequenceChecker : MonoBehaviour
{
    public DeskDrawer secretDrawer;
    public List<AnimatedButton> buttons;

    int[] code = { 2, 3, 0, 5, 1 };

    private void OnEnable()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].onPressed += OnButtonPressed;
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].onPressed -= OnButtonPressed;
        }
    }

    void OnButtonPressed()
    {
        if(CodeIsCorrect())
        {
            OnSuccess();
        }
    }

    bool CodeIsCorrect()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            // Buttons and code are paired by index, so the list must hold no more than code's five
            // entries.
            if (buttons[i].GetValue() != code[i])
            {
                return false;
            }
        }
        return true;
    }

    void OnSuccess()
    {
        Debug.Log("Success!");
        secretDrawer.SetOpen(true);
        GlowAll();
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.onOpenSecretDrawer);
        SteamAchievements.AwardAchievement("Secrets");
    }

    void GlowAll()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].PlayOnComplete();
        }
    }
}
