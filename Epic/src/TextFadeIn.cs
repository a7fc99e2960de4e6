/*
 * Fades a TextMeshPro label in one character at a time. FadeIn wraps each character of the current
 * text in a rich-text color tag with zero alpha. Update then starts each character letterTimeGap
 * seconds after the one before it and rebuilds the whole string every frame. onFaded is raised
 * once the total duration has elapsed.
 */
using UnityEngine;
using TMPro;

public class CharWithAlpha
{
    public char character;
    public float alpha;

    public float fadeTime = 0.3f;

    public CharWithAlpha(char character)
    {
        this.character = character;
    }

    public void Step()
    {
        // Alpha grows by 1/fadeTime per second, reaching 1 after 0.3 s at the default; it is not
        // capped here.
        alpha += Time.deltaTime / fadeTime;
    }

    public string GetString()
    {
        // Lerp clamps alpha to 0–1. For example, alpha 0.5 gives 127, written as hex "7F" and
        // appended to the fixed RGB in the color tag.
        int alphaInt = (int)(Mathf.Lerp(0.0f, 1.0f, alpha) * 255f);
        return "<color=#5B3D1C" + string.Format("{0:X2}", alphaInt) + ">"+ character.ToString() +"</color>";
    }
}

public class TextFadeIn : MonoBehaviour
{
    TextMeshProUGUI textBox;
    CharWithAlpha[] characters;
    bool isFading;

    public delegate void OnFaded();
    public event OnFaded onFaded;

    float letterTimeGap = 0.02f;

    float totalTime;
    float totalTimeElapsed;

    void Awake()
    {
        textBox = GetComponent<TextMeshProUGUI>();
    }

    public void FadeIn()
    {
        isFading = true;
        totalTimeElapsed = 0f;

        string str = textBox.text;

        characters = new CharWithAlpha[str.Length];
        string newStr = "";

        for(int i = 0; i < str.Length; i++)
        {
            characters[i] = new CharWithAlpha(str[i]);
            characters[i].alpha = 0f;
            newStr += characters[i].GetString();
        }

        // Expects non-empty text, since it reads characters[0]. For 10 characters the fade lasts
        // 10 × 0.02 + 0.3 = 0.5 s.
        totalTime = str.Length * letterTimeGap + characters[0].fadeTime;

        textBox.text = newStr;
    }

    void Update()
    {
        if (isFading)
        {
            totalTimeElapsed += Time.deltaTime;
            string newStr = "";

            for(int i = 0; i < characters.Length; i++)
            { 
                // Character i begins fading only after i × 0.02 s; later characters are still
                // rebuilt at their current alpha.
                if(totalTimeElapsed >= letterTimeGap * i)
                {
                    characters[i].Step();
                }

                newStr += characters[i].GetString();
            }

           textBox.text = newStr;

            if(totalTimeElapsed >= totalTime)
            {
                isFading = false;
                onFaded?.Invoke();
            }
        }
    }
}
