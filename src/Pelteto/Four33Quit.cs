/*
 * Quit popup that shows an image loaded from a URL, opens its link on click and quits the game on
 * request. The static _instance tracks the enabled popup, so show only reports whether one is open
 * and creates nothing.
 */
using UnityEngine;

namespace Pelteto {
public class Four33Quit : MonoBehaviour 
{
	[SerializeField]
	private UITexture image;

	private static Four33Quit _instance;
	private Pelteto.Protocol.QuitOutput _info;
	
	void Awake()
	{
		GUIDepthObject guiDepthObject = GetComponent<GUIDepthObject>();
		guiDepthObject.closeEvent = () => { gevClose(); };
	}

	void OnEnable()
	{
		_instance = this;
	}

	void OnDisable()
	{
		_instance = null;
	}

	void Update()
	{
		// Escape closes it only while no ordered dialog exists.
		if(DialogBaseOrderController.hasInstance() == false && Input.GetKeyUp(KeyCode.Escape)) {
			gevClose();
		}
	}
	
	public void gevClose()
	{
		gameObject.SetActive(false);
		Destroy(gameObject);
		_instance = null;
	}

	public void gevImageClicked()
	{
		if(!string.IsNullOrEmpty(_info.LinkUrl))
			Application.OpenURL(_info.LinkUrl);
	}

	public void gevMoreGames()
	{}
	public void gevQuit()
	{
		GameManager.quitApplication();
	}

	public static bool show(UIRoot uiRoot)
	{
		if(_instance != null)
			return true;
		
		return false;
	}
	
	public void open(Pelteto.Protocol.QuitOutput info)
	{
		_info = info;
		StartCoroutine(setImage());
	}

	System.Collections.IEnumerator setImage()
	{
		// An empty ImageUrl leaves the texture as set in the prefab.
		if(!string.IsNullOrEmpty(_info.ImageUrl)) {
			WWW www = new WWW(_info.ImageUrl);
			yield return www;
			image.mainTexture = www.textureNonReadable;
		}
	}
}
}
