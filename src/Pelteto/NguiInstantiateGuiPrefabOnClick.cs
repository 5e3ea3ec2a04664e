using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Instantiates game object when button is clicked.
	/// </summary>
	public class NguiInstantiateGuiPrefabOnClick : MonoBehaviour 
	{
		[SerializeField] GameObject guiPrefab;
		[SerializeField] string guiPrefabName;

		GameObject _instantiatedGui;

		void OnClick()
		{
			// If has already been instantiated before, just reopen.
			if (_instantiatedGui != null) 
			{
				_instantiatedGui.SetActive(true);
				return;
			}

			// Load from ResourceManager if does not exist in memory.
			if(guiPrefab == null)
			{
				// The loaded prefab is cached in the field, so later instantiations skip the
				// resource lookup.
				guiPrefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab(guiPrefabName);
			}

			// Add as child of UIRoot.
			UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
			// Needs a UIRoot among the parents; the instance is kept so later clicks reopen it
			// instead of creating a copy.
			_instantiatedGui = NGUITools.AddChild(uiRoot.gameObject, guiPrefab); 
			_instantiatedGui.SetActive(true);
		}
	}
}
