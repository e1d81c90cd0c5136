/*
 * Share opens the Facebook share page in the browser, with the store listing address escaped into
 * its u parameter.
 */
using UnityEngine;

public class FacebookButton : MonoBehaviour {

	string appStoreLink = "https://play.google.com/store/apps/details?id=com.ixtedor.truepoll";

	public void Share() {
		string url = "https://www.facebook.com/sharer/sharer.php?u=" + System.Uri.EscapeUriString(appStoreLink);
		Application.OpenURL(url);
	}
}
