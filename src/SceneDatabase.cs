using System.Collections.Generic;
using UnityEngine;

public static class SceneDatabase
{
	// A database of scenes that will load on the game
	public readonly static Dictionary<string, SceneContent> ScenesByNameID = new Dictionary<string, SceneContent>()
	{
		{ "MENU", new SceneContent { buildID = 0, displayName = "MainMenu" } },
	};

	// The function convert the position of the current scene in the build list to database id
	public static string DatabaseIDBySceneIndex(int buildID)
	{
		foreach (var entry in ScenesByNameID)
		{
			if (entry.Value.buildID == buildID)
				return entry.Key;
		}

		return "NOT_CONTAINS_IN_DATABASE";
	}
}
