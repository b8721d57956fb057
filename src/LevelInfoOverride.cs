using System;

/// <summary>
/// Classe que armazena os dados de um level override
/// </summary>
[Serializable]
public class LevelInfoOverride {
  public string levelName;
  /// <summary>
  /// Tempo que será sobrescrito
  /// </summary>
  public int overridedTime;
  /// <summary>
  /// Tiros que serão sobrescritos
  /// </summary>
  public int overridedBullets;
}
