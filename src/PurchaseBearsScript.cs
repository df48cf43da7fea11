using UnityEngine;
using UnityEngine.UI;
using Billing;

public class PurchaseBearsScript : MonoBehaviour {

	// Buys the bear through the store, its unlock key being the product. Paid or not, the play
	// button that animateTitle disabled works again and the lock is white again.
	public void purchaseBear(int bear) {
		UIManager uiManager = GetComponent<UIManager> ();
		string unlockKey = UIManager.bearUnlockKeys [bear];
		if (Store.purchase (unlockKey)) {
			PlayerPrefs.SetInt (unlockKey, 1);
			uiManager.activateBear (bear);
		}
		uiManager.lockTextObject.transform.parent.gameObject.GetComponent<Button> ().enabled = true;
		uiManager.lockTextObject.GetComponentInChildren<Image> ().color = new Color (1f, 1f, 1f);
	}
}
