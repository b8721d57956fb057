using UnityEngine;

namespace com.CYNORIX.GameManagerFramework
{
    /// <summary>
    /// Configuration asset of the game manager; CustomBase hands it to every scene as gmObject.
    /// </summary>
    public class GameManagerObject : ScriptableObject
    {
    }
}
