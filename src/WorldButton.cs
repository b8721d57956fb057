/*
 * Map button for one level, identified by ButtonIndex. Start reads the lock state, star thresholds
 * and score from PersistentDataSystem, then shows the locked or unlocked mesh and the earned
 * stars; on a return carrying a Continue flag it instead stages the last unlocked level and its
 * predecessor. OnSelectLevel and OnDeselectLevel add or remove a selection marker and report
 * through OnFinishSelected and OnFinishDeselected. A click on an unlocked button closer than 12
 * units records the level and opens the confirm popup or a guided tutorial popup. It also listens
 * for friends' data and places up to five friend portraits beside the button.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

public class WorldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {
    /// <summary>
    /// When set, a click may open the tutorial popup that GetGuidedTutorialName maps from
    /// guidedTutorial instead of the plain confirm popup.
    /// </summary>
    public bool showGuidedTutorial;
    public MenuTutorialMaskType guidedTutorial;

    /// <summary>
    /// Used to look up level data and lock state, and compared against levels' progressValue to
    /// decide auto-clicks, tutorials and friend portraits.
    /// </summary>
    public int ButtonIndex;
    /// <summary>
    /// Filled in Start from PersistentDataSystem; it rejects clicks and picks which mesh is shown.
    /// </summary>
    public bool Blocked;

    /// <summary>
    /// Stays empty when no level data is found, and then a click returns before opening any popup.
    /// </summary>
    protected string levelName = string.Empty;
    protected PersistentDataSystem pds;

    public System.Action<WorldButton> OnFinishDeselected;
    public System.Action<WorldButton> OnFinishSelected;

    /// <summary>
    /// myRenderer gives the unlocked look and deactivatedButton the locked one; ToggleBlocked
    /// switches them only when both are assigned.
    /// </summary>
    public MeshRenderer myRenderer;
    public GameObject deactivatedButton;
    /// <summary>
    /// Selection marker, created once by CreateSelectionObject and destroyed on deselect.
    /// </summary>
    GameObject go;

    /// <summary>
    /// Clip played on the Animation component when a newly unlocked level is selected on a Continue
    /// return; an empty name turns this off.
    /// </summary>
    public string SelectAnimation = "SpecialWorldButtonAnim"; 

    /// <summary>
    /// Star transforms taken in child order from the parent's Estrellas child; star i is lit when
    /// the score reaches StarPoints[i].
    /// </summary>
    List<Transform> stars;
    int MyPoints;
    GameLevelData data;

    // Adding facebook pictures variables.
    FacebookFriendsCameraFacingBillboard billboardInstance;
    /// <summary>
    /// Upper limit on friend portraits placed next to this button.
    /// </summary>
    private int maxFriendsToShow=5;

    public void Awake ()	{
	}
		// Use this for initialization
		void Start () {
        if(ButtonIndex == 25)
        {
            Debug.Log("Button 26");
        }
        // Start builds the initial look, so the persistent data singleton must already hold level
        // data and progress at this point.
        pds = SingletonGameObject<PersistentDataSystem>.Instance;
        Blocked = pds.IsLevelBlocked(ButtonIndex);
        // A value of -1 means the key is absent; any other value marks a return to the map on
        // which the end of progress gets special handling.
        int Continue = PlayerPrefs.GetInt("Continue", -1);

        data = pds.gameLevelsData.getDataByIndex(ButtonIndex);

        // Stars live under the parent rather than under this button, so the button and its stars
        // are siblings.
        Transform starsContainer = transform.parent.FindChild("Estrellas");
        stars = new List<Transform>();

        for (int i = 0; i < starsContainer.childCount; i++)
        {
            stars.Add(starsContainer.GetChild(i));
        }

        MyPoints = pds.GetLevelScore(data.levelName);

        if (data != null)
        {
            levelName = data.levelName;
        }
        // BlockEnd means this button's next level is the last unlocked one, and ActiveEnd means
        // this button is that level. For example, if level A has nextLevelName B and B is the last
        // unlocked level, A's button has BlockEnd and B's has ActiveEnd.
        bool BlockEnd = data.nextLevelName == pds.GetLastLevelUnblocked();
        bool ActiveEnd = data.levelName == pds.GetLastLevelUnblocked();

        if(ButtonIndex == 25)
        {
            Debug.Log("Button 26");
        }
        // On a Continue return the two end buttons ignore the stored Blocked flag. The last
        // unlocked level is drawn with the locked look and the level before it with the unlocked
        // look; that earlier button, when the unlock is new, gets a marker without its Unlock node
        // and animates its stars.
        if (Continue != -1 && (BlockEnd || ActiveEnd))
        {
            ToggleBlocked(ActiveEnd);
            ControlStars(ActiveEnd);

            if (BlockEnd && pds.IsNewTheUnblockedLevel && Continue != -1)
            {
                CreateSelectionObject(false);
                StartCoroutine("AnimateStars");
            }
            else if (ActiveEnd)
            {
                InitStars();
            }
        }
        else
        {
            ToggleBlocked(Blocked);
            ControlStars(Blocked);
            InitStars();
        }

        // Suscribe to get new facebook updates.
        // Once new info is retrieved, check if there're friends with a progress >= this one.
        SocialManager socialMgr = com.CYNORIX.GameManagerFramework.SingletonGameObject<SocialManager>.Instance;
        // Subscribing first and then checking friendsInfoRetrieved handles data that arrived
        // before this button started as well as any later updates.
        socialMgr.OnFBFriendsInfoRetrieved.AddListener(handleOnFriendsInfoRetrieved);
        if (socialMgr.friendsInfoRetrieved) checkFBProgress();
	}

    private void OnDisable()
    {
        // Checks exists first, so the singleton is not reached for when it is absent.
        if (com.CYNORIX.GameManagerFramework.SingletonGameObject<SocialManager>.exists)
            com.CYNORIX.GameManagerFramework.SingletonGameObject<SocialManager>.Instance.OnFBFriendsInfoRetrieved.RemoveListener(handleOnFriendsInfoRetrieved);
    }

    /// <summary>
    /// Takes the last object under the parent, inactive ones included, whose name ends in "off" as
    /// the locked look, because each match overwrites the previous one; it also takes this object's
    /// MeshRenderer.
    /// </summary>
    public void AutoAssignStuff()
    {
        Transform[] trs = transform.parent.GetComponentsInChildren<Transform>(true);

        foreach (Transform tr in trs)
        {
            if (tr.gameObject.name.EndsWith("off")) 
            { 
                deactivatedButton = tr.gameObject; 
            }
        }

        myRenderer = GetComponent<MeshRenderer>();
    }
    
    /// <summary>
    /// Hides every star, then for each earned star in order activates it, plays its Play state and
    /// the sound map_star_N (N counted from 1), and waits until that animation is 98% through. The
    /// stars therefore appear one after another, and unearned stars stay hidden.
    /// </summary>
    IEnumerator AnimateStars()
    {
        int i;
        for (i = 0; i < stars.Count; i++)
        {
            stars[i].gameObject.SetActive(false);
        }
        TLPScene scene = com.CYNORIX.GameManagerFramework.SingletonGameManager.Instance.currentScene as TLPScene;
        for (i = 0; i < stars.Count; i++)
        {
            Animator st = stars[i].gameObject.GetComponent<Animator>();
            if (data != null && i < data.StarPoints.Count && MyPoints >= data.StarPoints[i])
            {
                stars[i].gameObject.SetActive(true);
                st.Play("Play");
                if (scene != null)
                {
                    scene.PlayAudio("map_star_" + (i + 1));
                }
                while (st.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f)
                {
                    yield return null;
                }
            }
        }
    }

    void InitStars()
    {
        // Star i is shown only when level data exists, has a threshold at index i, and the score
        // reaches it. With StarPoints {100, 200, 300} and 250 points, the first two stars show.
        for (int i = 0; i < stars.Count; i++)
        {
            if (data != null && i < data.StarPoints.Count)
            {
                stars[i].gameObject.SetActive(MyPoints >= data.StarPoints[i]);
            }
            else
            {
                stars[i].gameObject.SetActive(false);
            }
        }
    }
    void ControlStars(bool Blocked)
    {
    }

    private void TintBlocked(bool Blocked)
    {
        MeshRenderer[] Renderers = GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer rend in Renderers)
        {
            Material mat = rend.material;
            mat.SetColor("_Ambient", Blocked ? Color.gray * 0.5f : Color.white);
        }
    }
    private void ToggleBlocked(bool blocked)
    {
        if (myRenderer != null && deactivatedButton != null)
        {
            myRenderer.enabled = !blocked;
            deactivatedButton.SetActive(blocked);
        }
    }

    public void OnSelectLevel()
    {        
        StartCoroutine("SelectedCoroutine");
    }

    public void OnDeselectLevel()
    {
        StartCoroutine("DeselectedCoroutine");
    }

    /// <summary>
    /// Restores the stored lock look. Then, only for a newly unlocked level on a Continue return
    /// with an Animation component, it plays SelectAnimation to the end before adding the selection
    /// marker. OnFinishSelected fires after that wait.
    /// </summary>
    IEnumerator SelectedCoroutine()
    {
        if(ButtonIndex == 25)
        {
            Debug.Log("Button 26");
        }
        if(pds == null)
        {
            pds = SingletonGameObject<PersistentDataSystem>.Instance;
        }

        ControlStars(Blocked);
        ToggleBlocked(Blocked);

        bool execute = !string.IsNullOrEmpty(SelectAnimation);

        int Continue = PlayerPrefs.GetInt("Continue", -1);
        if (execute && SingletonGameObject<PersistentDataSystem>.Instance.IsNewTheUnblockedLevel && Continue != -1 && GetComponent<Animation>() != null)  
        {
            GetComponent<Animation>().Play(SelectAnimation);
            // Polls once per frame until the clip stops, so the marker appears after the
            // animation.
            while (GetComponent<Animation>().isPlaying)
            {
                yield return null;
            }
        }

        CreateSelectionObject();


        if (Continue != -1)
        {
            GameLevelData t_data = pds.gameLevelsData.getDataByIndex(ButtonIndex);
            t_data = pds.gameLevelsData.getLevelDataByName(pds.GetLastLevelUnblocked());

            // If t_data.progress value is equal to this button, we should run.
            if (t_data.progressValue == ButtonIndex) {
                // Simulate passes a null event, so OnPointerClick uses a distance of 0, which
                // passes the range check.
                Invoke("Simulate", 1);
            }
        }

        if (OnFinishSelected != null)
            OnFinishSelected(this);


        yield return null;
    }

    private void CreateSelectionObject(bool activateSpecialNode = true)
    {
        // Only one marker exists at a time; a repeat call while go is alive does nothing.
        if (go == null)
        {
            go = Instantiate(Resources.Load(AppData.NewLevelPrefab)) as GameObject;
            go.transform.parent = transform;
            // The marker sits at the centre of the button's SphereCollider, rotated so that its
            // forward axis points up.
            go.transform.localPosition = (GetComponent<Collider>() as SphereCollider).center;
            go.transform.localRotation = Quaternion.LookRotation(Vector3.up);

            Transform tr = go.transform.FindChild("Unlock");
            // The optional Unlock child is shown only when activateSpecialNode is true; Start
            // passes false.
            if(tr != null) tr.gameObject.SetActive(activateSpecialNode);
        }
    }

    IEnumerator DeselectedCoroutine()
    {
        ControlStars(Blocked);
        ToggleBlocked(Blocked);

        // Clearing go here lets the next CreateSelectionObject build a fresh marker.
        Destroy(go);

        if (OnFinishDeselected != null)
            OnFinishDeselected(this);

        yield return null;
    }


    void Simulate()
    {
        OnPointerClick(null);
    }

    #region IPointerUpHandler implementation

    public void OnPointerUp (PointerEventData eventData)
    {
       
    }

    #endregion

    #region IPointerDownHandler implementation

    public void OnPointerDown (PointerEventData eventData)
    {
       
    }

    #endregion

    #region IPointerClickHandler implementation

    public void OnPointerClick (PointerEventData eventData)
    {
        float distance = 0;
        if (eventData != null)
        {
            distance = eventData.pointerCurrentRaycast.distance;
        }

        DebugColor.Log("Button clicked! Distance from screen: "+distance, "yellow");
        // Clicks are ignored while any popup group is open.
        if (SingletonGameObject<CommonFlow>.Instance.popUpsMgr.currentGroup == null)
        {
            // An accepted click clears the Continue flag, so later visits to the map no longer
            // take the Continue path in Start.
            PlayerPrefs.DeleteKey("Continue");

            // Rejects blocked levels and hits 12 or more units from the camera.
            if (!Blocked && distance < 12f)                                 
            {
                if (string.IsNullOrEmpty(levelName))
                    return;

                // Ignored while a scene is loading.
                if (!com.CYNORIX.GameManagerFramework.SingletonGameManager.Instance.isLoading)
                {
                    TLPScene scene = com.CYNORIX.GameManagerFramework.SingletonGameManager.Instance.currentScene as TLPScene;
                    scene.PlayAudio("map_button_click");

                    // The chosen level file and its game condition are stored on singletons, where
                    // the popup and the game read them.
                    SingletonGameObject<BubbleShooter>.Instance.levelFileName = levelName;
                    GameLevelData data = pds.gameLevelsData.getDataByIndex(ButtonIndex);
                    SingletonGameObject<CommonFlow>.Instance.currentPopUpGameCondition = (data.gameCondition);

                    if (!showGuidedTutorial)
                    { 
                        SingletonGameObject<CommonFlow>.Instance.ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_PLAYLEVELFROMMAP_CONFIRM);
                    }
                    else
                    {
                        // Get nivel actual.
                        string bestLevel = SingletonGameObject<PersistentDataSystem>.Instance.GetBestLevelWon();
                        GameLevelData pastLevel = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName(bestLevel);

                        // Check guided tutorial.
                        string popUpName = GetGuidedTutorialName();

                        // Because && binds tighter than ||, the tutorial shows when it has not
                        // been shown yet and the best won level's progress is below this button,
                        // or always when ignoreOneShotGuidedTutorialsSetting is set.
                        if ( !SingletonGameObject<PersistentDataSystem>.Instance.IsTutorialShowed(popUpName) &&  pastLevel.progressValue < ButtonIndex || SingletonGameObject<BubbleShooter>.Instance.bShooterData.ignoreOneShotGuidedTutorialsSetting )
                        {
                            // The tutorial is marked as shown before it opens, so each tutorial
                            // name appears once unless the override flag is set.
                            SingletonGameObject<PersistentDataSystem>.Instance.SetTutorialShowed(popUpName, true);
                            SingletonGameObject<CommonFlow>.Instance.ShowPopUpGroup(popUpName);
                        }
                        else
                        {
                            SingletonGameObject<CommonFlow>.Instance.ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_PLAYLEVELFROMMAP_CONFIRM);
                        }
                    }
                }

            }
        }
    }

    #endregion

    /// <summary>
    /// Maps the enum to a popup name; any other value gives an empty string.
    /// </summary>
    protected string GetGuidedTutorialName(){
        switch (guidedTutorial){
        case MenuTutorialMaskType.BOOSTER_01:
            return CommonFlowPopUpsManager.MASK_TUTORIAL_BOOSTER_01;
            
        case MenuTutorialMaskType.BOOSTER_02:
            return CommonFlowPopUpsManager.MASK_TUTORIAL_BOOSTER_02;
            
        case MenuTutorialMaskType.BOOSTER_03:
            return CommonFlowPopUpsManager.MASK_TUTORIAL_BOOSTER_03;
            
        case MenuTutorialMaskType.BOOSTER_01B:
            return CommonFlowPopUpsManager.MASK_TUTORIAL_BOOSTER_01B;
        }

        return string.Empty;
    }
        

    private void handleOnFriendsInfoRetrieved()
    {
        checkFBProgress();
    }

    protected void checkFBProgress()
    {
        // Check for the level progress.
        PersistentDataSystem pds = SingletonGameObject<PersistentDataSystem>.Instance;
        // The best won level's progressValue is used only to choose which side the portraits start
        // from, and it counts as 0 when no level is won yet.
        string bestLevelName = pds.GetBestLevelWon();
        GameLevelData myProgressData = pds.gameLevelsData.getLevelDataByName(bestLevelName);
        var myprogress = myProgressData != null ? myProgressData.progressValue : 0;

        // Portraits are built only while billboardInstance is null, so after the first batch,
        // later friend updates add nothing.
        if(billboardInstance == null)
        {
            // The friend IDs at this button's progress are cut down to maxFriendsToShow.
            List<string> IDs = com.CYNORIX.GameManagerFramework.SingletonGameObject<SocialManager>.Instance.GetFBIDsWithProgress(ButtonIndex);
            int numberOfFriends = IDs.Count;
            numberOfFriends = numberOfFriends > maxFriendsToShow ? maxFriendsToShow : numberOfFriends;
            if(numberOfFriends > 0)
            {
                GameObject fbPortraitPrefab = null;

                float baseWidth = 0.21f;
                float padding = baseWidth/5;
                float offset = 0;
                // True when the best won level is the one just before this button, or when no
                // level is won and this is button 0; in that case every portrait is shifted right
                // by baseWidth.
                bool playerIsSeeingPreviousLevel = ((myProgressData == null && ButtonIndex == 0) || (myProgressData != null && myProgressData.progressValue == ButtonIndex - 1));//If this is true instantiate on the right, otherwise on the left
                for(int i=0;i<numberOfFriends;i++)
                {
                    string aFBID = IDs[i];
                    //Order of appereance
                    if(i==0)//Resetting to 0, all elements should be aligned to the center
                    {
                        offset = playerIsSeeingPreviousLevel ? baseWidth : 0;
                    }
                    else
                    {
                        // With baseWidth 0.21 the padding is 0.042, so offsets run 0, 0.042, 0.084
                        // unshifted, or 0.21, 0.252, 0.294 when shifted.
                        offset = playerIsSeeingPreviousLevel ? baseWidth + (padding * i) : (padding * i);
                    }
                    instantiateFriendPortrait(aFBID,offset,i,numberOfFriends);
                }
            }
        }
    }

    private void instantiateFriendPortrait(string friendID, float xOffset, int order, int numberOfFriends)
    {
        GameObject fbPortrait = Instantiate(Resources.Load("Prefabs/fpo_portraitFriends", typeof(GameObject))) as GameObject;
        fbPortrait.transform.parent = gameObject.transform;
        // Offset a bit to find the grid.
        fbPortrait.transform.localPosition = new Vector3(xOffset,0.155f,0.031f); //Asumming a mesh of 0.2572261 by 0.05560745
        // billboardInstance ends up holding the last portrait created, and its being non-null is
        // what stops checkFBProgress from building again.
        billboardInstance = fbPortrait.GetComponent<FacebookFriendsCameraFacingBillboard>();
        // Setting fbID immediately requests the friend's image, and the portrait keeps retrying
        // until the image is available.
        billboardInstance.fbID = friendID; 
        // The sorting order is numberOfFriends minus order, so with three friends the portraits
        // get 3, 2 and 1, and earlier portraits draw on top of later ones.
        billboardInstance.SetOrderInLayer(Math.Abs(order-numberOfFriends));
    }
}
