/*
 * On wake, replaces the image on a mesh or sprite renderer with a localized one loaded from
 * Resources. The language set in LocalizationManager picks a suffix, and any language not listed
 * falls back to the English suffix. The resource path is path, then TLP_Title_, then that suffix.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;


public class LocalizationImage : MonoBehaviour
{
	public enum TYPE_OF_RENDERER
	{
		MESH_RENDERER,
		SPRITE_RENDERER
	};

	public TYPE_OF_RENDERER	typeOfRenderer;
	
	public MeshRenderer 	myMeshRenderer;
	public SpriteRenderer	mySprRenderer;

	public bool 			test_ForceFrench 	= false;
 	public string 			path 				= string.Empty;
	void Awake()
	{
		// A renderer already assigned in the field is kept. Only an empty field of the chosen kind
		// is filled from this object.
		if (myMeshRenderer == null && typeOfRenderer == TYPE_OF_RENDERER.MESH_RENDERER) {
			myMeshRenderer = gameObject.GetComponent<MeshRenderer> ();
		}

		if (mySprRenderer == null && typeOfRenderer == TYPE_OF_RENDERER.SPRITE_RENDERER) {
			mySprRenderer = gameObject.GetComponent<SpriteRenderer> ();
		}


		SystemLanguage lang = Application.systemLanguage;
		if (test_ForceFrench) {
			lang = SystemLanguage.French;
		}

		switch (SingletonGameObject<LocalizationManager>.Instance.language) {
		case AppLanguages.French:		LoadLocalizedImage("FRA");	break;
		case AppLanguages.Brazilian:	LoadLocalizedImage("BRA");	break;
		case AppLanguages.Spanish:		LoadLocalizedImage("ESP");	break;
		case AppLanguages.Chinese:		LoadLocalizedImage("CN");	break;
		case AppLanguages.Japanese:		LoadLocalizedImage("JAP");	break;
		case AppLanguages.German:		LoadLocalizedImage("GER");	break;
		case AppLanguages.Italian:		LoadLocalizedImage("ITA");	break;
		default:						LoadLocalizedImage("ENG");	break;
		}
	}

	/// <summary>
	/// For example, path "UI/" with French gives "UI/TLP_Title_FRA". If no resource of the needed
	/// type is found, the renderer keeps its current image.
	/// </summary>
	private void LoadLocalizedImage( string sufix )
	{
		string pathOfImage = path + "TLP_Title_" + sufix;
		DebugColor.Log("LOADING IMAGE: " + pathOfImage, "green", true);
		
		if (typeOfRenderer == TYPE_OF_RENDERER.MESH_RENDERER) 
		{
			Texture newTex = Resources.Load<Texture>( pathOfImage );
			if( newTex != null )
			{
				myMeshRenderer.material.mainTexture = newTex;
			}
		} 
		else if( typeOfRenderer == TYPE_OF_RENDERER.SPRITE_RENDERER )
		{
			Sprite newTex = Resources.Load<Sprite>( pathOfImage );
			if( newTex != null )
			{
				mySprRenderer.sprite = newTex;
			}
		}
	}
}
