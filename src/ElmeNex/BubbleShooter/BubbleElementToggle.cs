using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// A bubble entry that stays selected or not: each click flips it, and selectedMark shows the
    /// state. Select only marks it, without reporting a click.
    /// </summary>
    public class BubbleElementToggle : BubbleElement
    {
        public GameObject selectedMark;
        protected bool selected;

        public void Select()
        {
            selected = true;
            selectedMark.SetActive(true);
        }

        public override void OnClick()
        {
            selected = !selected;
            selectedMark.SetActive(selected);
            base.OnClick();
        }
    }
}
