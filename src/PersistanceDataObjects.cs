/*
 * Wraps each saved value in an object that gets, sets, reconciles and deletes it across the
 * providers held by the PersistentDataSystem singleton. The generic base only keeps the value in
 * memory. The two subclasses read and write every provider instead and settle disagreeing copies
 * by choosing the "better" one. For the best level won, that means the highest-ranked level name
 * known to GameLevelsData; for the param-keyed booleans, true always wins. Both subclasses keep a
 * reference to the singleton's provider list taken in their constructors, so the singleton must
 * already exist when they are built.
 */
using System;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using System.Collections.Generic;
using System.Diagnostics;

//GENERIC BASE DATA IMPLEMENTATION;
[System.Serializable]
public abstract class PersistentDataBase<T>{
	/// <summary>
	/// Key used against every provider by single-key subclasses; param-keyed subclasses leave it
	/// unset and use each call's param instead.
	/// </summary>
	public string key;
	/// <summary>
	/// Backs only the base get/set; the provider-backed subclasses shown here never write it.
	/// </summary>
	public T cachedValue;

	public PersistentDataBase(){}

	public PersistentDataBase(string key){
		this.key = key;
	}
	
	protected virtual void initialize(){}
	
	public virtual T getValue(){
		return cachedValue;
	}

	/// <summary>
	/// The param overloads drop the param and fall back to the single-key forms, so a subclass
	/// overriding only one form still answers both.
	/// </summary>
	public virtual T getValue(string param){
		return getValue();
	}
		
	public virtual void setValue(T newVal){
		cachedValue = newVal;
	}

	public virtual void setValue(string param, T newVal){
		setValue(newVal);
	}

	
	/// <summary>
	/// The defaults just return the stored value; subclasses override these to reconcile the copies
	/// held by different providers.
	/// </summary>
	protected virtual T getBetterValue(){
		return getValue();
	}

	protected virtual T getBetterValue(string param){
		return getValue(param);
	}


	/// <summary>
	/// Empty in the base because an in-memory value has no other copies to reconcile.
	/// </summary>
	public virtual void setBetterValue(){
	}
	
	public virtual void setBetterValue(string param){
	}


	public virtual void deleteValue(string param = null){

	}
}

//FUNCTIONAL USED DATA OBJECTS

public class PersistentDataBestLevelWon : PersistentDataBase<string> {
		protected List<DataProviderBase> providers;
		protected GameLevelsData gLevelsData;
		public PersistentDataBestLevelWon(string key) : base(key){            
				providers = SingletonGameObject<PersistentDataSystem>.Instance.dataProviders;
				gLevelsData = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData;
		}		

		public override string getValue(){
				//for now return calculation
				return getBetterValue();
		}
		
		/// <summary>
		/// Keeps the highest-ranked level among the new one and every provider's copy. Only
		/// providers whose copy is missing or ranks below that level are rewritten, so a won level
		/// never downgrades stored progress. Example: provider A holds a level ranking above the
		/// new one and provider B holds nothing; A is left as is and B receives A's level.
		/// </summary>
		public override void setValue(string newVal){
			GameLevelData newData = gLevelsData.getLevelDataByName(newVal);
			if( newData == null){
				UnityEngine.Debug.LogWarning("level not defined in GameLevelsData");
				return;
			}
			GameLevelData bestData = newData;
			GameLevelData existingData;
			for (int i = 0; i < providers.Count; i++) {
				DataProviderBase provider = providers[i];	
				existingData = gLevelsData.getLevelDataByName(provider.getStringValue(key));
				// A provider with no copy, or a name not in GameLevelsData, leaves the current
				// best unchanged.
				if(existingData == null || existingData.IsLevelEqualOrBetterThan(bestData)){
					bestData = (existingData != null)?existingData:bestData;
				}
			}
			for (int i = 0; i < providers.Count; i++) {
				DataProviderBase provider = providers[i];
				existingData = gLevelsData.getLevelDataByName(provider.getStringValue(key));
				if(existingData == null || !existingData.IsLevelEqualOrBetterThan(bestData)){
					provider.setStringValue(key, bestData.levelName);
				}
			}
			//SocialManager
			if(bestData.progressValue == newData.progressValue){
				// Reached only when the kept level's progressValue matches the new level's, i.e.
				// no stored level outranked the new win.
				com.CYNORIX.GameManagerFramework.SingletonGameObject<SocialManager>.Instance.FacebookNewProgressValue(bestData.progressValue);
			}
		}
		
		/// <summary>
		/// Starts from provider 0's level and replaces it only when it is null or a later
		/// provider's level is not outranked by it, so on a tie the earlier provider wins. Returns
		/// an empty string when no provider holds a known level.
		/// </summary>
		protected override string getBetterValue(){				
			GameLevelData bestData = gLevelsData.getLevelDataByName(providers[0].getStringValue(key));
			for(int i=1; i < providers.Count; i++){
				GameLevelData newData = gLevelsData.getLevelDataByName(providers[i].getStringValue(key));
				if(bestData == null  || (newData != null && !bestData.IsLevelEqualOrBetterThan(newData))){
					bestData = newData;
				}
			}
			return (bestData != null)?(bestData.levelName):(string.Empty);
		}

		/// <summary>
		/// Writes the reconciled name to every provider, including the empty string when none was
		/// known.
		/// </summary>
		public override void setBetterValue(){
				string best = getBetterValue();
				for(int i=0; i < providers.Count; i++){
						providers[i].setStringValue(key, best);
				}
		}

		/// <summary>
		/// Removes the shared key from every provider; param plays no part.
		/// </summary>
		public override void deleteValue (string param = null)
		{
			base.deleteValue (param);
			foreach (DataProviderBase provider in providers) {
				provider.deleteKey(key);
			}
		}

}
	
/// <summary>
/// Boolean flags keyed by each call's param and stored in every provider, where a true in any
/// provider counts as true.
/// </summary>
public class PersistentDataBoolKeyParam : PersistentDataBase<bool>
{            
		protected List<DataProviderBase> providers;
		public PersistentDataBoolKeyParam() : base()
		{
				providers = SingletonGameObject<PersistentDataSystem>.Instance.dataProviders;
		}
		
		public override bool getValue (string param)
		{
			return getBetterValue(param);
		}
		
		/// <summary>
		/// Passing false writes nothing, so an existing true stays in place; only deleteValue
		/// removes a flag.
		/// </summary>
		public override void setValue (string param, bool newVal)
		{
				if (  newVal ){
						for (int i = 0;  i<providers.Count; i++){
								providers[i].setBoolValue(param, newVal);
						}
				}
		}
		
		/// <summary>
		/// Returns true as soon as any provider reports true, and false when the list is empty.
		/// </summary>
		protected override bool getBetterValue (string param)
		{
				//prefer true values
				for (int i = 0;  i<providers.Count; i++){
						if(providers[i].getBoolValue(param)) return true;
				}
				return false;
		}

		/// <summary>
		/// Spreads the combined result to every provider so they all agree afterwards.
		/// </summary>
		public override void setBetterValue (string param)
		{
				bool best = getBetterValue(param);
				for(int i=0; i < providers.Count; i++){
						providers[i].setBoolValue(param, best);
				}
		}

		public override void deleteValue (string param)
		{
			base.deleteValue (param);
			foreach (DataProviderBase provider in providers) {
				provider.deleteKey(param);
			}
		}
	
}
