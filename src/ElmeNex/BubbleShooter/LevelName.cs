/*
 * Keeps an input field and main.levelFileName in step both ways: typing writes the name, and each
 * frame the field is refreshed from the name unless it is focused. While the field is selected,
 * input below VERY_HIGH priority is blocked, and the previous level is restored on deselect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ElmeNex.BubbleShooter {
    public class LevelName : BubbleShooterMonoBehaviour {

        public InputField inputField;

        protected override void Start() {
            base.Start();
            refreshTextField();
        }

        public void PressedInputField(BaseEventData e) {
            inputManager.InputCoolDown();
        }

        public void OnSelect(BaseEventData e) {
            inputManager.InputCoolDown();
            inputManager.minPriorityLevel = InputPriority.VERY_HIGH;
        }

        public void OnDeselect(BaseEventData e) {
            inputManager.InputCoolDown();
            inputManager.SetPreviousPriorityLevel();
        }

        public void OnTextChanged(string newFileName) {
            main.levelFileName = newFileName;
        }

        protected void refreshTextField() {
            inputField.text = main.levelFileName;
        }

        protected void Update() {
            // The focus check keeps text the user is typing from being overwritten each frame.
            if (!inputField.isFocused && inputField.text != main.levelFileName) {
                refreshTextField();
            }
        }
    }

}
