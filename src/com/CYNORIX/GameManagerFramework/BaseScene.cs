namespace com.CYNORIX.GameManagerFramework
{
    /// <summary>
    /// The root script of a scene. The GameManager calls Init once the scene's objects have woken.
    /// </summary>
    public class BaseScene : CustomBase
    {
        public virtual void Init()
        {
        }

        protected virtual void OnLevelWasLoaded(int level)
        {
        }
    }
}
