/*
 * Groups one button's press and release sprite frames, magic variants and a completion sprite.
 */
using UnityEngine;

[System.Serializable]
public class ButtonAnim
{
    public Sprite[] imageSequenceDown;
    public Sprite[] imageSequenceUp;
    public Sprite[] imageSequenceDown_Magic;
    public Sprite[] imageSequenceUp_Magic;
    public Sprite image_Complete;
}
