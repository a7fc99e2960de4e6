using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a visit's character in the day planner: name and small bio image.
/// </summary>
public class MyEditor_Character : MonoBehaviour
{
    public Text text_Name;
    public Image img;

    public void SetCharacter(CharacterData characterData)
    {
        text_Name.text = characterData.fullName;
        img.sprite = characterData.bioImage_Small;
    }
}
