/*
 * Button that plays a sound through its required PlayAudioFromAnim component on each click made
 * while it is interactable, before the normal click handling runs; Start fetches that component if
 * the field was left empty.
 */
using UnityEngine;
using com.CYNORIX.EditorTools;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(PlayAudioFromAnim))]
public class ButtonSound : Button 
{
	[RedNull]public PlayAudioFromAnim playAudioFromAnim;

    protected override void Start()
    {
        base.Start();
		if(playAudioFromAnim==null){
			playAudioFromAnim = GetComponent<PlayAudioFromAnim>();
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (playAudioFromAnim != null && interactable)
        {
            playAudioFromAnim.PlayAudio();
        }
        base.OnPointerClick(eventData);
    }
}
