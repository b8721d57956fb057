/*
 * Holds two camera-related components: Billboard, which caches its SpriteRenderer on reset, and
 * CameraFog, which applies its own fog settings while one camera renders.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer sp;

	void Reset()
	{
		sp = GetComponent<SpriteRenderer>();
	}

	void OnWillRenderObject()
	{

	}

}
public class CameraFog : MonoBehaviour
{
	//I store the previous values of these, so I can restore them OnPostRender.
	protected float previousFogDensity, previousFogStartDistance, previousFogEndDistance;
	protected bool previousFog;
	protected FogMode previousFogMode;

	public float fogDensity, fogStartDistance, fogEndDistance;
	public FogMode fogMode;

	/// <summary>
	/// RenderSettings fog is global and shared by every camera, so the prior values are saved here
	/// and put back in OnPostRender, leaving other cameras unaffected.
	/// </summary>
	void OnPreRender ()
	{
		previousFogDensity = RenderSettings.fogDensity; previousFogStartDistance = RenderSettings.fogStartDistance;
		previousFogEndDistance = RenderSettings.fogEndDistance; previousFogMode = RenderSettings.fogMode;
		previousFog = RenderSettings.fog;
            
		RenderSettings.fogDensity = fogDensity; RenderSettings.fogStartDistance = fogStartDistance;
		RenderSettings.fogEndDistance = fogEndDistance; RenderSettings.fog = true;
		RenderSettings.fogMode = fogMode;
	}

	void OnPostRender ()
	{
		RenderSettings.fogDensity = previousFogDensity; RenderSettings.fogStartDistance = previousFogStartDistance;
		RenderSettings.fogEndDistance = previousFogEndDistance; RenderSettings.fog = previousFog;
		RenderSettings.fogMode = previousFogMode;
	}
}
