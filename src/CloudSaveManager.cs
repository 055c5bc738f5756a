/*
 * Connects to Google Play Games and stores or fetches a saved-game snapshot, reporting the results
 * through static events. Login and Logout toggle the connection, and Save and Load act only while
 * connected. Loading takes two steps: the list of saves is requested, then the first entry is
 * loaded by title, and the loaded snapshot is reported through ActionGameLoadSuccess. Handlers for
 * connection results, loaded snapshots and conflicts are attached only while the component is
 * enabled.
 */
using UnityEngine;
using System.Collections;
using System;

public class CloudSaveManager : VelmeFen.Singleton<CloudSaveManager>
{

    /// <summary>
    /// Each event starts with an empty handler, so it can be raised without a null check.
    /// </summary>
    public static event Action<bool> ActionLogin = delegate(bool a) {
	};

    public static event Action<string, string, long> ActionGameLoadSuccess = delegate(string a, string b, long c) {
	};

    public static event Action ActionGameLoadFail = delegate() {
	};

    public static event Action ActionGameLoadEmpty = delegate() {
	};

	public Texture2D TextureIcon;

	/// <summary>
	/// Every save passes this same snapshot name.
	/// </summary>
	const string DATA_NAME = "Day7GamesSaveFile";
	const string DATE_TIME = "DateTime";
	const string CURRENT_TICKS = "CurrentTicks";
	const string DATA = "Data";

	bool _isInit = false;

	public bool IsLogin(){
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			return true;
		}
		return false;
	}

	public void Login(){

		Debug.Log ("Login");

		if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED) {
			GooglePlayConnection.Instance.Connect();

		} else {
			Debug.Log ("GooglePlayConnection.State : " + GooglePlayConnection.State);
		}
	}

	public void Logout(){
		
		Debug.Log ("Logout");

		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			GooglePlayConnection.Instance.Disconnect ();

		} else {
			Debug.Log ("GooglePlayConnection.State : " + GooglePlayConnection.State);
		}
	}

	const bool LOG = true;

	public void Save(string saveData){

		Debug.Log ("Save DataLength : " + saveData.Length);

		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			StartCoroutine(MakeScreenshotAndSaveGameData(saveData));
		} else {
			Debug.Log ("GooglePlayConnection.State : " + GooglePlayConnection.State);
		}
	}

	public void Load(){
		Debug.Log ("Loading saved games..");

		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
			GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames();

		} else {
			Debug.Log ("GooglePlayConnection.State : " + GooglePlayConnection.State);
		}
	}
	void OnEnable() {
		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResult;

		GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
	}

	void OnDisable() {
		GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionResultReceived -= OnConnectionResult;

		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
	}

	void OnPlayerDisconnected() {
		Debug.Log ("OnPlayerDisconnected");
	}

	void OnPlayerConnected() {
		Debug.Log ("OnPlayerConnected");
	}

	/// <summary>
	/// The success or failure of each connection attempt is forwarded to ActionLogin.
	/// </summary>
	void OnConnectionResult(GooglePlayConnectionResult result) {
		
		ActionLogin (result.IsSuccess);
		
		Debug.Log ("ConnectionResul:  " + result.code);
	}

	void ActionGameSaveResult(GP_SpanshotLoadResult result) {
		// One-shot handler: it removes itself, having been added just before each save request.
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
		Debug.Log("ActionGameSaveResult: " + result.Message);
	}

	void ActionGameSaveLoaded(GP_SpanshotLoadResult result) {

		if (result.IsSucceeded) {
			// Reports the snapshot's string data, its description, which Save fills with the
			// formatted local time, and its last-modified timestamp.
			ActionGameLoadSuccess (result.Snapshot.stringData, result.Snapshot.meta.Description, result.Snapshot.meta.LastModifiedTimestamp);

		} else {
			ActionGameLoadFail ();
		}
		Debug.Log("ActionGameSaveLoaded: " + result.Message);
	}

	void ActionAvailableGameSavesLoaded(GooglePlayResult res) {
		
		// Removed at once, so the handler added by Load runs once per request.
		GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;
		
		if(res.IsSucceeded) {
			
			if(GooglePlaySavedGamesManager.Instance.AvailableGameSaves.Count > 0) {				
				// Only the first save in the list is loaded, and its result arrives in
				// ActionGameSaveLoaded.
				GP_SnapshotMeta availableGameSave = GooglePlaySavedGamesManager.Instance.AvailableGameSaves[0];
				
				GooglePlaySavedGamesManager.Instance.LoadSpanshotByName(availableGameSave.Title);
			} else {
				ActionGameLoadEmpty ();
			}
		} else {
			ActionGameLoadFail ();
		}
	}

	/// <summary>
	/// Keeps whichever of the two snapshots has the later LastModifiedTimestamp; on a tie,
	/// result.Snapshot is kept.
	/// </summary>
	void ActionConflict(GP_SnapshotConflict result) {
		Debug.Log("Conflict Detected: ");

		//setting default resolv stragedy
		//we will resolv conflict using last modified gameplay
		GP_Snapshot conflictSnapshot = result.Snapshot; 
		
		GP_Snapshot serverSnaphot = result.ConflictingSnapshot;
		
		GP_Snapshot resolvedSnapshot = conflictSnapshot;
	
		
		//newest snap
		if(conflictSnapshot.meta.LastModifiedTimestamp < serverSnaphot.meta.LastModifiedTimestamp) {
			resolvedSnapshot = serverSnaphot;
		}

		result.Resolve(resolvedSnapshot);
	}

	IEnumerator MakeScreenshotAndSaveGameData(string saveData){
		// The save request is made at the end of the current frame.
		yield return new WaitForEndOfFrame();

		// The description is the local time as month/day/year with a 24-hour hour, and the local
		// tick count is passed alongside it.
		string dateTime = System.DateTime.Now.ToString("MM/dd/yyyy H:mm:ss");
		long currentTime = System.DateTime.Now.Ticks;

		GooglePlaySavedGamesManager.ActionGameSaveResult += this.ActionGameSaveResult;

		GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(DATA_NAME, dateTime, TextureIcon ,saveData, currentTime);	
	}		



}
