// Stand-in for the publisher's ad bridge: a banner is only said to be shown.
using System;
using UnityEngine;

public static class OSHookBridge {
	public static void TryToShowBanner() {
		Console.WriteLine("banner shown");
	}

	public static string GetProductName() {
		return Application.productName;
	}
}
