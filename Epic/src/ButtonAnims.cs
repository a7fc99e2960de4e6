/*
 * Looks up animation frames for a set of buttons in the serialized anims array, indexed by button
 * and frame. Up sequences are read back to front, so a caller stepping frameIndex upward plays the
 * release frames in reverse.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAnims : MonoBehaviour
{
    public ButtonAnim[] anims;

    public int GetLengthDown(int buttonIndex)
    {
        return anims[buttonIndex].imageSequenceDown.Length;
    }

    public int GetLengthUp(int buttonIndex)
    {
        return anims[buttonIndex].imageSequenceUp.Length;
    }

    public Sprite GetSpriteDown(int buttonIndex, int frameIndex)
    {
        return anims[buttonIndex].imageSequenceDown[frameIndex];
    }

    public Sprite GetSpriteUp(int buttonIndex, int frameIndex)
    {
        // Reverses the index: with 4 frames, frameIndex 0 returns index 3 and frameIndex 3 returns
        // index 0.
        frameIndex = anims[buttonIndex].imageSequenceUp.Length - 1 - frameIndex;
        return anims[buttonIndex].imageSequenceUp[frameIndex];
    }

    public Sprite GetSpriteComplete(int buttonIndex)
    {
        return anims[buttonIndex].image_Complete;
    }

    public Sprite GetSpriteDownMagic(int buttonIndex, int frameIndex)
    {
        return anims[buttonIndex].imageSequenceDown_Magic[frameIndex];
    }

    public Sprite GetSpriteUpMagic(int buttonIndex, int frameIndex)
    {
        frameIndex = anims[buttonIndex].imageSequenceUp_Magic.Length - 1 - frameIndex;
        return anims[buttonIndex].imageSequenceUp_Magic[frameIndex];
    }
}
