/*
 * Confirmation pop-up shown before playing a level chosen on the map. On enable it looks up the
 * level data for the current level file and fills the level-type localization key and target text.
 * It then hides whichever of the extra-bubbles or extra-time boosters doesn't suit the level's
 * condition, shows already unlocked boosters, and lights the stars earned by the saved score. The
 * first OnOpened also reveals boosters this level newly unlocks, and OnDestroy deactivates those
 * boosters if they are still locked. Play starts the level through the manager and passes its
 * number to UcSend.StartActivity.
 */
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using System;
using UnityEngine;
#pragma warning disable 414

public class PlayLevelFromMapConfirmPopUpLayer : PopUpLayerOKCancel
{
  public string nextLevel;
  public List<string> Levels = new List<string>();
  public List<string> TipsPerIndexOfLevel = new List<string>();
  public Localization localizationLevelInfo;
  public List<Transform> stars = new List<Transform>();
  [SerializeField]
  protected Text levelNameText;
  [SerializeField]
  protected Text TargetText;
  protected GameLevelData levelData;
  private bool millyBoolTest = true;
  private int MyPoints;

  /// <summary>
  /// Digit slots are filled left to right by ChangeNumberPic, and textures is indexed by digit
  /// value.
  /// </summary>
  public Image number1;
  public Image number11;
  public Image number111;
  public Texture2D[] textures;

  
  public Image condition;
  public Texture2D[] conditions;

  protected override void OnEnable()
  {
    base.OnEnable();
    PlayerPrefs.DeleteKey("SpecialItem");
    // levelData must be set first, because the localization key, the target text and InitStars all
    // read it.
    levelData = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName(ElmeNex.BubbleShooter.Internal.SingletonGameObject<ElmeNex.BubbleShooter.BubbleShooter>.Instance.levelFileName);
    localizationLevelInfo.items[0].textKey = getKeyLevelForLevelType();
    TargetText.text = levelData.gameCondition.ToString();
    ChooseBubblesOrTimeBooster();
    // With true, only boosters that are already unlocked show as unlocked here; those newly
    // unlocked by this level wait for the first OnOpened.
    ShowUnlockedBoosters (true);
	InitStars ();
    Debug.Log (TargetText.text);
  }

  protected bool showedUnlockedBoosters;

  public override void OnOpened (ElmeNex.BubbleShooter.PopUpGroupAsset asset)
  {
    base.OnOpened (asset);
    // This runs once per pop-up instance, and later re-enables keep the flag set.
    if (!showedUnlockedBoosters) {
      showedUnlockedBoosters = true;
      ShowUnlockedBoosters (false);
    }

  }

  protected  override void OnActivateButtons()
  {
    base.OnActivateButtons();
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();

    // For each booster in the pop-up that this level unlocks but that is not yet unlocked, its
    // active flag is set to false in the data system.
    List<UnlockableUIBooster> bostersInPopUp = new List<UnlockableUIBooster>(GetComponentsInChildren<UnlockableUIBooster>());
    PersistentDataSystem pds = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance;
    GameLevelData levelData = pds.gameLevelsData.getLevelDataByName(ElmeNex.BubbleShooter.Internal.SingletonGameObject<ElmeNex.BubbleShooter.BubbleShooter>.Instance.levelFileName);
    bool alreadyUnlocked;
    bool leavingLevelResultedUnlock;
    foreach (UnlockableUIBooster booster in bostersInPopUp)
    {

            // The extra-time booster's unlock state is read from the extra-bubbles unlockable, so
            // both boosters share one unlock.
            alreadyUnlocked = booster.bType == BOOSTER_TYPES.EXTRA_TIME ? pds.IsUnlockableItemUnlocked(UnlockableTypes.UNLOCK_BOOSTER_EXTRA_BUBBLES) : pds.IsUnlockableItemUnlocked(booster.typeOfUnlockable);
            leavingLevelResultedUnlock = levelData.unlocksAtThisLevel.Contains(booster.typeOfUnlockable) && !alreadyUnlocked;
            if (leavingLevelResultedUnlock && !alreadyUnlocked)
            {
                pds.SetBoosterActive(booster.bType, false);
            }
        }
  }

