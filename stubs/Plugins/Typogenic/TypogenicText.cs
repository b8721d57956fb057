// Stands in for Typogenic's TypogenicText, a text mesh component; here it only holds its text.
using UnityEngine;

public class TypogenicText : MonoBehaviour
{
	public string Text;
}
