/*
 * Loads levels behind a loading pop-up, then shows the level's target pop-up and its tutorial.
 * LoadLevel turns off input layers, stores the scene and the pop-up, and opens the loading pop-up.
 * That pop-up's callback subscribes to BubbleShooter's start-ready event and loads the scene. If
 * the scene is already loaded, it goes through "Reload" instead and then, after AfterInitLevel,
 * closes the loading pop-up and soft-resets. Once the game is ready, SimulateLargeLoad runs 0.25 s
 * later and shows the stored pop-up. It also records the level's tutorial, which
 * OnClosedCurrentPopUp opens after the next close. NewLevel chooses the target pop-up from the
 * game condition, or shows the sunsets pop-up when no lives are left.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

public class CommonFlowPopUpsManager : PopUpsManager
{
    public POWERUP_TYPES powerUp;
    public BOOSTER_TYPES booster;
    /// <summary>
    /// Set by LoadLevel and cleared as soon as the loading pop-up has opened.
    /// </summary>
    private string sceneToLoad;
    /// <summary>
    /// Pop-up shown once the game is ready; left empty, the loading pop-up is simply closed.
    /// </summary>
    public string nextPopUp = string.Empty;
    /// <summary>The started level's tutorial pop-up, shown once its target pop-up closes.</summary>
    private string nextTutorialPopUp = string.Empty;

    /// <summary>
    /// MENU_SCENE is a scene name; the other constants are pop-up group names for ShowPopUpGroup.
    /// </summary>
    public static readonly string MENU_SCENE = "worldscroll 1";
    public static readonly string POPUP_PLAYLEVELFROMMAP_CONFIRM = "PopupPlayLevelFromMapConfirmPopUp";
    public static readonly string POPUP_TARGET = "PopUpTarget";
    public static readonly string POPUP_YOU_WON = "Popup_you_won";
    public static readonly string POPUP_LOSE_TIMED = "Popup_you_lose_time";
    public static readonly string POPUP_LOSE_CONFIRM = "Popup_youlose_score";
    public static readonly string POPUP_WIN_CONFIRM = "Popup_win_score";
    public static readonly string POPUP_USING_SUNSETS = "Popup_Using_sunsets";
    public static readonly string POPUP_SUCCESSFUL = "Popup_Successful";
    public static readonly string POPUP_NEED_SUNSETS = "Popup_need_sunsets";
    public static readonly string POPUP_ERROR = "Popup_error";
    public static readonly string POPUP_FACEBOOK_CONECT = "PopUp_connect_facebook";
    public static readonly string POPUP_LOADING = "Popup_Loading_screen";
    public static readonly string POPUP_BUY_POWERUP = "Popup_buy_PowerUp";
    public static readonly string POPUP_ADD_MOVEMENTS = "Popup_AddMovements";
    public static readonly string POPUP_VIDEO = "Popup_Video";
    public static readonly string POPUP_BUY_LIVES = "Popup_addlifes";
    public static readonly string POPUP_BUY_BOOSTER = "Popup_buy_Booster";
    public static readonly string POPUP_FACEBOOK_LOADING = "Popup_Facebook_Loading";
    public static readonly string MASK_TUTORIAL_BALL_CHANGE = "Popup_GuidedTutorial_ReplaceBubble";
    public static readonly string MASK_TUTORIAL_BOUNCING_WALL = "Popup_GuidedTutorial_BouncingWalls";
    public static readonly string MASK_TUTORIAL_RAINBOW = "Popup_GuidedTutorial_Rainbow";
    public static readonly string MASK_TUTORIAL_COLORREPLACE = "Popup_GuidedTutorial_ColorReplace";
    public static readonly string MASK_TUTORIAL_COLORREPLACE_SHOOT = "Popup_GuidedTutorial_ColorReplaceShoot";
    public static readonly string MASK_TUTORIAL_DESTROY_H = "Popup_GuidedTutorial_DestroyHorizontal";
    public static readonly string MASK_TUTORIAL_ENERGYBALL = "Popup_GuidedTutorial_EnergyBall";
    public static readonly string MASK_TUTORIAL_ENERGYBALL_SHOOT = "Popup_GuidedTutorial_EnergyBallShoot";
    public static readonly string MASK_TUTORIAL_TELEPORT = "Popup_GuidedTutorial_Teleport";
    public static readonly string MASK_TUTORIAL_MIMETIC = "Popup_GuidedTutorial_Mimetic";
    /// <summary>
    /// Holds the same name as MASK_TUTORIAL_MIMETIC, so both open the same pop-up.
    /// </summary>
    public static readonly string MASK_TUTORIAL_AUTOROTATOR = "Popup_GuidedTutorial_Mimetic";
    public static readonly string MASK_TUTORIAL_DESTROY_V = "Popup_GuidedTutorial_DestroyVertical";
    public static readonly string MASK_TUTORIAL_BOUNCER = "Popup_GuidedTutorial_Bouncer";
    public static readonly string MASK_TUTORIAL_DESTROY_R = "Popup_GuidedTutorial_DestroyRatio";
    public static readonly string MASK_TUTORIAL_CHAMELEON = "Popup_GuidedTutorial_Chameleon";
    public static readonly string MASK_TUTORIAL_RAINBOW_SHOOT = "Popup_GuidedTutorial_RainbowShoot";
    public static readonly string MASK_TUTORIAL_BOOSTER_01 = "Popup_GuidedTutorial_Booster_01";
    public static readonly string MASK_TUTORIAL_BOOSTER_01B = "Popup_GuidedTutorial_Booster_01B";
    public static readonly string MASK_TUTORIAL_BOOSTER_02 = "Popup_GuidedTutorial_Booster_02";
    public static readonly string MASK_TUTORIAL_BOOSTER_03 = "Popup_GuidedTutorial_Booster_03";
    public static readonly string MASK_TUTORIAL_BOOSTER_NEXT = "Popup_GuidedTutorial_Booster_Continue";
    public static readonly string MASK_TUTORIAL_EXIT_GAME = "Popup_ExitGame";
    public static readonly string POPUP_GET_STAR_REWARD = "Popup_get_star_reward";

    protected override void OnEnable()
    {
        base.OnEnable();
        // Removed again in OnDisable, so the handler is attached only while the manager is
        // enabled.
        OnCloseCurrentPopUp += OnClosedCurrentPopUp;
    }

    protected void OnOpenedOkPopup(string popUpName)
    {
    }

    protected void OnClosedCurrentPopUp()
    {
        // The tutorial name is cleared after it is shown, so later closes do not open it again.
        if (!string.IsNullOrEmpty(nextTutorialPopUp))
        {
            ShowPopUpGroup(nextTutorialPopUp);
            nextTutorialPopUp = string.Empty;
        }
    }

    protected override void OnDisable()
    {
        OnOpenedOk -= OnOpenedOkPopup;
        OnCloseCurrentPopUp -= OnClosedCurrentPopUp;
        base.OnDisable();
    }

    public void LoadLevel(string name, string popUp)
    {
        // Turns off every InputPriorityLayer found, which blocks input while the level loads.
        var layers = FindObjectsOfType<InputPriorityLayer>();
        foreach (var layer in layers)
        {
            layer.enabled = false;
        }
        sceneToLoad = name;
        nextPopUp = popUp;
        // The load itself starts from OnLoadLevelLoadingOpened, handed to ShowPopUpGroup as its
        // callback.
        ShowPopUpGroup(POPUP_LOADING, OnLoadLevelLoadingOpened);
    }

    protected void OnLoadLevelLoadingOpened()
    {
        var scene = sceneToLoad;
        // Cleared so that the stored scene is used by one load only.
        sceneToLoad = null;
        // A load that never starts a game (the map) leaves its listener: drop it, so one start shows one pop-up.
        SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameStartReady.RemoveListener(HandleOnBubbleGameStartReady);
        SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameStartReady.AddListener(HandleOnBubbleGameStartReady);
        // Asking for the scene already loaded goes through the "Reload" scene and then
        // re-initialises.
        if (Application.loadedLevelName != scene)
        {
            com.CYNORIX.GameManagerFramework.SingletonGameManager.Instance.LoadLevel(scene);
        }
        else
        {
            inputManager.InputCoolDown();
            com.CYNORIX.GameManagerFramework.SingletonGameManager.Instance.LoadLevel("Reload");
            // Added after the load request, and removed by newLevelInited on its first call.
            com.CYNORIX.GameManagerFramework.SingletonGameManager.Instance.AfterInitLevel.AddListener(newLevelInited);
        }
    }

    protected void newLevelInited(com.CYNORIX.GameManagerFramework.BaseScene bs)
    {
        com.CYNORIX.GameManagerFramework.SingletonGameManager.Instance.AfterInitLevel.RemoveListener(newLevelInited);
        // Closes the loading pop-up through CommonFlow's manager, then soft-resets the shooter for
        // the new level.
        SingletonGameObject<CommonFlow>.Instance.popUpsMgr.CloseCurrentPopUp();
        main.SoftReset();
    }

    private void HandleOnBubbleGameStartReady()
    {
        // Removes itself so that one game start leads to one pop-up.
        SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameStartReady.RemoveListener(HandleOnBubbleGameStartReady);
        // Invoke by method name; SimulateLargeLoad runs 0.25 s later.
        Invoke("SimulateLargeLoad", 0.25f);
    }

    protected override void OnDestroy()
    {
        // Touches BubbleShooter only while its singleton exists, which matters during teardown.
        if (SingletonGameObject<BubbleShooter>.exists)
        {
            SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameStartReady.RemoveListener(HandleOnBubbleGameStartReady);
        }
        base.OnDestroy();
    }

    private void SimulateLargeLoad()
    {
        // With a pop-up pending, shows it. With none pending and the game started, closes the
        // loading pop-up. Otherwise does nothing.
        if (!string.IsNullOrEmpty(nextPopUp))
        {
            ShowPopUpGroup(nextPopUp);
            nextPopUp = string.Empty;
            GameLevelData level = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName(SingletonGameObject<BubbleShooter>.Instance.levelFileName);
            // A level not found by levelFileName gives no tutorial.
            nextTutorialPopUp = level != null ? level.tutorialPopupId : string.Empty;
        }
        else if (SingletonGameObject<BubbleShooter>.Instance.bubbleShooterGameStarted)
        {
            CloseCurrentPopUp();
        }
    }

    public void NewLevel(GameLevelData levelData, string nextLevel)
    {
        var persdatsys = SingletonGameObject<PersistentDataSystem>.Instance;
        int lives = persdatsys.GetLives();
        // Exactly zero lives opens the sunsets pop-up instead of loading.
        if (lives == 0)
        {
            ShowPopUpGroup(POPUP_USING_SUNSETS);
        }
        else
        {
            string popUp = GetPopUpFromGameCondition(levelData.gameCondition);
            // The scene comes from the level data found by BubbleShooter's levelFileName, and
            // nextLevel is used when no such level exists. levelData only chooses the pop-up.
            GameLevelData currentLevel = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName(SingletonGameObject<BubbleShooter>.Instance.levelFileName);
            if (currentLevel != null)
            {
                LoadLevel(currentLevel.scene, popUp);
            }
            else
            {
                LoadLevel(nextLevel, popUp);
            }
        }
    }

    public string GetPopUpFromGameCondition(GameConditionType gcondition)
    {
        // TIME gives "Popup_Target_Time", and SNOW_GLOBES reuses the Rose pop-up. A condition not
        // listed returns the bare prefix.
        string popUp = "Popup_Target_";
        switch (gcondition)
        {
            case GameConditionType.CLEAR_TOP:
                popUp += "ClearTop";
                break;
            case GameConditionType.TIME:
                popUp += "Time";
                break;
            case GameConditionType.FREE_ROSE:
                popUp += "Rose";
                break;
            case GameConditionType.PAGES:
                popUp += "Pages";
                break;
            case GameConditionType.FREE_STAR:
                popUp += "Stars";
                break;
            case GameConditionType.SNOW_GLOBES:
                popUp += "Rose";
                break;
        }
        return popUp;
    }
}
