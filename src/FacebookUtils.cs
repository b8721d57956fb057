using System.Collections.Generic;
using LitJson;

/// <summary>
/// Graph API paths and readers for the answers SocialManager asks for: the profile with its friends
/// ("/me?fields=id,email,first_name,friends...") and a picture ("/{id}/picture?...&amp;redirect=false").
/// </summary>
public static class FacebookUtils
{
	/// <summary>
	/// With redirect=false the Graph answers JSON holding the picture's address, not the image.
	/// </summary>
	public static string GetPictureURL(string facebookID, int width, int height)
	{
		return "/" + facebookID + "/picture?width=" + width + "&height=" + height + "&redirect=false";
	}

	/// <summary>
	/// The profile's text fields (id, first_name, email) by name; nested objects such as friends are left out.
	/// </summary>
	public static Dictionary<string, string> DeserializeJSONProfile(string response)
	{
		var profile = new Dictionary<string, string>();
		JsonData data = JsonMapper.ToObject(response);
		foreach (string key in data.Keys)
		{
			if (data[key].IsString)
			{
				profile[key] = (string)data[key];
			}
		}
		return profile;
	}

	/// <summary>
	/// The friends listed under friends.data, each a Dictionary&lt;string,object&gt; with "id" and
	/// "first_name". No friends field gives an empty list.
	/// </summary>
	public static List<object> DeserializeJSONFriends(string response)
	{
		var friends = new List<object>();
		JsonData data = JsonMapper.ToObject(response);
		if (!data.ContainsKey("friends"))
		{
			return friends;
		}
		JsonData list = data["friends"]["data"];
		for (int i = 0; i < list.Count; i++)
		{
			var friend = new Dictionary<string, object>();
			friend["id"] = (string)list[i]["id"];
			friend["first_name"] = (string)list[i]["first_name"];
			friends.Add(friend);
		}
		return friends;
	}

	/// <summary>The picture's address under data.url; an answer without one gives null.</summary>
	public static string DeserializePictureURLString(string response)
	{
		JsonData data = JsonMapper.ToObject(response);
		return data.ContainsKey("data") ? (string)data["data"]["url"] : null;
	}
}
