// Stands in for the SponsorPay plugin's scene component, which creates the one plugin object on Awake; the plugin object
// goes with it.
using SponsorPay;
using UnityEngine;

public class SponsorPayPluginMonoBehaviour : MonoBehaviour
{
	public static SponsorPayPlugin PluginInstance;

	void Awake()
	{
		if (PluginInstance == null)
			PluginInstance = new SponsorPayPlugin();
	}

	void OnDestroy()
	{
		PluginInstance = null;
	}
}
