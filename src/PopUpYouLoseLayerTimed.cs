/*
 * Extends the timed lose popup by placing a copy of the current character under the character
 * holder, at its local origin. The copy's animation handler is switched off and its animator is
 * held in the Nervous state.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;

public class PopUpYouLoseLayerTimed : PopUpLayerTimed {


	public GameObject character;


	// Use this for initialization
	protected override void Start () {
		base.Start();
		//实例化基地对象
		GameObject characterInstan = GameObject.Instantiate (SingletonGameObject<BubbleShooter>.Instance.currCharacter);

		//获取显示层
		characterInstan.transform.parent = character.transform;//这里场景正在加载 没有通过在Inspector里实现，SendMesssage会失效

		characterInstan.transform.ResetTransformation();
		characterInstan.transform.localPosition = new Vector3 (0, 0, 0);

		characterInstan.GetComponent<CharacterAnimationHandler> ().enabled = false;
		characterInstan.GetComponent<Animator> ().SetBool ("Nervous",true);


	}
	

}
