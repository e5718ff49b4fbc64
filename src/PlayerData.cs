/*
 * Holds player progress in static fields and converts it to and from a JSON dictionary. Load reads
 * saved prefs for guests or when no string is given, otherwise a reply whose "data" entry holds
 * nested JSON, and fills missing keys with defaults. Save writes the fields back into the shared
 * dict, keeping other keys, and passes its JSON to the callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;



[System.Serializable]
public  class PlayerData : MonoBehaviour {

	public static int cash;
	public static int distance;
	public static int level;
	
	public static string primary;
	public static string secondary = "FNAuto";
	public static string skin;
	public static string levelToLoad = "CrossRoad";
	
	public static ArrayList ownedPrimary = new ArrayList();
	
	public static Dictionary<string,object> dict = new Dictionary<string, object>();


	public static void Load(Action<string> callback)
	{
		Load(null,callback);
	}

	public static void Load(string str, Action<string> callback)
	{
		if(Connection.isGuest || str == null)
		{

			dict = MiniJSON.Json.Deserialize(PlayerPrefs.GetString("dat","{}")) as Dictionary<string,object>;
		}
		else
		{
		
			dict = MiniJSON.Json.Deserialize(str) as Dictionary<string,object>;


			if(!dict.ContainsKey("data"))
				dict.Add("data",string.Empty);
			// An empty data value becomes "{}" so the nested parse yields an empty dictionary and
			// every default below applies.
			if(Equals(dict["data"], string.Empty))
				dict["data"] = "{}";

			dict = MiniJSON.Json.Deserialize(dict["data"] as string) as Dictionary<string,object>;

		}



		// Names are stored comma-terminated, so "Scout," splits into "Scout" and an empty entry,
		// which the loop skips by stopping one short.
		string[] owned = ((!dict.ContainsKey("OwnedPrimary") ? "Scout," : dict["OwnedPrimary"]) as string).Split(',');
		
		for(int i =0; i < owned.Length-1;i++)
		{
			print(owned[i]);
			// Load never clears this list, so the check stops repeated loads from adding
			// duplicates.
			if(!ownedPrimary.Contains(owned[i]))
				ownedPrimary.Add(owned[i]);
		}
		print(str);
		cash = Convert.ToInt32(!dict.ContainsKey("Cash") ? 0 : dict["Cash"]);
		level = Convert.ToInt32(!dict.ContainsKey("Level") ? 0 : dict["Level"]);
		primary = (!dict.ContainsKey("Primary") ? "MachineGun" : dict["Primary"]) as string;
		skin = (!dict.ContainsKey("Cloth") ? "Black" : dict["Cloth"]) as string;

		if(callback!=null)
			callback(str);
	}

	public static void Save(Action<string> callback)
	{
		string owned = string.Empty;
		if(ownedPrimary != null)
		for(int i = 0; i < ownedPrimary.Count; i++)	
			owned+=ownedPrimary[i]+",";
		
		dict["OwnedPrimary"] = owned;
		dict["Primary"] = primary;
		dict["Cloth"] = skin;
		dict["Cash"] = cash;
		dict["Level"] = level;

		if(callback!=null)
			callback(MiniJSON.Json.Serialize(dict));
	}
}
