/*
 * Adds a box collider sized to the tagged UI root, scaling its manual height by screen aspect; on
 * 1920x1080, a height of 720 becomes 1280.
 */
using UnityEngine;

public class GUIModal : MonoBehaviour {

	public string rootTagName = "GUIRoot";

	public void Start()
	{
		GameObject uiRootObject = GameObject.FindWithTag (rootTagName);

		if (uiRootObject != null) {
			UIRoot uiRoot = uiRootObject.GetComponent<UIRoot>() as UIRoot;

			if (uiRoot != null) {
				BoxCollider box = gameObject.AddComponent<BoxCollider>();

				box.center = uiRoot.gameObject.transform.position;
				box.size = new Vector3(uiRoot.manualWidth, uiRoot.manualHeight * ((float)Screen.width/(float)Screen.height), 0f);
			}
		}
	}
}
