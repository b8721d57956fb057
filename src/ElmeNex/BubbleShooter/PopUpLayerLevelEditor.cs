/*
 * Pop-up layer that blocks the level editor while the pointer is over it, by raising the shared
 * editorBlockedByUI counter on pointer enter and lowering it on exit or close. The
 * editorBlockedByPopUpModified flag records that this layer raised the counter, so exit and close
 * each lower it only when the flag is set and then clear it. Closing while the pointer is still
 * inside therefore releases the block.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/**
 * @brief managed scene UI within the bubble shooter game management
 */
namespace ElmeNex.BubbleShooter {
    public class PopUpLayerLevelEditor : PopUpLayer {
        protected BShooterLevelEditor levelEditor;

        /// <summary>
        /// Set on pointer enter and cleared when the increment is undone, so a later exit or close
        /// does not decrement again.
        /// </summary>
        protected bool editorBlockedByPopUpModified;

        protected override void InitialVariablesAssignment() {
            base.InitialVariablesAssignment();

            levelEditor = BShooterLevelEditor.Instance;
        }

        protected override void OnEnable() {
            base.OnEnable();
        }

        protected override void OnDisable() {
            base.OnDisable();
        }

        public override void OnClose(PopUpGroupAsset asset) {
            base.OnClose(asset);
            // Undoes this layer's increment when the pop-up closes before a pointer exit.
            if (editorBlockedByPopUpModified) {
                BShooterLevelEditor.Instance.editorBlockedByUI--;
                editorBlockedByPopUpModified = false;
            }
        }

        protected override void PointerEnterHandler(PointerEventData eventData) {
            base.PointerEnterHandler(eventData);
            BShooterLevelEditor.Instance.editorBlockedByUI++;

            editorBlockedByPopUpModified = true;
        }

        protected override void PointerExitHandler(PointerEventData eventData) {
            base.PointerExitHandler(eventData);
            if (editorBlockedByPopUpModified) {
                BShooterLevelEditor.Instance.editorBlockedByUI--;
            }

            editorBlockedByPopUpModified = false;
        }
    }
}