    void InitStars()
    {
        // Example: with StarPoints of 100, 300 and 600 and a saved score of 350, the first two
        // stars light; star slots beyond the StarPoints count are hidden.
        MyPoints = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance.GetLevelScore(levelData.levelName);
        if (stars.Count != 0)
        {
            for (int i = 0; i < stars.Count; i++)
            {
                if (levelData != null && i < levelData.StarPoints.Count)
                {
                    if (MyPoints >= levelData.StarPoints[i])
                        stars[i].gameObject.SetActive(true);
                    else
                        stars[i].gameObject.SetActive(false);
                }
                else
                    stars[i].gameObject.SetActive(false);
            }
        }
    }
  public void OnClickPlay()
  {
    CommonFlowPopUpsManager cmanager = manager as  CommonFlowPopUpsManager;
    cmanager.NewLevel(levelData, nextLevel);
    // Drops the first six characters of the level name, and the rest must be a plain integer or
    // int.Parse throws; for example, "12" after a six-character prefix gives 12.
    string levelNumberStr = levelData.levelName.Remove (0, 6);
    UcSend.StartActivity (string.Empty, levelNumberStr, int.Parse(levelNumberStr), levelData.levelName);
  }

  protected void test()
  {
      string levelfilename = ElmeNex.BubbleShooter.Internal.SingletonGameObject<ElmeNex.BubbleShooter.BubbleShooter>.Instance.levelFileNameWithExtension;
      ElmeNex.BubbleShooter.BshooterLevelData bdata = JsonMapper.ToObject<ElmeNex.BubbleShooter.BshooterLevelData>(string.Empty);
  }

  /// <summary>
  /// The chosen power-up is stored on the manager before the buy pop-up group opens, and manager
  /// must be a CommonFlowPopUpsManager or this throws.
  /// </summary>
  public void OnClickPowerUp(POWERUP_TYPES powerUp)
  {
    (manager as CommonFlowPopUpsManager).powerUp = powerUp;
    ShowPopUpGroup( CommonFlowPopUpsManager.POPUP_BUY_POWERUP );

  }

  public void OnClickBooster(BOOSTER_TYPES btype)
  {

  }

