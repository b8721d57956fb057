/*
 * Once GodLike is called, each frame lowers the y target of the HexGrid on the scene object named
 * "HexGrid(Clone)" by 20 units per second.
 */
using UnityEngine;


namespace ElmeNex.BubbleShooter
{
	/// <summary>
	///   宙斯模式
	/// </summary>

	public class SuperDd : BubbleShooterMonoBehaviour
	{
		public GameObject god;
		public bool GodMode;



		void Start(){
			GodMode = false;
		}
		void Update(){
			if (god == null) {
				god =GameObject.Find("HexGrid(Clone)");
			}

			//如果宙斯模式为真
			if (GodMode) {
				god.GetComponent<HexGrid>().targetPosition.y -= 20 * Time.deltaTime;
			}


		}
		//宙斯模式时候调用的方法
		public void GodLike(){

			GodMode = true;
		}

	}
}
