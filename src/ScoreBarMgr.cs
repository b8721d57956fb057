/*
 * Drives an animated score progress bar and its star markers. The bar stays disabled until game
 * initialization yields level data, and then stars are placed along the bar at their score
 * thresholds. Each frame it polls the game score, eases the bar's normalized value toward score /
 * MaxLevelPoints, and scrubs the progress animation to match. Stars fire in order, at most one per
 * frame, once the eased value reaches their threshold, and ReturnStar resets the bar and stars.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

public class ScoreBarMgr : BubbleShooterMonoBehaviour
{
  public int CurrentScore;
  public PlayAudioFromAnimMultiple audioPlayer;
  private int MaxLevelPoints = 1000;
  public List<Animation> Stars = new List<Animation>();
  protected List<Animation> StarsJumped = new List<Animation>();
  private Vector3[] corners = new Vector3[4];
  public float InTime = 2;

  public float CurrentNormalizedValue = 0;
  public float TargetValue = 0;
  private int currentStarIndex = 0;
  private AnimationState state;
  public Animator anim;
  GameLevelData levelData;

  public float time = 0;
  protected override void Awake()
  {

    CurrentNormalizedValue = 0;
    SetInNormalizedTime(0);

    base.Awake();
    // Update stays off until OnGameStart finds level data for the current level.
    enabled = false;
    if (!SingletonGameObject<BubbleShooter>.Instance.bubbleShooterGameStarted)
    {

      SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameInitializationStart.AddListener(OnGameStart);
    }
    else
    {
      SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameInitializationStart.AddListener(OnGameStart);
      // The initialization already ran, so the bar sets itself up now.
      OnGameStart();
    }


  }

  void OnGameStart()
  {
    levelData = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName(main.levelFileName);
    if (levelData != null)
      MaxLevelPoints = levelData.MaxPointsPerLevel;
    else
      MaxLevelPoints = 30000;
    // With no level data the max falls back to 30000, the component stays disabled and the
    // listener stays registered, so a later initialization can retry.
    if (levelData != null)
    {
      SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameInitializationStart.RemoveListener(OnGameStart);
      enabled = true;

      RectTransform rt = anim.transform as RectTransform;
      rt.GetWorldCorners(corners);


      for (int i = 0; i < Stars.Count; i++)
      {
        if (i < levelData.StarPoints.Count)
        {
          // Corners 0 and 2 are the bar's bottom-left and top-right. A threshold of 250 out of
          // 1000 on a bar running from x 0 to x 400 places the star at x 100.
          float NormVal = (float)levelData.StarPoints[i] / (float)MaxLevelPoints;
          float LenBar = corners[2].x - corners[0].x;
          float newX = corners[0].x + (NormVal * LenBar);
          Vector3 newPos = Stars[i].transform.position;
          newPos.x = newX;
          Stars[i].transform.position = newPos;
        }
        else
        {
          Stars[i].gameObject.SetActive(false);
        }
      }
    }
  }

  protected override void OnDestroy()
  {
    if (SingletonGameObject<BubbleShooter>.exists)
    {
      SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameInitializationStart.RemoveListener(OnGameStart);
    }
    base.OnDestroy();
  }
  void SetInNormalizedTime(float value)
  {

    // Scrubs the Progress_Bar state on layer 0 to the given normalized time, so the fill follows
    // the animation frame.
    anim.Play("Progress_Bar", 0, value);


  }
  void OnScoreChange()
  {
    string LName = SingletonGameObject<BubbleShooter>.Instance.levelFileName;
    GameLevelData levelData =
        SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.
          getLevelDataByName(LName);

    if (levelData != null)
      MaxLevelPoints = levelData.MaxPointsPerLevel;

    // A score of 500 out of 1000 gives 0.5, and scores above the max clamp to 1.
    TargetValue = (float)CurrentScore / (float)MaxLevelPoints;
    TargetValue = Mathf.Clamp(TargetValue, 0, 1);


  }
  void Update()
  {
    if (CurrentScore != SingletonGameObject<BubbleShooter>.Instance.gameConditionsManager.score)
    {
      CurrentScore = SingletonGameObject<BubbleShooter>.Instance.gameConditionsManager.score;
      OnScoreChange();
      // Restarts the easing timer for the new target.
      time = 0;
    }
    float PrevPos = CurrentNormalizedValue;

    // Lerps from the current value by a factor that grows to 1 over InTime seconds, so the bar
    // eases in and lands on the target.
    CurrentNormalizedValue =
        Mathf.Lerp(CurrentNormalizedValue, TargetValue, time / InTime);
    time += Time.deltaTime;
    time = Mathf.Clamp(time, 0, InTime);
    if (PrevPos != CurrentNormalizedValue)
    {
      SetInNormalizedTime(CurrentNormalizedValue);
    }

    if (currentStarIndex < Stars.Count && levelData != null && currentStarIndex < levelData.StarPoints.Count)
    {
      int StarPt = levelData.StarPoints[currentStarIndex];
      // Compares against the eased value, not the raw score, so a star fires when the bar visibly
      // reaches it.
      if (CurrentNormalizedValue * MaxLevelPoints >= StarPt)
      {


        Animation Star = Stars[currentStarIndex];
        // StarsJumped stops a star's animation and sound from replaying.
        int starIndx = StarsJumped.IndexOf(Star);
        if (starIndx < 0)
        {
          StarsJumped.Add(Star);
          Star.Play("Stars_Progress");
          audioPlayer.PlayAudio(currentStarIndex);
          currentStarIndex++;
        }
      }

    }



  }

  public void ReturnStar()
  {
    // Resets the eased value, star progress and played-star list; TargetValue and time are kept.
    CurrentNormalizedValue = 0;
    currentStarIndex = 0;
    StarsJumped = new List<Animation>();
    SetInNormalizedTime(CurrentNormalizedValue);
    for (int i = 0; i < Stars.Count; i++)
    {
      Stars[i].Play("Stars_Retrun");
      Debug.Log( Stars[i].gameObject.name );
    }
  }
}
