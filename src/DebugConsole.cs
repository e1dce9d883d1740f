/*
 * Keeps a single debug console alive across scene loads; the first instance becomes the static
 * instance, and any later copy destroys itself. Commands are stored in a dictionary from name to
 * callback. ExecuteCommand echoes the input, then calls the callback for the first word and passes
 * it every word as an argument. The key or the Open/Close methods switch between the console view
 * and the open button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class DebugConsole : MonoBehaviour {

	public static DebugConsole instance;
	
	public KeyCode keyCode = KeyCode.F1;
	
	public Transform openButton;
	public Transform consoleView;
	public Transform output;
	public Transform input;
	
	private Text outputText;
	private Dictionary<string, Action<object[]>> commandList;
	
	void Awake () {
		// The early return keeps a duplicate from registering commands or subscribing to log
		// messages.
		if(!instance){
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			DestroyObject(gameObject);
			return;
		}

		if(output)
			outputText = output.GetComponent<Text>();
		commandList = new Dictionary<string, Action<object[]>>();
		RegisterCommand("help", ParseCommands);
		RegisterCommand("clear", ClearConsole);
		ClearConsole();
		Application.logMessageReceived += SaveLog;
	}

	void SaveLog(string logString, string stackTrace, LogType type)
	{
	}
	
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyUp(keyCode)) {
			ToggleConsole();
		} 
	}
	
	public void ToggleConsole() {
		// The view's own active state decides which way the toggle goes.
		if(consoleView.gameObject.activeSelf) {
			CloseConsole();
		} else {
			OpenConsole();
		}
	}
	
	public void OpenConsole() {
		consoleView.gameObject.SetActive(true);
		openButton.gameObject.SetActive(false);
	}
	
	public void CloseConsole() {
		consoleView.gameObject.SetActive(false);
		openButton.gameObject.SetActive(true);
	}
	
	public void RegisterCommand(string command, Action<object[]> callback) {
		// Registering an existing name replaces its callback instead of throwing.
		if(commandList.ContainsKey(command))
			commandList.Remove(command);
		commandList.Add(command, callback);
	}
	
	public void UnregisterCommand(string command) {
		commandList.Remove(command);
	}
	
	public void ExecuteCommand(InputField _input) {
		string command = _input.text;
		// Split() with no arguments splits on whitespace; for example, "help me" gives
		// ["help","me"], and the callback receives the whole array, including the command word.
		string[] commands = command.Split();
		// Empty input returns without echoing or clearing the field.
		if(string.IsNullOrEmpty(command) || commands.Length < 0) return;
		_input.text = string.Empty;
		WriteToConsole("> " + command);
		
		if(!commandList.ContainsKey(commands[0])) {
			WriteToConsole("Command (" + commands[0] + ") not found");
			return;
		}
		Action<object[]> callback = commandList[commands[0]];
		callback(commands);
		
		_input.text = string.Empty;
	}
	
	public void WriteToConsole(string txt) {
		// Writes are dropped when no output Text was found.
		if(outputText)
			outputText.text += "\n" + txt;
	}
	
	public void ClearConsole(params object[] args) {
		outputText.text = string.Empty;
		WriteToConsole("- Debug Console - ");
		WriteToConsole("Type 'help' to view all commands");
	}
	
	public void ParseCommands(params object[] args) {
		// The count includes the built-in "help" and "clear".
		WriteToConsole(commandList.Count + " commands found:");
		foreach (KeyValuePair<string, Action<object[]>> pair in commandList)
			WriteToConsole("- " + pair.Key);
	}
	
}
