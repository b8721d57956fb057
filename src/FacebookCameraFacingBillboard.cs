using UnityEngine;
using UnityEngine.UI;
using com.CYNORIX.GameManagerFramework;

/// <summary>
/// This class updates the texture automatically whenever SocialManager has information.
/// </summary>
public class FacebookCameraFacingBillboard : CameraFacingBillboard
{ 
    [SerializeField]
    protected SpriteRenderer spriteRenderer;
    [SerializeField]
    protected SpriteRenderer portraitRenderer;

    /// <summary>
    /// Shows the user's profile picture now if it is loaded, otherwise once SocialManager reports
    /// it.
    /// </summary>
    protected override void Start ()
    {
        base.Start();
        if (spriteRenderer == null) spriteRenderer = GetComponent<SpriteRenderer>();

        // Update the texture if it was already downloaded, o/w wait.
        Texture2D facebookProfileImage = SingletonGameObject<SocialManager>.Instance.userTexture;
        if(facebookProfileImage!= null){
            changeBillboardTexture(facebookProfileImage);
        }
        else
        {
            SingletonGameObject<SocialManager>.Instance.OnFBUserPictureRetrieved.AddListener(changeBillboardTexture);
        }

    }

    private void OnDisable()
    {
        if (SingletonGameObject<SocialManager>.exists)
        {
            SingletonGameObject<SocialManager>.Instance.OnFBUserPictureRetrieved.RemoveListener(changeBillboardTexture);
        }
    }

    /// <summary>
    /// Changes the billboard texture. This could/should be pooled into an object SFX module.
    /// </summary>
    /// <param name="t">The new texture.</param>
    protected void changeBillboardTexture(Texture2D t)
    {
        Texture2D oldTexture = spriteRenderer.sprite.texture;
        // Keeps the old sprite's pixelsPerUnit so the new picture keeps the same world scale.
        Sprite newSprite = Sprite.Create(t,new Rect(0,0,t.width,t.height),new Vector2(.5f,.5f),spriteRenderer.sprite.pixelsPerUnit);
        spriteRenderer.sprite= newSprite;
    }
}
