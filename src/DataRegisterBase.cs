/*
 * Abstract typed get and set contract, narrower than DataProviderBase: it has no HasKey, delete or
 * clear.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework;

public abstract class DataRegisterBase  {
	
	public abstract int getIntValue(string key);
	public abstract string getStringValue(string key);
	public abstract bool getBoolValue(string key);
	
	public abstract void setIntValue(string key, int newVal);
	public abstract void setStringValue(string key, string newVal);
	public abstract void setBoolValue(string key, bool newVal);

}
