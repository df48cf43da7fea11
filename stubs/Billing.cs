// Stand-in for the app store's billing, which can't be had here: every purchase answers unpaid.
// Only a test's own call (answersPaid is visible to the tests alone) makes it answer paid.
using UnityEngine;

namespace Billing {
	public static class Store {
		internal static bool answersPaid;

		// Buys the product; true when it was paid.
		public static bool purchase(string productId) {
			Debug.Log("Store: purchase " + productId + " answered " + (answersPaid ? "paid" : "unpaid"));
			return answersPaid;
		}
	}
}
