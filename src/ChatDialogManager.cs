/*
 * Sends chat messages over the socket connection and shows the last received message in a single
 * label. The type and nickname chosen by OnClickAll or OnClickSpecial go into every outgoing
 * message until they are changed. GetMessage and GetWhisperMessage read JSON whose args entry
 * holds the text.
 */
using UnityEngine;
using System.Collections.Generic;
using SocketIO;

public class ChatDialogManager : Singleton<ChatDialogManager>
{
	public UIInput chatInput;
	public UILabel received;

	private string type = "all";
	private string nickname = string.Empty;

	void Start()
	{
		type = "all";
		nickname = SecurityPlayerPrefs.GetString("user_nick", string.Empty);
	}

	public void EmitMessage()
	{
		// The outgoing JSON has type, to_nickname and message keys and is emitted as the chat
		// event; the input is cleared after sending.
		Dictionary<string, object> sendDict = new Dictionary<string, object>();
		sendDict.Add("type", type); 
		sendDict.Add("to_nickname", nickname);
		sendDict.Add("message", chatInput.value);
		string message = JsonManager.Write(sendDict);
		NetworkManager.Instance.Emit("chat", message);
		chatInput.value = string.Empty;
	}

	public void GetMessage(string message)
	{
		Debug.Log("GetMessage.message : " + message);
		Dictionary<string, object> msgDict = JsonManager.Read(message);
		// Only the first arg is shown, in white, replacing any earlier text.
		string[] argsList = msgDict["args"] as string[];
		this.received.text = argsList[0];
		this.received.color = Color.white;
	}

	public void GetWhisperMessage(string message)
	{
		Dictionary<string, object> msgDict = JsonManager.Read(message);
		string[][] argsList = msgDict["args"] as string[][];
		// Whisper args are pairs of sender and text, shown in green until the next normal message.
		received.text = argsList[0][0] + " : " + argsList[0][1];
		received.color = Color.green;
	}

	public void OnClickAll()
	{
		// In all mode, to_nickname is the user's own saved nickname.
		type = "all";
		nickname = SecurityPlayerPrefs.GetString("user_nick", string.Empty);
		Debug.Log("OnClickAll : " + type);
	}
	public void OnClickSpecial()
	{
		type = "whisper";
		nickname = "sample_player";
		Debug.Log("OnClickSpecial");
	}
}
