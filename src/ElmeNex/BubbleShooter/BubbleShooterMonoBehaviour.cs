/*
 * Base class for gameplay components. Awake copies references to the BubbleShooter singleton and
 * to its data, level, structure provider, shooter manager, collision handler and conditions
 * manager into protected fields, plus the input manager singleton. Subclasses then use these
 * fields without repeated lookups. Subclasses that override Awake need to call base.Awake before
 * reading them. The other Unity callbacks are empty virtual hooks, and
 * PrepareForDestroyCurrentGame raises OnPrepareForDestroy.
 */
using System;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    public class BubbleShooterMonoBehaviour : MonoBehaviour
    {
        protected BubbleShooterData bShooterData;
        protected BubbleShooter main ;
        protected BShooterLevel level;
        protected StructureProvider structureProvider;
        protected NewShootersManager newShootersManager;
        protected BShooterCollisionsHandler collisionsHandler;
        protected BShooterGameConditionsManager gameConditionsManager;
        protected BSInputManager inputManager;
        /// <summary>
        /// Cached in Awake so later code avoids repeated transform property calls.
        /// </summary>
        public Transform myTransform;
        /// <summary>
        /// Event when the current level is about to be destroyed.
        /// </summary>
        public event Action OnPrepareForDestroy;

        protected virtual void Awake()
        {
            this.InitialVariablesAssignment();
            this.myTransform = this.transform;
        }

        protected virtual void InitialVariablesAssignment()
        {
            // The BubbleShooter instance must already have its fields set, because every later
            // line reads through it.
            main = SingletonGameObject<BubbleShooter>.Instance;
            bShooterData = main.bShooterData;
            level = main.level;
            structureProvider = main.sProvider;
            newShootersManager = main.newShootersManager;
            collisionsHandler = main.collisionHandler;
            gameConditionsManager = main.gameConditionsManager;
            // Taken from its own singleton rather than from main.
            inputManager = SingletonGameObject<BSInputManager>.Instance;
        }

        protected virtual void Start()
        {
            
        }

        protected virtual void OnDisable()
        {

            
        }

        protected virtual void OnEnable()
        {

            
        }

        protected virtual void OnDestroy()
        {

        }



        /// <summary>
        /// Run this method for clean the current level. 
        /// </summary>
        public virtual void PrepareForDestroyCurrentGame()
        {
            // With no subscribers the event is null, so the check skips raising it.
            if(OnPrepareForDestroy!= null) OnPrepareForDestroy();
        }
    }
}
