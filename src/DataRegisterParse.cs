/*
 * Forwards typed reads and writes to the SocialManager singleton, guarded by its parseReady flag:
 * while it is not ready, writes are dropped and reads return false, 0 or an empty string.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework;

public class DataRegisterParse : DataRegisterBase {

	public DataRegisterParse() {
	}

	public override void setBoolValue(string key, bool newVal) {
		if(SingletonGameObject<SocialManager>.Instance.parseReady) 
			SingletonGameObject<SocialManager>.Instance.SetBoolValue(key, newVal);
	}

	/// <summary>
	/// Unlike the other setters, int writes skip the parseReady check and always reach
	/// SocialManager, passing true as a third argument.
	/// </summary>
	public override void setIntValue(string key, int newVal) {
		SingletonGameObject<SocialManager>.Instance.SetIntValue(key,  newVal, true);
	}

	public override void setStringValue(string key, string newVal) {
		if(SingletonGameObject<SocialManager>.Instance.parseReady) 
			SingletonGameObject<SocialManager>.Instance.SetStringValue(key, newVal);
	}

	public override bool getBoolValue(string key) {
		if(SingletonGameObject<SocialManager>.Instance.parseReady) {
			return SingletonGameObject<SocialManager>.Instance.GetBoolValue(key);
		}
		return false;
	}

	public override int getIntValue(string key) {
		if(SingletonGameObject<SocialManager>.Instance.parseReady) {
			return SingletonGameObject<SocialManager>.Instance.GetIntValue(key);
		}
		return 0;
	}

	public override string getStringValue(string key) {
		if(SingletonGameObject<SocialManager>.Instance.parseReady) {
			return SingletonGameObject<SocialManager>.Instance.GetStringValue(key);
		}
		return string.Empty;
	}
}
