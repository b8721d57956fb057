/********************************************************************
*  											
*   	Abstract subclassable SingleTon Class
*     	Singleton pattern implementation on a Mono behavior script in a generic way. 
*          
/********************************************************************/

using ElmeNex.BubbleShooter.Internal;
using UnityEngine;

namespace ElmeNex.BubbleShooter.Internal
{
    /// <summary>
    /// The Singleton Monobehaviour that must be used for correct BubbleShooter plugin instantiation.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BubbleShooterSingleton<T> : SingletonGameObject<T> where T : MonoBehaviour
    {
        protected BubbleShooterData bShooterData;
        protected BubbleShooter main;
        protected BShooterLevel level;
        protected StructureProvider structureProvider;
        protected NewShootersManager newShootersManager;
        protected BSInputManager inputManager;

        public override void Initialize()
        {
            this.InitialVariablesAssignment();
        }

        /// <summary>
        /// Reads BubbleShooter.Instance and BSInputManager.Instance, so both singletons must be
        /// ready when Initialize runs.
        /// </summary>
        protected virtual void InitialVariablesAssignment()
        {
            this.bShooterData = BubbleShooter.Instance.bShooterData;
            this.main = BubbleShooter.Instance;
            this.level = this.main.level;
            this.structureProvider = this.main.sProvider;
            this.newShootersManager = this.main.newShootersManager;
            this.inputManager = BSInputManager.Instance;
        }
    }

}
