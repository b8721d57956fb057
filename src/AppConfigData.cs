/*
 * Serializable container for app configuration: video reward amounts, rate-app level names,
 * per-platform flags, purchase item lists and per-level overrides. The lists start empty, so a
 * newly built instance has no null lists.
 */
using System;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework;
using UnityEngine;

/// <summary>
/// Classe que armazena os dados dos componentes.
/// </summary>
[Serializable]
public class AppConfigData {
  public int secondsGiftForWatchVideo;
  public int bubblesGiftForWatchVideo;
  public int timesToLoseForWatchVideo;
  public string levelFirstRateApp;
  public string levelSecondRateApp;
  public int currencyAmountGiftedPerInstallation;
  public bool showPriceAndroid;
  public bool showPriceIOS;
  public bool viewVideoForContinueAndroid;
  public bool viewVideoForContinueIOS;
  public List<PurchaseItem> purchaseItems = new List<PurchaseItem> ();
  public List<VCPurchaseItem> vcPurchaseItems = new List<VCPurchaseItem> ();
  public List<LevelInfoOverride> overrideLevelsInfo = new List<LevelInfoOverride> ();
}
