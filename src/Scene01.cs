using com.CYNORIX.GameManagerFramework;
using UnityEngine;
using UnityEngine.UI;

public class Scene01 : BaseScene {
  public KeyCode key;
  public string scene;

  public Image image;

  // Use this for initialization
  protected override void Start () {
    base.Start ();
  }

  // Update is called once per frame
  void Update () {
    // Fires once per press, on the frame the key goes down.
    if (Input.GetKeyDown (key)) {
      LoadNextScene ();
    }
  }

  /// <summary>
  /// Public so a UI button can trigger the same load as the key press.
  /// </summary>
  public void LoadNextScene () {
    SingletonGameManager.Instance.LoadLevel (scene);
  }
}
