using UnityEngine;

/// <summary>
/// One entry of the scene table, keyed by name.
/// </summary>
public class SceneContent
{
	public int buildID { get; set; }			// Position of the scene in the build list
	public string displayName { get; set; }		// Display name
}
