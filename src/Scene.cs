/*
 * Extends BaseScene with a music clip, a name and switching every UI raycaster under it on or off
 * to block or restore pointer input.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Scene : BaseScene {

    public AudioClip musicClip;
    public string sceneName;

	BaseRaycaster[] _raycastList;


    protected override void OnEnable()
    {
        base.OnEnable();

    }
	protected virtual void OnGUI()
	{
	}
	public override void Init()
	{
		base.Init();
		// get raycasts list
		GetSceneRaycasts();
	}
	void GetSceneRaycasts()
	{
		_raycastList = this.gameObject.GetComponentsInChildren<BaseRaycaster>();
	}
	public void DeactivateButtons()
	{
		// The list is filled at Init or lazily here, so raycasters added or activated later are
		// missed.
		if(_raycastList == null)
		{
			GetSceneRaycasts();
		}
		for(int i = 0; i < _raycastList.Length; i++)
		{
			_raycastList[i].enabled = false;
		}
	}
	public void ActivateButtons()
	{
		if(_raycastList == null)
		{
			GetSceneRaycasts();
		}
		for(int i = 0; i < _raycastList.Length; i++)
		{
			_raycastList[i].enabled = true;
		}
	}

}

/// <summary>
/// pop up builder class instead of preload scene
/// </summary>
public class PopUpBuilder : Scene
{
	/// <summary>
	/// Skipping base.Init leaves the raycaster list to be gathered lazily.
	/// </summary>
	public override void Init ()
	{
	}

}
