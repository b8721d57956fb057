/*
 * Pools effect instances per bubble id and per prefab name. GetEffect reactivates the first
 * instance that is inactive in the hierarchy, or instantiates and records a new one. On level
 * unload or when the game is ready to start, ClearCache destroys every pooled object and empties
 * the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using com.CYNORIX.GameManagerFramework;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;


public class LPEffectsPool : com.CYNORIX.GameManagerFramework.SingletonGameObject<LPEffectsPool>
{
   public  Dictionary<int, Dictionary<string, List<MonoBehaviour>>> effectById = new Dictionary<int, Dictionary<string, List<MonoBehaviour>>>();
   
   public override void Initialize()
   {
      SingletonGameManager.Instance.BeforeUnloadLevel.AddListener(BeforeUnloadLevel);
      ElmeNex.BubbleShooter.Internal.SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameStartReady.AddListener(OnBubbleShooterLevelReset);
   }

   public T GetEffect<T>(int bubbleId, T prefab) where T : MonoBehaviour
   {
      // Prefabs sharing a name share a list, so instances of either may be handed out for the
      // other.
      string key = prefab.name;
      if (!effectById.ContainsKey(bubbleId))
      {
      	effectById.Add(bubbleId, new Dictionary<string, List<MonoBehaviour>>());
      }
      
      if (!effectById[bubbleId].ContainsKey(key))
      {
	      effectById[bubbleId].Add(key, new List<MonoBehaviour>());
      }

      T result  = null;
      
      for (int i = 0; i < effectById[bubbleId][key].Count; i++)
      {
	      result = effectById[bubbleId][key][i] as T;
	      // Entries that do not cast to T are skipped rather than reused.
	      if (result == null)
	      {
		      Debug.Log("ACA");
		      continue;
	      }
	      
	      // An instance counts as free when it is inactive in the hierarchy; reusing it
	      // reactivates it before returning.
	      if (!(result.gameObject.activeInHierarchy))
	      {
		      result.gameObject.SetActive(true);
		      return result;
	      }
      }

      result = Instantiate(prefab);
      effectById[bubbleId][key].Add(result);

      if (result == null)
      {
	      Debug.Break();
      }
      
      return result;


   }


   protected void BeforeUnloadLevel(BaseScene scene)
   {
	   ClearCache();
   }

   protected void OnBubbleShooterLevelReset()
   {
	   ClearCache();
   }


   protected void ClearCache()
   {
	   foreach (KeyValuePair<int, Dictionary<string, List<MonoBehaviour>>> kp1 in effectById)
	   {
		   foreach (KeyValuePair<string, List<MonoBehaviour>> kp2 in kp1.Value)
		   {
			   foreach (MonoBehaviour t in kp2.Value)
			   {
				   // Skips entries that Unity already destroyed elsewhere.
				   if (t != null && t.gameObject != null)
				   {
					   Destroy(t.gameObject);
				   }
			   }
		   }
	   }

	   effectById.Clear();
   }

   protected override void Destroyed()
   {

	   // The manager may already be gone during teardown, so the listener is removed only if it
	   // still exists.
	   if (SingletonGameManager.exists) {
		   SingletonGameManager.Instance.BeforeUnloadLevel.RemoveListener(BeforeUnloadLevel);
	   }
	   base.Destroyed();
   }

   public void Call()
   {
   }

}
