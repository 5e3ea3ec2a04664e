/*
 * Terms popup showing the service terms and privacy policy in two web views. Closing it by button,
 * back event or Escape closes both views, destroys the popup and then, through MainThreadManager,
 * saves agreement and runs the callback given to show.
 */
using UnityEngine;
using System;

namespace Pelteto {
public class Four33Terms : MonoBehaviour
{
	[SerializeField]
	private WebViewSprite termsSprite;
	[SerializeField]
	private WebViewSprite privacySprite;
	[SerializeField]
	private UILocalize okButtonLabelLocalize;

	Action _agreeTerms = null;
	
	void Awake()
	{
		GUIDepthObject guiDepthObject = GetComponent<GUIDepthObject>();
		guiDepthObject.closeEvent = () => { gevAgreement(); };
	}

	void Update()
	{
		if(DialogBaseOrderController.hasInstance() == false && Input.GetKeyUp(KeyCode.Escape)) {
			gevAgreement();
		}
	}

	public void gevAgreement()
	{
		termsSprite.close();
		privacySprite.close();
		transform.parent = null;
		gameObject.SetActive(false);
		Destroy(gameObject);

		MainThreadManager.Run(doPopupAgreed);
	}

	public void openWebView(string termsUrl, string privacyUrl, System.Action callback) 
	{
		termsSprite.open(termsUrl);
		// The privacy view is opened through MainThreadManager.Run rather than in the same call as
		// the terms view.
		MainThreadManager.Run(()=>{
			privacySprite.open(privacyUrl);
		});
		_agreeTerms = callback;
		// Without a callback the button reads OK, with one it reads Agree.
		if(callback == null)
			okButtonLabelLocalize.key = "txt_ui_ok";
		else
			okButtonLabelLocalize.key = "txt_ui_agree";
	}

	public static void show(UIRoot uiRoot, System.Action callback=null)  
	{
		GameObject resource = MonoSingleton<ResourceManager>.instance.loadGuiPrefab("dormenia_terms");
		GameObject instance = NGUITools.AddChild(uiRoot.gameObject,  resource);
		Four33Terms terms = instance.GetComponent<Four33Terms>();
		terms.openWebView("http://game-terms.example/webview/terms/service.aspx", "http://game-terms.example/webview/terms/privacy.aspx", callback);
	}

	void doPopupAgreed()
	{
		string msg = null;
		// Agreement is saved and the toast, dated yyyy/MM/dd, shown only on the first close; the
		// callback runs either way.
		if(!Settings.isTermsAgreed()) {
			Settings.setTermsAgreed();
			
			msg = string.Format(L10n.getText("txt_msg_setting_permission_push"), DateTime.Now.ToString("yyyy/MM/dd"));
		}

		if(!string.IsNullOrEmpty(msg)) {
			AndroidToast.ShowToastNotification(msg);
			if(_agreeTerms != null)
				_agreeTerms();
		}
		else {
			if(_agreeTerms != null)
				_agreeTerms();
		}
	}
}
}
