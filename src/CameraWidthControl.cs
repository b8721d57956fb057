/*
 * Keeps a perspective camera showing a fixed world width by moving it along z each frame, and on
 * enable scales its viewport height by the screen's ratio to a design size.
 */
using UnityEngine;



	public class CameraWidthControl : com.CYNORIX.GameManagerFramework.CustomBase {

		#region Attributes
		[SerializeField]
		private Camera myCamera;
		[SerializeField]
		private float dHeight = 320;
		[SerializeField]
		private float dWidth = 640;
		[SerializeField]
		private float fWidth = 9.0f;
		#endregion

		protected override void OnEnable()
		{
			base.OnEnable();
			float targetAspect = Screen.width / dWidth;
			float windowAspect = Screen.height / dHeight;
			myCamera.rect = new Rect(0,0,1f,targetAspect/windowAspect);
		}

		#region Methods
		void Reset()
		{
			myCamera = GetComponent<Camera>();
		}
		void LateUpdate()
		{
			float fHeight = fWidth / Screen.width * Screen.height;
			// This gives the distance at which the frustum is fHeight tall; a 60° field of view
			// gives about 0.866 × fHeight.
			float distance = fHeight / (2*Mathf.Tan(.5f * myCamera.fieldOfView * Mathf.Deg2Rad));
			Vector3 pos = myCamera.transform.position;
			pos.z = -distance;
			myCamera.transform.position = pos;
		}
		#endregion
	}
