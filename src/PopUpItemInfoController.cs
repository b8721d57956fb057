using UnityEngine;
using UnityEngine.UI;
public class PopUpItemInfoController : MonoBehaviour {

	public Image icon;

	public Text text;

	public Animator anim;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Plays the exit animation; DoDestroy is left to be called at its end, so the popup stays
	/// until then.
	/// </summary>
	public void Exit(){
		anim.SetTrigger ("Exit");

	}
	public void DoDestroy(){
		Destroy (this.gameObject);
	}
}
