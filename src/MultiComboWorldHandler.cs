/*
 * A combo handler that writes a number to its text and then plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiComboWorldHandler : ComboWorldHandler
{
	public TypogenicText numberText;

	public virtual void Play(int num)
	{
		numberText.Text = num.ToString();

		Play();
	}
}
