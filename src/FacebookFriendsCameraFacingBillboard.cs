/*
 * Portrait billboard for one friend. Setting fbID asks SocialManager for that ID's image and
 * applies it when one is returned. Start only finds the sprite renderer and skips the base class's
 * own-user picture logic.
 */
using com.CYNORIX.GameManagerFramework;
using System.Collections;
using UnityEngine;

public class FacebookFriendsCameraFacingBillboard : FacebookCameraFacingBillboard
{
    [SerializeField] protected string _fbID;

    public string fbID
    {
        get { return _fbID; }
        set
        {
            _fbID = value;
            getFriendTextureAndChangeBillboard();
        }
    }

    protected override void Start()
    {
        if (spriteRenderer == null) spriteRenderer = GetComponent<SpriteRenderer>();
    }

    protected void getFriendTextureAndChangeBillboard()
    { 
        Texture2D facebookFriendProfileImage = SingletonGameObject<SocialManager>.Instance.GetImageProfileForID(_fbID);
        if (facebookFriendProfileImage != null)
        {
            changeBillboardTexture(facebookFriendProfileImage);
        }
        else
        {
            // The coroutine waits half a second and calls back into this method, so polling
            // continues for as long as the image stays null.
            StartCoroutine("waitTimeToDownloadFriendPicture");
        }
    }

    IEnumerator waitTimeToDownloadFriendPicture()
    {
        yield return new WaitForSeconds(0.5f);
        getFriendTextureAndChangeBillboard();
    }

    public void SetOrderInLayer(int i)
    {
        spriteRenderer.sortingOrder = i;
        portraitRenderer.sortingOrder = i;
    }

}
