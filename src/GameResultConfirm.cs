/*
 * Drives the end-of-level result popup. When it opens, it shows the stored last score as digit
 * images and counts the current score up from zero over two seconds. During the count it lights
 * stars and swaps in a new-record banner, and it grants a one-time coin for a three-star level.
 * The count-up reads the level data and score ceiling that OnEnable loads. The buttons retry,
 * return to the menu or start the next level; each leaving path subscribes a handler to the
 * manager's close-animation event and closes the popup, and that handler unsubscribes itself
 * before tearing down the current game.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameResultConfirm : PopUpLayer {

	/// <summary>
	/// Fraction of MaxLevelPoints reached by the counted score, clamped to 0..1 in pointsRamp; for
	/// example 3000 of 30000 gives 0.1.
	/// </summary>
	public float TargetValue;

	/// <summary>
	/// Index into the level's StarPoints of the next threshold to beat; it also picks which star
	/// animator plays next, counting from the end of Stars.
	/// </summary>
	private int currentStarIndex = 0;
	/// <summary>
	/// Score currently shown by the count-up; getScoreNumber returns it as text.
	/// </summary>
	protected int _currentPoints = 0;
	/// <summary>
	/// Set in OnEnable from the current level file name; pointsRamp, getLevelNumber and
	/// ClickedResetLevel all read it, and it stays null when no level matches.
	/// </summary>
	private GameLevelData levelData = null;

	/// <summary>
	/// Played once per frame while the score counts up.
	/// </summary>
	public PlayAudioGroupClip audio;

	/// <summary>
	/// Whether this is assigned decides the path in OnOpened: if set, the scores are displayed and
	/// animated; if null, only the tries counter may change.
	/// </summary>
	public Text scoreText;
	public Text levelNameText;
	/// <summary>
	/// Three digit slots filled by ChangeNumberPic from textures, leading digit first.
	/// </summary>
	public Image number1;
	public Image number11;
	public Image number111;

	//文字图片数组
	public Texture2D[] textures;

    //分数界面（10以内，1个，10-100，2个，100-1000，3个，1000-10000，4个，10000-100000，5个，大于100000 ， 6个，）
    public GameObject[] scores;
    //界面分数数组，每一位都有一个Image
    public Image[] scorepic1;
    public Image[] scorepic2;
    public Image[] scorepic3;
    public Image[] scorepic4;
    public Image[] scorepic5;
    public Image[] scorepic6;

    //大文字图片数组
    public Texture2D[] bigtextures;

	//当前分数界面（10以内，1个，10-100，2个，100-1000，3个，1000-10000，4个，10000-100000，5个，大于100000 ， 6个，）
	public GameObject[] curscores;
	//当前界面分数数组，每一位都有一个Image
	public Image[] curscorepic1;
	public Image[] curscorepic2;
	public Image[] curscorepic3;
	public Image[] curscorepic4;
	public Image[] curscorepic5;
	public Image[] curscorepic6;

	//新纪录的动画
	public Animation NewHighScoreText;


	public GameObject starRewardUI;

    protected List<Animator> StarsJumped = new List<Animator>();
    public List<Animator> Stars = new List<Animator>();

	/// <summary>
	/// Score that maps to a full TargetValue of 1; the 30000 default is replaced in OnEnable by the
	/// level's MaxPointsPerLevel when that level is found.
	/// </summary>
	private int MaxLevelPoints = 30000;

	private bool millyBoolTest = true;

    /// <summary>
    /// Runs each time the popup opens. It clears the SpecialItem preference, then either starts the
    /// score display or counts an attempt. Last comes the three-star coin check, which can pay only
    /// once per level because it sets the reward flag to 1 as it pays.
    /// </summary>
    public override void OnOpened(PopUpGroupAsset asset)
    {
		PlayerPrefs.DeleteKey ("SpecialItem");
		int lastScore = global::SingletonGameObject<BubbleShooter>.Instance.LastScore;
		if (scoreText != null) {
			// Shows the stored last score before the count-up starts, so the new-record check in
			// ChangeCurScorePic can later hide it.
			ChangeHighScorePic(lastScore);
			// Started by its string name, so renaming pointsRamp would silently stop the count-up.
			StartCoroutine ("pointsRamp");
		} else {
			// With no score display and a last score of 0, the level's stored tries count goes up
			// by one.
			if (lastScore == 0) {
				PersistentDataSystem persistentDataSystem = global::SingletonGameObject<PersistentDataSystem>.Instance;
				string levelFileName = global::SingletonGameObject<BubbleShooter>.Instance.levelFileName;
				int triesForLevel = persistentDataSystem.GetTriesForLevel (levelFileName);

				triesForLevel++;
				persistentDataSystem.SetTriesForLevel (levelFileName, triesForLevel);
			}
		}
		// A reward flag of 0 means the bonus has not been paid; only a stored star count of
		// exactly 3 pays it.
		if (SingletonGameObject<PersistentDataSystem>.Instance.GetLevelStarsReward (SingletonGameObject<BubbleShooter>.Instance.levelFileName) == 0) {
			if (SingletonGameObject<PersistentDataSystem>.Instance.GetLevelStars (SingletonGameObject<BubbleShooter>.Instance.levelFileName) == 3) {
				Debug.Log("三星奖励可领取");
				int coins = PersistentDataSystem.Instance.GetCoins ();
				// Adds one coin by writing back the read total plus one, then records the payout
				// so reopening the popup does not pay again.
				PersistentDataSystem.Instance.SetCurrencyAmount (coins + 1);
				PersistentDataSystem.Instance.SetLevelStarsReward (SingletonGameObject<BubbleShooter>.Instance.levelFileName, 1);
				starRewardUI.SetActive (true);
				UcSend.UmBonusCoin (1.0);
			} else {
				Debug.Log("三星奖励条件未满足");
			}
		} else {
			Debug.Log("三星奖励已领取");
		}

        base.OnOpened(asset);
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Clears the Retry preference that Retry sets, then loads the level data and score ceiling
    /// used by the count-up.
    /// </summary>
    protected override void OnEnable()
    {
		PlayerPrefs.DeleteKey ("Retry");
		levelData = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName(SingletonGameObject<BubbleShooter>.Instance.levelFileName);


		// Looked up by main.levelFileName rather than the BubbleShooter instance's name, with
		// 30000 as the fallback ceiling when nothing matches.
		GameLevelData gameLevelDataOf = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName(main.levelFileName);
		if (gameLevelDataOf != null) {
			MaxLevelPoints = gameLevelDataOf.MaxPointsPerLevel;
		} else {
			MaxLevelPoints = 30000;
		}

        base.OnEnable();
    }

    /// <summary>
    /// Coroutine that counts the displayed score from 0 to the game's score over two seconds of
    /// Time.time, one step per frame. For example, with a score of 12000, after 0.5 s r is 0.25 and
    /// p is 3000. Each frame it updates the text, TargetValue and digit images, may play one star,
    /// and plays the audio.
    /// </summary>
    protected IEnumerator pointsRamp() {
		float r = 0;
		float initT = Time.time;
		float endT = initT + 2f;

		do {
			// InverseLerp clamps to 0..1, so r reaches exactly 1 once two seconds pass and the
			// loop ends after that frame.
			r = Mathf.InverseLerp(initT, endT, Time.time);

			// The cast truncates toward zero, so shown values step in whole points; at r = 1 the
			// result equals the score.
			int p = (int)Mathf.Lerp(0, SingletonGameObject<BubbleShooter>.Instance.gameConditionsManager.score, r);

			_currentPoints = p;
			scoreText.text = _currentPoints.ToString();

			TargetValue = (float)p / MaxLevelPoints;
			TargetValue = Mathf.Clamp(TargetValue, 0f, 1f);

			// Parses the text just written, so the digit images always match the number shown.
			ChangeCurScorePic (int.Parse (scoreText.text));

			// At most one star can light per frame, since only the star at currentStarIndex is
			// tested; a frame that passes two thresholds lights the second on a later frame.
			if (currentStarIndex < Stars.Count && levelData != null) {
				if (currentStarIndex < levelData.StarPoints.Count) {
					int neededStarPoints = levelData.StarPoints[currentStarIndex];

					// The score must be strictly above the threshold; equal to it does not light
					// the star.
					if (p  > neededStarPoints) {

						// Stars are taken from the end of the list: the first threshold plays the
						// last animator, the second plays the one before it.
						Animator NextStar = Stars[Stars.Count - 1 - currentStarIndex];

						// StarsJumped keeps an animator from playing twice; the index advances
						// only when a new star plays.
						if (StarsJumped.IndexOf(NextStar) < 0) {
							StarsJumped.Add(NextStar);
							NextStar.Play("Stars_win");

							currentStarIndex ++;
						}
					}
				}
			}
			if (this.audio != null) {
				this.audio.PlayAudio();
			}
			yield return new WaitForEndOfFrame();
		} while (r < 1f);

		// Sets the text to the exact final score after the loop; the digit images keep the value
		// drawn in the last frame.
		this._currentPoints = SingletonGameObject<BubbleShooter>.Instance.gameConditionsManager.score;
		this.scoreText.text = this._currentPoints.ToString();
		yield return null;
    }

    /// <summary>
    /// Clears the Continue preference, then defers the menu load until the close animation ends.
    /// </summary>
    public void GotoMenu()
    {
		PlayerPrefs.DeleteKey ("Continue");
        // The handler removes itself when it runs; removing a new Action for the same method and
        // target matches this one, so it fires once.
        manager.OnFinishClosingPopUpAnimation += new System.Action(this.GotoMenuHandle);
        BtnClose();
    }

    private void GotoMenuHandle()
    {
        manager.OnFinishClosingPopUpAnimation -= new System.Action(this.GotoMenuHandle);

        // Tears down the running game before the menu scene loads.
        SingletonGameObject<BubbleShooter>.Instance.DestroyCurrentGame(false);
		SingletonGameObject<CommonFlow>.Instance.popUpsMgr.LoadLevel(CommonFlowPopUpsManager.MENU_SCENE,string.Empty);
    }

    /// <summary>
    /// Matches level names without regard to case by lower-casing both sides. If none matches, it
    /// returns the last entry in the list, and it returns null only when the list is empty.
    /// </summary>
    protected GameLevelData GetGameLevelDataOf(string lvl)
    {
        foreach (GameLevelData data in global::SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.datas)
        {
            if (data.levelName.ToLower() == lvl.ToLower())
            {
                return data;
            }
        }
        if (global::SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.datas.Count > 0)
        {
            return global::SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.datas[global::SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.datas.Count - 1];
        }
        return null;
    }

    /// <summary>
    /// Finds the level whose progressValue equals the argument, falling back to the last entry, or
    /// null on an empty list.
    /// </summary>
    protected GameLevelData GetGameLevelDataOf(int progressValue)
    {
        foreach (GameLevelData data in global::SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.datas)
        {
            if (data.progressValue == progressValue)
            {
                return data;
            }
        }
        if (global::SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.datas.Count > 0)
        {
            return global::SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.datas[global::SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.datas.Count - 1];
        }
        return null;
    }

    /// <summary>
    /// Sets the Retry preference to 1, then restarts the level when at least one life remains and
    /// otherwise opens the lives popup.
    /// </summary>
    public void Retry()
    {
		PlayerPrefs.SetInt ("Retry",1);
        if (global::SingletonGameObject<PersistentDataSystem>.Instance.GetLives() > 0)
        {
            global::SingletonGameObject<BubbleShooter>.Instance.Retry();
			// Relies on a scene object named exactly UIGamePlay(Clone) that carries a ScoreBarMgr;
			// its stars are reset through ReturnStar before the popup closes.
			ScoreBarMgr bar = GameObject.Find ("UIGamePlay(Clone)").GetComponent<ScoreBarMgr>();
			bar.ReturnStar();

            BtnClose();
        }
        else
        {
            base.GoTo(CommonFlowPopUpsManager.POPUP_USING_SUNSETS);
        }
    }



    /// <summary>
    /// Picks the next level by progressValue plus one and writes its name into BubbleShooter before
    /// closing. On the last level the fallback in GetGameLevelDataOf returns the last entry, so the
    /// same level is chosen again; for example, with values 0..9, level 9 yields 9.
    /// </summary>
    public void Next()
    {
        GameLevelData gameLevelDataOf = GetGameLevelDataOf(global::SingletonGameObject<BubbleShooter>.Instance.levelFileName);
        GameLevelData nextLevelData = GetGameLevelDataOf(gameLevelDataOf.progressValue + 1);
        global::SingletonGameObject<BubbleShooter>.Instance.levelFileName = nextLevelData.levelName;

        // The game is only rebuilt in the handler, after the close animation finishes.
        manager.OnFinishClosingPopUpAnimation += new System.Action(HandleOnCloseAndGoNext);

        BtnClose();
    }

    private void HandleOnCloseAndGoNext()
    {
        manager.OnFinishClosingPopUpAnimation -= new System.Action(HandleOnCloseAndGoNext);
        SingletonGameObject<BubbleShooter>.Instance.DestroyCurrentGame(false);
        // Restarts the game state machine at START_GAME with the new level name set in Next.
        SingletonGameObject<BubbleShooter>.Instance.SetState(BubbleShooter.STATE.START_GAME, false);
    }

    /// <summary>
    /// Sets the Continue preference when the persistent data reports a newly unblocked level, then
    /// returns to the menu after the popup closes.
    /// </summary>
    public void GotoNextLevel() {
		
		PersistentDataSystem pdms = global::SingletonGameObject<PersistentDataSystem>.Instance;
		if(pdms.IsNewTheUnblockedLevel){
			PlayerPrefs.SetInt ("Continue",1);

		}
		manager.OnFinishClosingPopUpAnimation += new System.Action(HandleOnCloseCurrentPopUp);
		BtnClose();
    }

    private void HandleOnCloseCurrentPopUp()
    {
        // Unsubscribes first so the handler runs once, then tears down the game and loads the menu
        // scene.
        manager.OnFinishClosingPopUpAnimation -= new System.Action(HandleOnCloseCurrentPopUp);
        SingletonGameObject<BubbleShooter>.Instance.DestroyCurrentGame(false);
        SingletonGameObject<CommonFlow>.Instance.popUpsMgr.LoadLevel(CommonFlowPopUpsManager.MENU_SCENE, string.Empty);
    }

    [MethodInvoke]
    public string getLevelNumber()
    {

        // Shows progressValue plus one, so progressValue 0 reads as "1"; this needs levelData to
        // have been found in OnEnable.
        return (levelData.progressValue + 1).ToString();
    }
	[MethodInvoke]
	public string getScoreNumber()
	{

		return _currentPoints.ToString();
	}

    public void ClickedResetLevel()
    {
        // The as-cast gives null when the manager is not a CommonFlowPopUpsManager, and the next
        // line calls into it.
        CommonFlowPopUpsManager popUpsManager = this.manager as CommonFlowPopUpsManager;
		popUpsManager.NewLevel(this.levelData, this.levelData.levelName);
    }


	/// <summary>
	/// Writes a number into the three small digit images. Below 10 it sets one image, below 100
	/// two, and anything else three; for example, 245 becomes textures 2, 4 and 5. It only
	/// activates images and never hides ones left on from a longer number.
	/// </summary>
	public void ChangeNumberPic (int number) {
		if (number < 10) {
			number1.gameObject.SetActive (true);
			Texture2D texture1 = textures [number];
			Debug.Log(number);
			Sprite sp1 = Sprite.Create (texture1, new Rect (0, 0, texture1.width, texture1.height), new Vector2 (0.5f, 0.5f));
			number1.sprite = sp1;
		} else if (number < 100) {
			number1.gameObject.SetActive (true);
			number11.gameObject.SetActive (true);
			Texture2D texture2 = textures [number / 10];
			Debug.Log(number / 10);
			Sprite sp2 = Sprite.Create (texture2, new Rect (0, 0, texture2.width, texture2.height), new Vector2 (0.5f, 0.5f));
			number1.sprite = sp2;
			Texture2D texture3 = textures [number % 10];
			Debug.Log(number % 10);
			// The rect of every digit sprite in a branch uses the leading digit's texture size.
			Sprite sp3 = Sprite.Create (texture3, new Rect (0, 0, texture2.width, texture2.height), new Vector2 (0.5f, 0.5f));
			number11.sprite = sp3;
		} else {
			number1.gameObject.SetActive (true);
			number11.gameObject.SetActive (true);
			number111.gameObject.SetActive (true);
			Texture2D texture4 = textures [number / 100];
			Debug.Log(number / 100);
			Sprite sp4 = Sprite.Create (texture4, new Rect (0, 0, texture4.width, texture4.height), new Vector2 (0.5f, 0.5f));
			number1.sprite = sp4;
			Texture2D texture5 = textures [(number % 100) / 10];
			Debug.Log((number % 100) / 10);
			Sprite sp5 = Sprite.Create (texture5, new Rect (0, 0, texture4.width, texture4.height), new Vector2 (0.5f, 0.5f));
			number11.sprite = sp5;
			Texture2D texture6 = textures [number % 10];
			Debug.Log(number % 10);
			Sprite sp6 = Sprite.Create (texture6, new Rect (0, 0, texture4.width, texture4.height), new Vector2 (0.5f, 0.5f));
			number111.sprite = sp6;
		}
	}

    /// <summary>
    /// Shows a score in the group of digit images sized to its length, using textures. For example,
    /// 4821 activates scores[3] and sets digits 4, 8, 2 and 1. Only the matching group is
    /// activated; others are not hidden here.
    /// </summary>
    public void ChangeHighScorePic (int number) {
        // A value of 0 fails the greater-than-zero test and falls to the two-digit branch, showing
        // 0 and 0.
        if (number < 10 & number > 0) {
            scores[0].gameObject.SetActive(true);
            Texture2D texture1 = textures[number];
            Debug.Log(number);
            Sprite sp1 = Sprite.Create(texture1, new Rect(0, 0, texture1.width, texture1.height), new Vector2(0.5f, 0.5f));
            scorepic1[0].sprite = sp1;
        }
        else if (number < 100){
            scores[1].gameObject.SetActive(true);
            Texture2D texture2 = textures[number / 10];
            Debug.Log(number / 10);
            Sprite sp2 = Sprite.Create(texture2, new Rect(0, 0, texture2.width, texture2.height), new Vector2(0.5f, 0.5f));
            scorepic2[0].sprite = sp2;
            Texture2D texture3 = textures[number % 10];
            Debug.Log(number % 10);
            Sprite sp3 = Sprite.Create(texture3, new Rect(0, 0, texture2.width, texture2.height), new Vector2(0.5f, 0.5f));
            scorepic2[1].sprite = sp3;
        }
        else if (number < 1000)
        {
            scores[2].gameObject.SetActive(true);
            Texture2D texture4 = textures[number / 100];
            Sprite sp4 = Sprite.Create(texture4, new Rect(0, 0, texture4.width, texture4.height), new Vector2(0.5f, 0.5f));
            scorepic3[0].sprite = sp4;
            Texture2D texture5 = textures[(number % 100) / 10];
            Sprite sp5 = Sprite.Create(texture5, new Rect(0, 0, texture4.width, texture4.height), new Vector2(0.5f, 0.5f));
            scorepic3[1].sprite = sp5;
            Texture2D texture6 = textures[number % 10];
            Sprite sp6 = Sprite.Create(texture6, new Rect(0, 0, texture4.width, texture4.height), new Vector2(0.5f, 0.5f));
            scorepic3[2].sprite = sp6;
        }
        else if (number < 10000)
        {
            scores[3].gameObject.SetActive(true);
            Texture2D texture7 = textures[number / 1000];
            Sprite sp7 = Sprite.Create(texture7, new Rect(0, 0, texture7.width, texture7.height), new Vector2(0.5f, 0.5f));
            scorepic4[0].sprite = sp7;
            Texture2D texture8 = textures[(number % 1000) / 100];
            Sprite sp8 = Sprite.Create(texture8, new Rect(0, 0, texture7.width, texture7.height), new Vector2(0.5f, 0.5f));
            scorepic4[1].sprite = sp8;
            Texture2D texture9 = textures[(number % 100) / 10];
            Sprite sp9 = Sprite.Create(texture9, new Rect(0, 0, texture7.width, texture7.height), new Vector2(0.5f, 0.5f));
            scorepic4[2].sprite = sp9;
            Texture2D texture10 = textures[number % 10];
            Sprite sp10 = Sprite.Create(texture10, new Rect(0, 0, texture7.width, texture7.height), new Vector2(0.5f, 0.5f));
            scorepic4[3].sprite = sp10;
        }
        else if (number < 100000)
        {
            scores[4].gameObject.SetActive(true);
            Texture2D texture11 = textures[number / 10000];
            Sprite sp11 = Sprite.Create(texture11, new Rect(0, 0, texture11.width, texture11.height), new Vector2(0.5f, 0.5f));
            scorepic5[0].sprite = sp11;
            Texture2D texture12 = textures[(number % 10000) / 1000];
            Sprite sp12 = Sprite.Create(texture12, new Rect(0, 0, texture11.width, texture11.height), new Vector2(0.5f, 0.5f));
            scorepic5[1].sprite = sp12;
            Texture2D texture13 = textures[(number % 1000) / 100];
            Sprite sp13 = Sprite.Create(texture13, new Rect(0, 0, texture11.width, texture11.height), new Vector2(0.5f, 0.5f));
            scorepic5[2].sprite = sp13;
            Texture2D texture14 = textures[(number % 100) / 10];
            Sprite sp14 = Sprite.Create(texture14, new Rect(0, 0, texture11.width, texture11.height), new Vector2(0.5f, 0.5f));
            scorepic5[3].sprite = sp14;
            Texture2D texture15 = textures[number % 10];
            Sprite sp15 = Sprite.Create(texture15, new Rect(0, 0, texture11.width, texture11.height), new Vector2(0.5f, 0.5f));
            scorepic5[4].sprite = sp15;
        }
        else
        {
            // Every value of 100000 or more uses the six-digit group; the leading digit is number
            // / 100000.
            scores[5].gameObject.SetActive(true);
            Texture2D texture16 = textures[number / 100000];
            Sprite sp16 = Sprite.Create(texture16, new Rect(0, 0, texture16.width, texture16.height), new Vector2(0.5f, 0.5f));
            scorepic6[0].sprite = sp16;
            Texture2D texture17 = textures[(number % 100000) / 10000];
            Sprite sp17 = Sprite.Create(texture17, new Rect(0, 0, texture16.width, texture16.height), new Vector2(0.5f, 0.5f));
            scorepic6[1].sprite = sp17;
            Texture2D texture18 = textures[(number % 10000) / 1000];
            Sprite sp18 = Sprite.Create(texture18, new Rect(0, 0, texture16.width, texture16.height), new Vector2(0.5f, 0.5f));
            scorepic6[2].sprite = sp18;
            Texture2D texture19 = textures[(number % 1000) / 100];
            Sprite sp19 = Sprite.Create(texture19, new Rect(0, 0, texture16.width, texture16.height), new Vector2(0.5f, 0.5f));
            scorepic6[3].sprite = sp19;
            Texture2D texture20 = textures[(number % 100) / 10];
            Sprite sp20 = Sprite.Create(texture20, new Rect(0, 0, texture16.width, texture16.height), new Vector2(0.5f, 0.5f));
            scorepic6[4].sprite = sp20;
            Texture2D texture21 = textures[number % 10];
            Sprite sp21 = Sprite.Create(texture21, new Rect(0, 0, texture16.width, texture16.height), new Vector2(0.5f, 0.5f));
            scorepic6[5].sprite = sp21;
        }
    }

	//即时刷新当前分数界面
	public void ChangeCurScorePic (int number) {

		// Each branch turns on the group whose length fits the number and turns off the other
		// five, so only one group stays visible as the count-up crosses 10, 100, 1000 and so on.
		if (number < 10) {
			curscores[0].gameObject.SetActive(true);
			curscores[1].SetActive (false);
			curscores[2].SetActive (false);
			curscores[3].SetActive (false);
			curscores[4].SetActive (false);
			curscores[5].SetActive (false);
			// Uses bigtextures, not textures, so the running score is drawn with the larger digit
			// set.
			Texture2D texture1 = bigtextures[number];
			Sprite sp1 = Sprite.Create(texture1, new Rect(0, 0, texture1.width, texture1.height), new Vector2(0.5f, 0.5f));
			curscorepic1[0].sprite = sp1;
		}
		else if (number < 100){
			curscores[1].gameObject.SetActive(true);
			curscores[0].SetActive (false);
			curscores[2].SetActive (false);
			curscores[3].SetActive (false);
			curscores[4].SetActive (false);
			curscores[5].SetActive (false);
			Texture2D texture2 = bigtextures[number / 10];
			Sprite sp2 = Sprite.Create(texture2, new Rect(0, 0, texture2.width, texture2.height), new Vector2(0.5f, 0.5f));
			curscorepic2[0].sprite = sp2;
			Texture2D texture3 = bigtextures[number % 10];
			Sprite sp3 = Sprite.Create(texture3, new Rect(0, 0, texture2.width, texture2.height), new Vector2(0.5f, 0.5f));
			curscorepic2[1].sprite = sp3;
		}
		else if (number < 1000)
		{
			curscores[2].gameObject.SetActive(true);
			curscores[1].SetActive (false);
			curscores[0].SetActive (false);
			curscores[3].SetActive (false);
			curscores[4].SetActive (false);
			curscores[5].SetActive (false);
			Texture2D texture4 = bigtextures[number / 100];
			Sprite sp4 = Sprite.Create(texture4, new Rect(0, 0, texture4.width, texture4.height), new Vector2(0.5f, 0.5f));
			curscorepic3[0].sprite = sp4;
			Texture2D texture5 = bigtextures[(number % 100) / 10];
			Sprite sp5 = Sprite.Create(texture5, new Rect(0, 0, texture4.width, texture4.height), new Vector2(0.5f, 0.5f));
			curscorepic3[1].sprite = sp5;
			Texture2D texture6 = bigtextures[number % 10];
			Sprite sp6 = Sprite.Create(texture6, new Rect(0, 0, texture4.width, texture4.height), new Vector2(0.5f, 0.5f));
			curscorepic3[2].sprite = sp6;
		}
		else if (number < 10000)
		{
			curscores[3].gameObject.SetActive(true);
			curscores[1].SetActive (false);
			curscores[2].SetActive (false);
			curscores[0].SetActive (false);
			curscores[4].SetActive (false);
			curscores[5].SetActive (false);
			Texture2D texture7 = bigtextures[number / 1000];
			Sprite sp7 = Sprite.Create(texture7, new Rect(0, 0, texture7.width, texture7.height), new Vector2(0.5f, 0.5f));
			curscorepic4[0].sprite = sp7;
			Texture2D texture8 = bigtextures[(number % 1000) / 100];
			Sprite sp8 = Sprite.Create(texture8, new Rect(0, 0, texture7.width, texture7.height), new Vector2(0.5f, 0.5f));
			curscorepic4[1].sprite = sp8;
			Texture2D texture9 = bigtextures[(number % 100) / 10];
			Sprite sp9 = Sprite.Create(texture9, new Rect(0, 0, texture7.width, texture7.height), new Vector2(0.5f, 0.5f));
			curscorepic4[2].sprite = sp9;
			Texture2D texture10 = bigtextures[number % 10];
			Sprite sp10 = Sprite.Create(texture10, new Rect(0, 0, texture7.width, texture7.height), new Vector2(0.5f, 0.5f));
			curscorepic4[3].sprite = sp10;
		}
		else if (number < 100000)
		{
			curscores[4].gameObject.SetActive(true);
			curscores[1].SetActive (false);
			curscores[2].SetActive (false);
			curscores[3].SetActive (false);
			curscores[0].SetActive (false);
			curscores[5].SetActive (false);
			Texture2D texture11 = bigtextures[number / 10000];
			Sprite sp11 = Sprite.Create(texture11, new Rect(0, 0, texture11.width, texture11.height), new Vector2(0.5f, 0.5f));
			curscorepic5[0].sprite = sp11;
			Texture2D texture12 = bigtextures[(number % 10000) / 1000];
			Sprite sp12 = Sprite.Create(texture12, new Rect(0, 0, texture11.width, texture11.height), new Vector2(0.5f, 0.5f));
			curscorepic5[1].sprite = sp12;
			Texture2D texture13 = bigtextures[(number % 1000) / 100];
			Sprite sp13 = Sprite.Create(texture13, new Rect(0, 0, texture11.width, texture11.height), new Vector2(0.5f, 0.5f));
			curscorepic5[2].sprite = sp13;
			Texture2D texture14 = bigtextures[(number % 100) / 10];
			Sprite sp14 = Sprite.Create(texture14, new Rect(0, 0, texture11.width, texture11.height), new Vector2(0.5f, 0.5f));
			curscorepic5[3].sprite = sp14;
			Texture2D texture15 = bigtextures[number % 10];
			Sprite sp15 = Sprite.Create(texture15, new Rect(0, 0, texture11.width, texture11.height), new Vector2(0.5f, 0.5f));
			curscorepic5[4].sprite = sp15;
		}
		else
		{
			curscores[5].gameObject.SetActive(true);
			curscores[1].SetActive (false);
			curscores[2].SetActive (false);
			curscores[3].SetActive (false);
			curscores[4].SetActive (false);
			curscores[0].SetActive (false);
			// For example, 105000 gives digits 1, 0, 5, 0, 0 and 0 from the successive divisions
			// and remainders.
			Texture2D texture16 = bigtextures[number / 100000];
			Sprite sp16 = Sprite.Create(texture16, new Rect(0, 0, texture16.width, texture16.height), new Vector2(0.5f, 0.5f));
			curscorepic6[0].sprite = sp16;
			Texture2D texture17 = bigtextures[(number % 100000) / 10000];
			Sprite sp17 = Sprite.Create(texture17, new Rect(0, 0, texture16.width, texture16.height), new Vector2(0.5f, 0.5f));
			curscorepic6[1].sprite = sp17;
			Texture2D texture18 = bigtextures[(number % 10000) / 1000];
			Sprite sp18 = Sprite.Create(texture18, new Rect(0, 0, texture16.width, texture16.height), new Vector2(0.5f, 0.5f));
			curscorepic6[2].sprite = sp18;
			Texture2D texture19 = bigtextures[(number % 1000) / 100];
			Sprite sp19 = Sprite.Create(texture19, new Rect(0, 0, texture16.width, texture16.height), new Vector2(0.5f, 0.5f));
			curscorepic6[3].sprite = sp19;
			Texture2D texture20 = bigtextures[(number % 100) / 10];
			Sprite sp20 = Sprite.Create(texture20, new Rect(0, 0, texture16.width, texture16.height), new Vector2(0.5f, 0.5f));
			curscorepic6[4].sprite = sp20;
			Texture2D texture21 = bigtextures[number % 10];
			Sprite sp21 = Sprite.Create(texture21, new Rect(0, 0, texture16.width, texture16.height), new Vector2(0.5f, 0.5f));
			curscorepic6[5].sprite = sp21;
		} 
		// Once the shown value passes the stored last score, all last-score groups are hidden and
		// the new-record banner is activated; the checks keep repeat calls on later frames
		// harmless.
		if (number > global::SingletonGameObject<BubbleShooter>.Instance.LastScore) {
			Debug.Log ("刷新新记录");
		for (int id = 0; id < scores.Length; id++) {
			if (scores [id].active) {
				scores [id].SetActive (false);
			}
		}
			if (!NewHighScoreText.gameObject.active) {
				NewHighScoreText.gameObject.SetActive (true);
			}
		}
	}

	void Update(){
		if (millyBoolTest) {
			millyBoolTest = false;
		}
	}

}
