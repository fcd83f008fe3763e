// The engine's host part: builds the two scenes that the scripts expect, as the editor would hold them,
// from the real classes, plays input through the engine stand-in's frames and prints what the scripts did.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using static VuforiaObjectLoader;

// The wheel: a press on it, a drag of 18 degrees around its centre, a release, then frames until it stops.
var wheel = Scenes.Wheel();
Engine.Frame();
Engine.Frame(true, Scenes.OnWheel(0));
Engine.Frame(true, Scenes.OnWheel(18));
for (int i = 0; i < 300; i++)
	Engine.Frame();
Console.WriteLine($"wheel: result \"{wheel.uiResultText.text}\", panel {wheel.uiResultPanel.color}, clicks heard {wheel.GetComponent<AudioSource>().plays}");
Engine.Frame(true, new Vector3(5, 5, 0));
Console.WriteLine($"wheel: after a click, panel {wheel.uiResultPanel.color}");

// The AR markers: the first one found, its model loaded, switched by a key, then the marker lost.
var loader = Scenes.Markers();
var marker = loader.markers[0];
void Show(string step)
{
	var model = marker.loadedObject;
	Console.WriteLine($"markers, {step}: object {(model ? model.name + " under " + model.transform.parent.gameObject.name : "none")}, help panel {(loader.helpPanel.activeSelf ? "shown" : "hidden")}, camera mask {Camera.main.cullingMask}");
}
Engine.Frame();
Show("none seen");
marker.targetMarker.CurrentStatus = TrackableBehaviour.Status.TRACKED;
Engine.Frame();
Engine.Frame();
Show("marker found");
loader.ChangeObjectTo("0|2");
Engine.Frame();
Engine.Frame();
Show("switched by \"0|2\"");
marker.targetMarker.CurrentStatus = TrackableBehaviour.Status.NO_POSE;
Engine.Frame();
Show("marker lost");

Console.WriteLine($"scene table: build index 0 is {SceneDatabase.DatabaseIDBySceneIndex(0)}");

public static class Scenes
{
	// The wheel lies flat at the origin, under a main camera that looks straight down on it.
	public static RoundControl Wheel()
	{
		MainCamera(new Vector3(0, 10, 0), 90);
		var go = new GameObject("Wheel") { tag = "HerzRound" };
		go.AddComponent<SphereCollider>().radius = 1;
		go.AddComponent<Renderer>();
		go.AddComponent<AudioSource>().clip = new AudioClip();
		var wheel = go.AddComponent<RoundControl>();
		wheel.maxSpeed = 30;
		wheel.divisionResults = new[] { "100", "200", "500", "LOSE" };
		wheel.divisionResultsColor = new[] { new Color(1, 0, 0, 1), new Color(0, 1, 0, 1), new Color(0, 0, 1, 1), new Color(0.5f, 0.5f, 0.5f, 1) };
		wheel.uiResultPanel = new GameObject("ResultPanel").AddComponent<Image>();
		wheel.uiResultText = new GameObject("ResultText").AddComponent<Text>();
		wheel.uiResultText.color = new Color(1, 1, 1, 1);
		return wheel;
	}

	// Where the mouse is on the screen over a point of the wheel, 0.8 from its centre at that angle.
	public static Vector3 OnWheel(float degrees) => new Vector3(0.8f * Mathf.Cos(degrees * Mathf.Deg2Rad), 0.8f * Mathf.Sin(degrees * Mathf.Deg2Rad), 0);

	public static VuforiaObjectLoader Markers()
	{
		MainCamera(Vector3.zero, 0);
		var loader = new GameObject("ObjectLoader").AddComponent<VuforiaObjectLoader>();
		loader.helpPanel = new GameObject("HelpPanel");
		loader.loadingIcon = new GameObject("LoadingIcon").transform;
		loader.loadingIconSpeed = 180;
		loader.markers = new List<VuforiaMarkerObjects>
		{
			Marker("Marker0", 1 << 8, true, ObjectLostEvent.Delete, "Models/Cube", "Models/Sphere", "Models/Cylinder"),
			Marker("Marker1", 1 << 9, false, ObjectLostEvent.Disable, "Models/Car", "Models/Tree"),
		};
		return loader;
	}

	static VuforiaMarkerObjects Marker(string name, int cameraMask, bool autoLoad, ObjectLostEvent onLost, params string[] loadableObjects) => new VuforiaMarkerObjects
	{
		targetMarker = new GameObject(name).AddComponent<ImageTargetBehaviour>(),
		loadableObjects = loadableObjects,
		cameraMask = cameraMask,
		autoLoad = autoLoad,
		loadSpace = ObjectPositioningType.Local,
		onLost = onLost,
	};

	// A new scene, with its main camera at that point, turned down by that pitch in degrees.
	static void MainCamera(Vector3 position, float pitch)
	{
		Engine.Clear();
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.localPosition = position;
		camera.transform.Rotate(new Vector3(pitch, 0, 0));
		camera.AddComponent<Camera>();
	}
}
