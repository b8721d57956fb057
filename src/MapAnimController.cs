/*
 * Each frame, casts a ray from this object's camera through the mouse position. When the left
 * button is released over a layer-13 collider within 500 units, it fires that object's "Touch"
 * animator trigger.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;

public class MapAnimController : MonoBehaviour {

	
	void Start () 
	{
		
	}
	void Update ()
	{
		EditInput ();
		
	}
	void EditInput()
	{
		//1.获取摄像机射线，500单位距离上检测碰撞，检测范围只有“CharacterClicked”层中发生的碰撞
		Ray ray = gameObject.GetComponent<Camera> ().ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		
		
		// 1 << 13 is the bit mask for layer 13 alone, so colliders on every other layer are
		// ignored.
		if (Physics.Raycast (ray, out hit, 500, 1 << 13)) 
		{
			
			//2. 若有点击，播放该对象的Touch动画
			if (Input.GetMouseButtonUp(0)&&hit.collider.gameObject.layer==13) {
				Animator shake = hit.collider.gameObject.GetComponent<Animator> ();
				        Debug.Log(hit);
				shake.SetTrigger ("Touch");
			}

		}
	}
}
