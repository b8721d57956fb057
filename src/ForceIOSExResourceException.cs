using System.Runtime.InteropServices;
using UnityEngine;

public class ForceIOSExResourceException : MonoBehaviour {
	[DllImport("__Internal")]
	private static extern void UtilIOSPlugin_ForcePreIOS8_3Exception();
	// Use this for initialization
	void Awake () {
		#if UNITY_IPHONE && PRE_IOS_8_3
		UtilIOSPlugin_ForcePreIOS8_3Exception();
		#endif
	}
}
