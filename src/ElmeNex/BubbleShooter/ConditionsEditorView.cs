/*
 * Rows are rebuilt only while the panel is enabled, on each start-ready event of the level.
 */
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// The level editor's conditions panel: one ExclusiveConditionEditorView row ("Condition<N>") per condition of
    /// the level, made anew each time a level is ready.
    /// </summary>
    public class ConditionsEditorView : BubbleShooterMonoBehaviour
    {
        [SerializeField]
        ExclusiveConditionEditorView conditionViewPrefab;
        [SerializeField]
        Transform content;

        protected override void OnEnable()
        {
            base.OnEnable();
            main.OnBubbleGameStartReady.AddListener(ShowConditions);
        }

        protected override void OnDisable()
        {
            main.OnBubbleGameStartReady.RemoveListener(ShowConditions);
            base.OnDisable();
        }

        protected void ShowConditions()
        {
            // Destroy takes effect at the end of the frame, so old rows still count as children of
            // content while the new ones are added.
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                Destroy(content.GetChild(i).gameObject);
            }
            int n = 0;
            foreach (BSGameConditionBase condition in gameConditionsManager.conditions)
            {
                ExclusiveConditionEditorView row = Instantiate(conditionViewPrefab);
                // n++ yields the value before incrementing, so rows are named Condition0,
                // Condition1 and so on in the conditions' order.
                row.name = "Condition" + n++;
                // False keeps the prefab's local layout instead of its world position under
                // content.
                row.transform.SetParent(content, false);
                row.SetGameCondition(condition);
            }
        }
    }
}
