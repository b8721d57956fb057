/*
 * Shows visualCue only while main is in editing mode. On enable it copies the current editing
 * state and subscribes to OnEditorToggle. On disable it unsubscribes.
 */
using ElmeNex.BubbleShooter;
using UnityEngine;



public class FogEditorEnable : BubbleShooterMonoBehaviour
{
    protected bool editorEnabled;
    [SerializeField] protected GameObject visualCue = null;


    public FogEditorEnable()
    { }



    protected override void OnEnable()
    {
        base.OnEnable();
        editorEnabled = main.isEditing;
        main.OnEditorToggle.AddListener(ChangeVisibility);
        SetVisibility(editorEnabled);

    }

    private void ChangeVisibility(bool visibility)
    {
        editorEnabled = visibility;
        SetVisibility(visibility);
    }
    protected void SetVisibility(bool v)
    {
        visualCue.SetActive(v);
    }

    protected override void OnDisable()
    {
        // Matches the AddListener in OnEnable, so repeated enable and disable cycles do not stack
        // duplicate listeners.
        main.OnEditorToggle.RemoveListener(ChangeVisibility);
        base.OnDisable();
    }
}
