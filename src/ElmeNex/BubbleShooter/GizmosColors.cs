/*
 * Shared semi-transparent colours (alpha 0.4) for gizmos; the fields are static but not readonly,
 * so assigning one changes it for every user.
 */
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
	public static class GizmosColors 
	{
		public static Color RED = new Color(1,0,0,.4f);
		public static Color GREEN = new Color(0,1,0,.4f);
		public static Color BLUE = new Color(0,0,1,.4f);
        public static Color YELLOW = new Color(1, 1, 0, .4f);
        public static Color CYAN  = new Color(0, 1, 1, .4f);
	}
}
