using com.CYNORIX.GameManagerFramework;
using UnityEngine;
using UnityEngine.UI;

public class Scene02 : BaseScene {
  public KeyCode key;

  public string scene;

  public Image image;

  // Use this for initialization
  protected override void Start () {
    base.Start ();
  }

  // Update is called once per frame
  void Update () {
    // Fires once per press; holding the key does not reload the scene every frame.
    if (Input.GetKeyDown (key)) {
      LoadNextScene ();
    }
  }

  /// <summary>
  /// Public so a UI button can call it; the target scene name comes from the inspector.
  /// </summary>
  public void LoadNextScene () {
    SingletonGameManager.Instance.LoadLevel (scene);
  }
}
