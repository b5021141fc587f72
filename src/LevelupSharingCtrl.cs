/*
 * Routes clicks on the level-up buttons, by GameObject name, to the LevelUpEffectCtrl two levels
 * up, or closes the popup.
 */
using UnityEngine;

public class LevelupSharingCtrl : MonoBehaviour
{
	void Start()
	{

	}

	void OnClick()
	{
		switch(name)
		{
		case "CloseBtnTexture":
			// Destroys the whole level-up object, not just the button row.
			Destroy(transform.parent.parent.gameObject);
			break;
		case "TwitterBtnTexture":
			transform.parent.parent.GetComponent<LevelUpEffectCtrl>().OnSharingSelection("twitter");
			break;
		case "FacebookBtnTexture":
			transform.parent.parent.GetComponent<LevelUpEffectCtrl>().OnSharingSelection("fb");
			break;
		case "WhatsAppBtnTexture":
			transform.parent.parent.GetComponent<LevelUpEffectCtrl>().OnSharingSelection("whatsapp");
			break;
		};
	}
}
