// Stand-in for the analytics service's component: it only holds what the scene sets.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour {
	public static GoogleAnalytics Instance;

	public string AppVersion;

	private void Awake() {
		Instance = this;
	}
}
