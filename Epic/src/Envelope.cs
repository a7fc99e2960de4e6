/*
 * Envelope desk item. Init picks its sprites from the envelope style. Open hides the envelope,
 * spawns the opening animation and pays explore tokens to the desk's timer. When the animation
 * ends, the envelope is removed from the player's items, the letter is added, and a letter item is
 * spawned where the animation finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class Envelope : MonoBehaviour
{
    public GameObject envelopeAnimPrefab;
    GameObject anim;
    public Image image_Middle;
    public Image image_Top;

    public EnvelopeStyles envelopeStyleData;
    EnvelopeData envelopeData;

    public void Init(EnvelopeData _envelopeData)
    {
        envelopeData = _envelopeData;
        // Style numbers start at 1, so style 1 uses envelopes[0].
        int index = envelopeData.envelopeStyle - 1;
        image_Middle.sprite = envelopeStyleData.envelopes[index].middle;
        image_Top.sprite = envelopeStyleData.envelopes[index].top1;
    }

    public void Open()
    {
        gameObject.SetActive(false);

        anim =  Instantiate(envelopeAnimPrefab, transform.position, transform.rotation);
        Vector3 pos = anim.transform.position;

        // The animation is placed at a fixed z of -8, whatever the envelope's depth.
        pos.z = -8;
        anim.transform.position = pos;

        LetterOpenAnim letterOpenAnim = anim.GetComponent<LetterOpenAnim>();
        letterOpenAnim.Open(envelopeData.envelopeStyle, envelopeData.letter);
        letterOpenAnim.onAnimComplete += OnAnimCompleted;
        // The parent Desk is preferred; otherwise any Desk in the scene is used.
        Desk desk = GetComponentInParent<Desk>();
        if (desk == null)
            desk = FindObjectOfType<Desk>();
        // The burst sound plays only when this envelope alone covers tokensRequired and the timer
        // is not yet ready, for example 3 tokens earned against 3 required.
        if(envelopeData.exploreTokensToEarn>= desk.exploreTimer.tokensRequired && !desk.exploreTimer.IsReady())
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.earnExploreBurst);
        desk.exploreTimer.EarnTokens(envelopeData.exploreTokensToEarn, transform.position, true);
    }

    private void OnAnimCompleted(Vector3 globalEndPos)
    {
        PlayerData.instance.OnItemUsedUp(GetComponent<DeskItem>().GetItemID());
        PlayerData.instance.OnItemCollected(envelopeData.letter.itemID);
        // The letter is spawned at z 0 rather than at the animation's depth.
        globalEndPos.z = 0;
        DeskItem item = Instantiate(envelopeData.letter.itemPrefab, globalEndPos, transform.rotation, transform.parent).GetComponent<DeskItem>();
        item.SetItemData(envelopeData.letter);
        item.Ready();
        // Saves where the letter landed, as Desk does for the items it adds.
        item.SetTargetPos(item.transform.localPosition);
        anim.SetActive(false);
    }
}
