/*
 * Keeps one prefab from Resources attached to each Vuforia image marker, matched to what each
 * marker asks for. Public Change methods only set a marker's wantedObjectIndex. Each frame, Update
 * reads marker status and starts LoadObject when a tracked marker's current index differs from its
 * wanted one. Only one load runs at a time, and loadRoutine guards it. Update also swaps the main
 * camera's culling mask to the tracked marker's mask and shows helpPanel while no marker is
 * tracked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

public class VuforiaObjectLoader : MonoBehaviour
{
	public enum ObjectLoadType
	{
		Preload,
		Async
	}

	public enum ObjectPositioningType
	{
		Global,
		Local
	}

	public enum ObjectLostEvent
	{
		None,
		Disable,
		Delete
	}

	/// <summary>
	/// Per-marker settings; the hidden fields hold runtime state, where -1 in wantedObjectIndex
	/// means nothing requested and -1 in currentObjectIndex means nothing loaded.
	/// </summary>
	[System.Serializable]
	public class VuforiaMarkerObjects
	{
		public ImageTargetBehaviour targetMarker;
		public string[] loadableObjects;
		public LayerMask cameraMask;

		// Other settings

		public bool autoLoad;
		public int autoLoadIndex;

		public ObjectPositioningType loadSpace;

		public ObjectLostEvent onLost;

		[HideInInspector] public bool isTracked;
		[HideInInspector] public int wantedObjectIndex;
		[HideInInspector] public int currentObjectIndex;
		[HideInInspector] public GameObject loadedObject;
	}

	public ObjectLoadType loadType;
	public List<VuforiaMarkerObjects> markers;
	public GameObject helpPanel;

	public Transform loadingIcon;
	public float loadingIconSpeed;

	Coroutine loadRoutine;
	LayerMask defaultCameraMask;
	
	void Awake()
	{
		for (int i = 0; i < markers.Count; i++)
		{
			// With autoLoad off, wanted and current are both -1, so nothing loads until a Change
			// method sets an index.
			markers[i].wantedObjectIndex = markers[i].autoLoad ? markers[i].autoLoadIndex : -1;
			markers[i].currentObjectIndex = -1;
		}

		// Captured once so it can be restored whenever no marker is tracked.
		defaultCameraMask = Camera.main.cullingMask;
	}
	
	void Update()
	{
		int trackedAny = 0;
		for (int i = 0; i < markers.Count; i++)
		{
			markers[i].isTracked = ScanMarkerStatus(i);
			if (markers[i].isTracked)
			{
				// While another marker's load is running, this marker waits and is retried on a
				// later frame after loadRoutine clears.
				if (markers[i].currentObjectIndex != markers[i].wantedObjectIndex && loadRoutine == null)
					loadRoutine = StartCoroutine(LoadObject(i));
				// A disabled object shows again when its marker is found again.
				if (markers[i].loadedObject != null)
					markers[i].loadedObject.SetActive(true);

				// When several markers are tracked, the last one in list order decides the mask.
				Camera.main.cullingMask = markers[i].cameraMask;
				trackedAny++;
			}

			// Losing a marker deletes or disables its object, or leaves it, as onLost says.
			if (!markers[i].isTracked && markers[i].loadedObject != null && markers[i].onLost == ObjectLostEvent.Delete)
				DestroyLoadedObject(i);
			else if (!markers[i].isTracked && markers[i].loadedObject != null && markers[i].onLost == ObjectLostEvent.Disable)
				markers[i].loadedObject.SetActive(false);
		}

		helpPanel.SetActive(trackedAny == 0);
		if (trackedAny == 0)
			Camera.main.cullingMask = defaultCameraMask;
	}

	public void ChangeAllObjectTo(int objectIndex)
	{
		for (int i = 0; i < markers.Count; i++)
		{
			markers[i].wantedObjectIndex = objectIndex;
		}
	}

	public void ChangeAllObjectWith(int objectOffset)
	{
		for (int i = 0; i < markers.Count; i++)
		{
			// Mathf.Repeat wraps the sum into 0..Length-1; for example, wanted 2 plus offset 1
			// with 3 objects gives 0, and wanted -1 plus 1 gives 0.
			markers[i].wantedObjectIndex = (int)Mathf.Repeat(markers[i].wantedObjectIndex + objectOffset, markers[i].loadableObjects.Length);
		}
	}

	public void ChangeObjectTo(int markerIndex, int objectIndex)
	{
		markers[markerIndex].wantedObjectIndex = objectIndex;
	}

	public void ChangeObjectWith(int markerIndex, int objectOffset)
	{
		markers[markerIndex].wantedObjectIndex = (int)Mathf.Repeat(markers[markerIndex].wantedObjectIndex + objectOffset, markers[markerIndex].loadableObjects.Length);
	}

	/// <summary>
	/// The key is "marker|object", so "1|2" asks marker 1 for object 2; a part that does not parse
	/// becomes 0.
	/// </summary>
	public void ChangeObjectTo(string key)
	{
		key = key.Trim();

		int markerIndex = 0;
		int.TryParse(key.Substring(0, key.IndexOf('|')), out markerIndex);

		int objectIndex = 0;
		int.TryParse(key.Substring(key.IndexOf('|') + 1, key.Length - (key.IndexOf('|') + 1)), out objectIndex);

		markers[markerIndex].wantedObjectIndex = objectIndex;
	}

	public void ChangeObjectWith(string key)
	{
		key = key.Trim();

		int markerIndex = 0;
		int.TryParse(key.Substring(0, key.IndexOf('|')), out markerIndex);

		int objectOffset = 0;
		int.TryParse(key.Substring(key.IndexOf('|') + 1, key.Length - (key.IndexOf('|') + 1)), out objectOffset);

		markers[markerIndex].wantedObjectIndex = (int)Mathf.Repeat(markers[markerIndex].wantedObjectIndex + objectOffset, markers[markerIndex].loadableObjects.Length);
	}

	/// <summary>
	/// DETECTED, TRACKED and EXTENDED_TRACKED count as found, and every other status counts as
	/// lost.
	/// </summary>
	bool ScanMarkerStatus(int markerIndex)
	{
		return markers[markerIndex].targetMarker.CurrentStatus == TrackableBehaviour.Status.DETECTED
			|| markers[markerIndex].targetMarker.CurrentStatus == TrackableBehaviour.Status.TRACKED
			|| markers[markerIndex].targetMarker.CurrentStatus == TrackableBehaviour.Status.EXTENDED_TRACKED;
	}

	/// <summary>
	/// Resetting currentObjectIndex to -1 makes the next tracking of this marker load its wanted
	/// object again.
	/// </summary>
	void DestroyLoadedObject(int markerIndex)
	{
		Destroy(markers[markerIndex].loadedObject);
		markers[markerIndex].loadedObject = null;
		markers[markerIndex].currentObjectIndex = -1;

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	IEnumerator LoadObject(int markerIndex)
	{
		if (markers[markerIndex].loadedObject != null)
			DestroyLoadedObject(markerIndex);

		// Written back so currentObjectIndex matches it after loading; for example, -1 with 3
		// objects becomes 0 and 5 becomes 2.
		markers[markerIndex].wantedObjectIndex = Mathf.Clamp(markers[markerIndex].wantedObjectIndex, 0, markers[markerIndex].loadableObjects.Length - 1);

		loadingIcon.gameObject.SetActive(true);
		ResourceRequest req = Resources.LoadAsync<GameObject>(markers[markerIndex].loadableObjects[markers[markerIndex].wantedObjectIndex]);
		while (!req.isDone)
		{
			loadingIcon.transform.Rotate(Vector3.forward * Time.deltaTime * loadingIconSpeed);
			yield return null;
		}

		markers[markerIndex].loadedObject = Instantiate(req.asset) as GameObject;
		// Passing false keeps the prefab's own local transform relative to the marker; Local mode
		// then also zeroes its position.
		markers[markerIndex].loadedObject.transform.SetParent(markers[markerIndex].targetMarker.transform, false);

		if (markers[markerIndex].loadSpace == ObjectPositioningType.Local)
			markers[markerIndex].loadedObject.transform.localPosition = Vector3.zero;

		markers[markerIndex].currentObjectIndex = markers[markerIndex].wantedObjectIndex;

		loadingIcon.gameObject.SetActive(false);
		// Clearing this lets Update start the next pending load.
		loadRoutine = null;
	}
}
