using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

/// <summary>
/// Reflection copy of component properties between instances.
/// </summary>
public static class ComponentUtils{
	
	
	/// <summary>
	/// Copies again the values from a component to another already instantiated component.
	/// </summary>
	/// <param name="original">Original.</param>
	/// <param name="destination">Destination.</param>
	/// \param ignoreItems List of elements to ignore
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T CopyComponentValues<T>(this T original, T destination, List<string> ignoreItems = null) where T : Component {
		Type type = original.GetType ();
		
		foreach (PropertyInfo property in type.GetProperties())
		{
			// Only properties declared on the exact runtime type are copied; inherited ones such
			// as Transform-level data are skipped.
			if(property.DeclaringType==type){ //get only the properties of the type
				if(ignoreItems != null){
					if (ignoreItems.IndexOf(property.Name) >= 0)continue;
				}
				// Properties with only a getter or only a setter are skipped.
				if ( property.CanWrite && property.CanRead )
					property.SetValue(destination, property.GetValue(original, null), null);
			}
		}
		return destination;
	}
	
	/// <summary>
	/// Creates a component and copies the values on the given GameObject
	/// </summary>
	/// <returns>The and copy component.</returns>
	/// <param name="original">Original component.</param>
	/// <param name="go">Gameobject to attach the component.</param>
	/// <param name="ignoreItems">Array with the names of the items to ignore at copy process.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T CreateAndCopyComponentValues<T>(this T original, GameObject go, List<string> ignoreItems = null) where T : Component {
		Type type = original.GetType();
		// Uses the runtime type, so a subclass of T is added as that subclass.
		Component copy = go.AddComponent(type);
		
		return CopyComponentValues<T>(original, copy as T, ignoreItems);
	}
	
}
