// Part of the stand-in for the Unity engine: KeyCode, the keys the scripts read (Unity's values).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Escape = 27, Space = 32, A = 97, I = 105, Z = 122,
		Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad6 = 262, KeypadMinus = 269, F1 = 282
	}
}
