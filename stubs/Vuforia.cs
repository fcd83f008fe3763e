// Stand-in for the Vuforia AR SDK, which no package registry serves: the marker behaviour that src/ reads.
// No camera tracks anything here: the host (example or test) sets CurrentStatus in the tracker's place.
using UnityEngine;

namespace Vuforia
{
	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }
		public Status CurrentStatus { get; set; }
	}

	public class ImageTargetBehaviour : TrackableBehaviour { }
}
