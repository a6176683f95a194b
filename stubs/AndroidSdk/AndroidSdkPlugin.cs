// Stand-in for the device's Java SDK plugin (ads, purchases, analytics) that the game calls through AndroidJavaClass.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public class AndroidSdkPlugin : IJavaClass
{
	// the object that receives the SDK's messages (UnitySendMessage)
	public string receiverObjectName = "UnityCallSDK";

	// every U3dCallIOS call: the function id
	public readonly List<string> calls = new List<string>();

	// every progress/analytics call: the event name
	public readonly List<string> progress = new List<string>();

	public object CallStatic(string method, object[] args)
	{
		switch (method) {
		case "U3dCallIOS":
			Show((string)args[0]);
			return null;
		case "U3dCallIOSBackString":
			return IsRewardedVideo((string)args[0]) ? "1" : "0";
		case "getAndRe":
			// ads other than rewarded videos are never available here
			string id = (string)args[0];
			string state = IsRewardedVideo(id) ? "1" : "0";
			Send("ThreadGetState", "{\"id\":\"" + id + "\",\"state\":\"" + state + "\",\"timeInterval\":\"0\",\"act\":\"0\"}");
			return string.Empty;
		case "getGameProgress":
		case "getGameProgressZYSDK":
			progress.Add((string)args[0]);
			return null;
		}
		throw new MissingMethodException("java.lang.NoSuchMethodError: " + method);
	}

	private void Show(string id)
	{
		calls.Add(id);
		if (IsRewardedVideo(id)) {
			// the video was watched to its end
			Send("SDKCallU3D", id + "|0");
		}
	}

	private void Send(string message, string value)
	{
		Engine.Post(() => {
			GameObject receiver = GameObject.Find(receiverObjectName);
			if (receiver != null) {
				receiver.SendMessage(message, value);
			}
		});
	}

	private static bool IsRewardedVideo(string id)
	{
		int n;
		return int.TryParse(id, out n) && n >= 50 && n <= 56;
	}
}
