using UnityEngine;

/// <summary>
/// A button that opens visitors' bios: on a visit's panel, and on the desk once the first bio has
/// been shown.
/// </summary>
public class CharacterInfoButton : MonoBehaviour
{
    public void OnFirstCharacterBioShown()
    {
        if (!PlayerData.instance.characterBiosAvailable)
        {
            PlayerData.instance.characterBiosAvailable = true;
            gameObject.SetActive(true);
        }
    }
}
