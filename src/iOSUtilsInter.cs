using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Util class that gives you easy access to regularly use methods of
/// the iOS plugin for Unity. It automatically checks if the
/// Application is running on a device. All methods are
/// are called as expected. If the Application is run on
/// any other device or from inside the Editor, the method
/// returns the expected result as if the plugin is working.
/// </summary>
public class iOSUtilsInter : MonoBehaviour {

    #region DLL imports Method

    /// <summary>
    /// "__Internal" binds to the native code linked into the iOS build.
    /// </summary>
    [DllImport("__Internal")]
	private static extern void UtilIOSPlugin_SetConnector(string gameObjectName);
	
	[DllImport("__Internal")]
	private static extern void UtilIOSPlugin_CheckFreeSpace(string methodToCall);
	
	[DllImport("__Internal")]
	private static extern void UtilIOSPlugin_IsVolumeDisable(string methodToCall);
	
	[DllImport("__Internal", EntryPoint="UtilIOSPlugin_GetDeviceLanguage")]
	private static extern void UtilIOSPlugin_GetDeviceLanguage(string methodToCall);

    [DllImport("__Internal", EntryPoint = "UtilIOSPlugin_CanOpenUrl")]
    private static extern void UtilIOSPlugin_CanOpenUrl(string methodToCall, string url);


    #endregion

    #region Util Methods
	
	/// <summary>
	/// Sets the name of the game object that will receive all callbacks.
	/// <seealso cref="UtilIOSPlugin.setBridge" />
	/// </summary>
	[Conditional("UNITY_IPHONE")]
	public static void SetConnector(string name) {
		UtilIOSPlugin_SetConnector(name);
	}
	
	/// <summary>
	/// Checks the available free space on disc.
	/// <seealso cref="UtilIOSPlugin.checkFreeSpace" />
	/// </summary>
	[Conditional("UNITY_IPHONE")]
	public static void CheckFreeSpace(string methodToCall) {
		UtilIOSPlugin_CheckFreeSpace(methodToCall);
	}


	/// <summary>
	/// Checks whether the devices sound is muted or unmuted
	/// <seealso cref="UtilIOSPlugin.isVolumeMuted" />
	/// </summary>
	[Conditional("UNITY_IPHONE")]
	public static void IsVolumeDisable(string methodToCall) {
		UtilIOSPlugin_IsVolumeDisable(methodToCall);
	}

   


	/// <summary>
	/// Gets the right language key to fill your language_key enum array
	/// <seealso cref="UtilsAndroidPlugin.GetDeviceLanguage" />
	/// </summary>
    [Conditional("UNITY_IPHONE")]
	public static void GetDeviceLanguage(string gameObjectName, string methodToCall) {
		// We fake the actual call, when the game runs in the editor.
		// The callback is sent right away with the selected language of the list
        if (Application.isEditor)
        {
            if (languages == null)
            {
                languages= new List<string>(){"en","es","it","pt-BR","fr","ja","es-MX","de","da","nb","sv"};

                selLanIndex =0;
            }
            // GameObject.Find returns null if no active object has this name.
            GameObject.Find(gameObjectName).SendMessage(methodToCall, languages[selLanIndex]);
        }else{

		    // The connector is set first so the native reply reaches the given object.
		    UtilIOSPlugin_SetConnector(gameObjectName);
		    UtilIOSPlugin_GetDeviceLanguage(methodToCall);
        }

	}
    [Conditional("UNITY_IPHONE")]
    public static void CanOpenUrl(string gameObjectName, string url, string methodToCall)
    {
        UtilIOSPlugin_SetConnector(gameObjectName);
        UtilIOSPlugin_CanOpenUrl(methodToCall, url);
    }


    static private List<string> languages;
    static private int selLanIndex;
    
    #endregion
}
