namespace com.CYNORIX.GameManagerFramework
{
    /// <summary>
    /// Access point of the framework: SingletonGameManager.Instance is the GameManager, created on
    /// first use.
    /// </summary>
    public class SingletonGameManager : SingletonGameObject<GameManager>
    {
    }
}
