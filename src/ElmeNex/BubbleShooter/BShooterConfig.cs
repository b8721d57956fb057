/*
 * Declares a GameManagerObject subclass for the bubble shooter that adds no members.
 */
using com.CYNORIX.GameManagerFramework;
namespace ElmeNex.BubbleShooter
{
	public class BShooterConfig: com.CYNORIX.GameManagerFramework.GameManagerObject {



	}
}
