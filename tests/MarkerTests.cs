/*
 * Tests the marker loader on the example's marker scene. Each test sets the first marker's
 * CurrentStatus where a tracker would, steps frames, then reads the loaded object, the help panel,
 * the loading icon, the main camera's culling mask and each marker's wantedObjectIndex.
 * Scenes.Markers clears the engine's single shared scene, so every test starts from a new one.
 */
using System.Linq;
using UnityEngine;
using Vuforia;
using Xunit;
using static VuforiaObjectLoader;

public class MarkerTests
{
	// The example's marker scene, with its first marker found and its first object loaded.
	static VuforiaObjectLoader Found(ObjectLostEvent onLost)
	{
		var loader = Scenes.Markers();
		loader.markers[0].onLost = onLost;
		// This first frame runs Awake and Start for the new behaviours before any marker is
		// tracked.
		Engine.Frame();
		Track(loader, TrackableBehaviour.Status.TRACKED);
		// A load request is done only on a later frame than the one that made it, so this second
		// frame is needed before loadedObject is set.
		Engine.Frame();
		return loader;
	}

	static void Track(VuforiaObjectLoader loader, TrackableBehaviour.Status status)
	{
		loader.markers[0].targetMarker.CurrentStatus = status;
		Engine.Frame();
	}

	[Fact]
	public void FoundMarkerShowsItsObjectUnderItAndLosingItDropsIt()
	{
		var loader = Scenes.Markers();
		var marker = loader.markers[0];
		marker.loadSpace = ObjectPositioningType.Global;
		// The marker sits off the origin, so the position check below can tell the marker's place
		// from the origin.
		marker.targetMarker.transform.localPosition = new Vector3(0, 0, 5);
		Engine.Frame();
		Assert.True(loader.helpPanel.activeSelf);
		Track(loader, TrackableBehaviour.Status.DETECTED);
		Assert.True(loader.loadingIcon.gameObject.activeSelf);
		// The model is still loading after one DETECTED frame, so the icon shows and no object is
		// set yet.
		Assert.Null(marker.loadedObject);
		Engine.Frame();
		Assert.False(loader.loadingIcon.gameObject.activeSelf);
		Assert.Equal("Models/Cube(Clone)", marker.loadedObject.name);
		Assert.Same(marker.targetMarker.transform, marker.loadedObject.transform.parent);
		Assert.Equal(marker.targetMarker.transform.position, marker.loadedObject.transform.position);
		Assert.False(loader.helpPanel.activeSelf);
		// The mask is marker 0's cameraMask, 256. On loss it returns to -1, the camera's default.
		Assert.Equal(1 << 8, Camera.main.cullingMask);
		var model = marker.loadedObject;
		Track(loader, TrackableBehaviour.Status.NO_POSE);
		// The object's bool turns false once it is destroyed, which is marker 0's Delete.
		Assert.False((bool)model);
		Assert.Null(marker.loadedObject);
		Assert.True(loader.helpPanel.activeSelf);
		Assert.Equal(-1, Camera.main.cullingMask);
	}

	[Fact]
	public void LostMarkerKeepsOrDisablesItsObjectAsOnLostSays()
	{
		var loader = Found(ObjectLostEvent.None);
		var model = loader.markers[0].loadedObject;
		Track(loader, TrackableBehaviour.Status.NO_POSE);
		Assert.True(model && model.activeSelf);

		loader = Found(ObjectLostEvent.Disable);
		model = loader.markers[0].loadedObject;
		Track(loader, TrackableBehaviour.Status.NO_POSE);
		Assert.True(model && !model.activeSelf);
		// Finding the marker again brings back the same disabled object, without loading it again.
		Track(loader, TrackableBehaviour.Status.EXTENDED_TRACKED);
		Assert.False(loader.loadingIcon.gameObject.activeSelf);
		Assert.Same(model, loader.markers[0].loadedObject);
		Assert.True(model.activeSelf);
	}

	[Fact]
	public void SwitchCallsWrapOverTheObjectsAndReadKeys()
	{
		var loader = Found(ObjectLostEvent.Delete);
		var cube = loader.markers[0].loadedObject;
		int[] Wanted() => loader.markers.Select(m => m.wantedObjectIndex).ToArray();
		// Stepping back from the first of three objects wraps to the third, the cylinder.
		loader.ChangeObjectWith(0, -1);
		Engine.Frame();
		Engine.Frame();
		Assert.False((bool)cube);
		Assert.Equal("Models/Cylinder(Clone)", loader.markers[0].loadedObject.name);
		// Marker 0 goes from its last index, 2, past the end to 0.
		loader.ChangeAllObjectWith(1);
		Assert.Equal(new[] { 0, 0 }, Wanted());
		// "1|-1" steps marker 1 back from 0, wrapping to 1 of its 2 objects.
		loader.ChangeObjectWith("1|-1");
		Assert.Equal(new[] { 0, 1 }, Wanted());
		// With "x" as the marker part, marker 0 is still set, to 2.
		loader.ChangeObjectTo("x|2");
		Assert.Equal(new[] { 2, 1 }, Wanted());
		loader.ChangeObjectTo(1, 0);
		Assert.Equal(new[] { 2, 0 }, Wanted());
		loader.ChangeAllObjectTo(1);
		Assert.Equal(new[] { 1, 1 }, Wanted());
	}
}