  public void ShowPopUpBuyBooster(BOOSTER_TYPES bType)
  {
    (manager as CommonFlowPopUpsManager).booster = bType;
    ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_BUY_BOOSTER);
  }

  protected void ShowUnlockedBoosters(bool onlyAlreadyUnlocked)
  {
    List<UnlockableUIBooster> bostersInPopUp = new List<UnlockableUIBooster>(GetComponentsInChildren<UnlockableUIBooster>());
    PersistentDataSystem pds = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance;
    GameLevelData levelData = pds.gameLevelsData.getLevelDataByName(ElmeNex.BubbleShooter.Internal.SingletonGameObject<ElmeNex.BubbleShooter.BubbleShooter>.Instance.levelFileName);
    foreach (UnlockableUIBooster booster in bostersInPopUp)
    {
        bool alreadyUnlocked = booster.bType == BOOSTER_TYPES.EXTRA_TIME ? pds.IsUnlockableItemUnlocked(UnlockableTypes.UNLOCK_BOOSTER_EXTRA_BUBBLES) : pds.IsUnlockableItemUnlocked(booster.typeOfUnlockable);
        bool leavingLevelResultedUnlock = levelData.unlocksAtThisLevel.Contains(booster.typeOfUnlockable) && !alreadyUnlocked;
        // Boosters newly unlocked by this level, when onlyAlreadyUnlocked is false, get
        // UnlockItem(true, true); already unlocked ones get UnlockItem(true, false); all others
        // get UnlockItem(false, false).
        if (leavingLevelResultedUnlock && !onlyAlreadyUnlocked)
            booster.UnlockItem(true, true);
        else if (alreadyUnlocked)
            booster.UnlockItem(true, false);
        else
            booster.UnlockItem(false, false);

    }
  }

  protected void ChooseBubblesOrTimeBooster()
  {
    List<UnlockableUIBooster> bostersInPopUp = new List<UnlockableUIBooster>(GetComponentsInChildren<UnlockableUIBooster>());
    PersistentDataSystem pds = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance;

    GameLevelData levelData = pds.gameLevelsData.getLevelDataByName(ElmeNex.BubbleShooter.Internal.SingletonGameObject<ElmeNex.BubbleShooter.BubbleShooter>.Instance.levelFileName);
    // Time levels hide the extra-bubbles booster and every other condition hides extra time; only
    // the first match is hidden, and nothing happens if none is found.
    bool timeCondition = levelData.gameCondition == GameConditionType.TIME;

    UnlockableUIBooster extraTimeOrBubblesBooster = null;
    if (timeCondition)
    {
        extraTimeOrBubblesBooster = bostersInPopUp.Find(x => x.bType == BOOSTER_TYPES.EXTRA_BUBBLES);
    }
    else
    {
        extraTimeOrBubblesBooster = bostersInPopUp.Find(x => x.bType == BOOSTER_TYPES.EXTRA_TIME);

    }
    if (extraTimeOrBubblesBooster != null)
        extraTimeOrBubblesBooster.gameObject.SetActive(false);
  }

  void Update() {
    if (millyBoolTest) {
      millyBoolTest = false;
    }
    // Escape closes the pop-up, but only while an object with the pop-up's clone name exists in
    // the scene.
    if (Input.GetKeyUp (KeyCode.Escape)) {
        if (GameObject.Find ("PopupPlayLevelFromMapConfirmPopUp(Clone)") != null) {
            Debug.Log ("closepopup");
            BtnClose ();
        }
    }
  }
  public void ChangeNumberPic (int number)
  {
    // Example: 7 fills one slot; 42 sets 4 and 2; 305 sets 3, 0 and 5, taken from number / 100,
    // number % 100 / 10 and number % 10.
    if (number < 10) {

      number1.gameObject.SetActive (true);

      Texture2D thisTex = textures [number];
      // Each sprite covers its whole texture and has a centered pivot.
      Sprite pic = Sprite.Create (thisTex, new Rect (0, 0, thisTex.width, thisTex.height), new Vector2 (0.5f, 0.5f));
      number1.sprite = pic;
    } else if(number<100){
      number1.gameObject.SetActive (true);
      number11.gameObject.SetActive (true);

      Texture2D thisTex1 = textures [number / 10];
      Debug.Log (number / 10);
      Sprite pic1 = Sprite.Create (thisTex1, new Rect (0, 0, thisTex1.width, thisTex1.height), new Vector2 (0.5f, 0.5f));
      number1.sprite = pic1;

      Texture2D thisTex2 = textures [number % 10];
      Debug.Log (number % 10);
      Sprite pic2 = Sprite.Create (thisTex2, new Rect (0, 0, thisTex1.width, thisTex1.height), new Vector2 (0.5f, 0.5f));
      number11.sprite = pic2;
    } else{
      number1.gameObject.SetActive (true);
      number11.gameObject.SetActive (true);
      number111.gameObject.SetActive (true);

      Texture2D thisTex1 = textures [number / 100];
      Debug.Log (number / 100);
      Sprite pic1 = Sprite.Create (thisTex1, new Rect (0, 0, thisTex1.width, thisTex1.height), new Vector2 (0.5f, 0.5f));
      number1.sprite = pic1;

      Texture2D thisTex2 = textures [number % 100 / 10];
      Debug.Log (number % 100 / 10);
      Sprite pic2 = Sprite.Create (thisTex2, new Rect (0, 0, thisTex1.width, thisTex1.height), new Vector2 (0.5f, 0.5f));
      number11.sprite = pic2;

      Texture2D thisTex3 = textures [number % 10];
      Debug.Log (number % 10);
      Sprite pic3 = Sprite.Create (thisTex3, new Rect (0, 0, thisTex1.width, thisTex1.height), new Vector2 (0.5f, 0.5f));
      number111.sprite = pic3;
    }
  }
  

  [MethodInvokeAttribute]
  public string getKeyLevelForLevelType()
  {
        // The key starts as the clear-the-top key, so unmatched conditions fall back to it.
        string strkey = "KEY_LEVELTYPE_CLEAR_THE_TOP";
        switch(levelData.gameCondition)
        {
            case GameConditionType.CLEAR_TOP:
                strkey = "KEY_LEVELTYPE_CLEAR_THE_TOP";
                break;
            case GameConditionType.TIME:
                strkey = "KEY_LEVELTYPE_TIME";
                break;
            case GameConditionType.FREE_ROSE:
                strkey = "KEY_LEVELTYPE_FREE_ROSE";
                break;
            case GameConditionType.FREE_STAR:
                strkey = "KEY_LEVELTYPE_FREE_STARS";
                break;
            case GameConditionType.PAGES:
                strkey = "KEY_LEVELTYPE_PAGES";
                break;
            case GameConditionType.SNOW_GLOBES:
                strkey = "KEY_LEVELTYPE_SNOW_GLOBES";
                break;
            default:
                break;
        }

        return strkey;
    }

    [MethodInvokeAttribute]
    public string getLevelNumber()
  {
        // progressValue is shown plus one, so a progress value of 0 reads "1".
        return (levelData.progressValue + 1).ToString();
  }
}
