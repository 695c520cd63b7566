/*
 * Runs a two-player match over Game Center peer messaging. A found match starts the SendID
 * coroutine, which waits for a connected peer and keeps sending this player's ID until the peer
 * answers with an OK carrying its alias. It then picks the server or player role by comparing the
 * two IDs and broadcasts "connected". After that, Send methods turn game data into strings sent to
 * all peers, and the matching Receive methods on the other device parse them. The data is passed
 * on through Messenger broadcasts, GameObject messages or the shared Interface component.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;		// For GameCenter stuff
using System.Globalization;


// Handles communications with server and server message passing and so on.
public class Comms : MonoBehaviour 
{
	public int	 playerCount;
	/// <summary>
	/// A progress indicator: it alternates "+" and "-" on each 0.25 s poll, then shows "OK" on
	/// connection or "Failed" when the ID exchange runs out.
	/// </summary>
	public string HiText = string.Empty;
	public string InfoText = "Start";
	public string OpponentAlias = "Opponent";
	public float ServerError;
	
	
	public bool CommBusy;
	public bool AttemptingToStartServer;
	public bool IAmServer;
	public bool IAmPlayer;
	public bool Multiplayer;
	public bool AttemptingToConnect;
	public bool FailedToConnect;
	
	Interface	GCinterface;	
	
	
	// GameCenter global variables
	public string MyPlayerAlias;
	public string MyPlayerID;
	public string OpponentPlayerID;
	
	
	public bool ReceivedGoMessage;
	public bool GameRunning;
	
	
	void Awake()
	{
		// An object tagged Interface must exist when Awake runs; ReceiveGameUpdate writes opponent
		// data into this component.
		GameObject InterfaceObject = GameObject.FindWithTag ("Interface");
		GCinterface = (Interface)InterfaceObject.GetComponent(typeof(Interface));
		
		CommBusy = false;
		AttemptingToStartServer = false;
		IAmServer = false;
		IAmPlayer = false;
		AttemptingToConnect = false;
		FailedToConnect = false;
		
		DontDestroyOnLoad(this);	
	}
	
	void Start()
	{
	}
	
	void OnDisable()
	{
		Debug.Log("Comms Disable!");
	}
	
	public void StartGameCenterMatch( int min,int max, uint _group, uint _attributes)
	{
		Debug.Log(string.Format("MATCHMAKER!: {0:x8} , {1:x8}",_group, _attributes));
		// Caches this player's ID and alias before the matchmaker opens, so SendID and SendOK have
		// them; the filter values are only logged, as eight hex digits.
		MyPlayerID = GameCenterBinding.playerIdentifier();
		MyPlayerAlias = GameCenterBinding.playerAlias();
		GameCenterMultiplayerBinding.showMatchmakerWithFilters(min, max,_group,_attributes);				
		CommBusy=false;
		AttemptingToStartServer = false;
		IAmServer = false;
		IAmPlayer = false;
		AttemptingToConnect = false;
		FailedToConnect = false;
	}
	
	
	public void Disconnect()
	{ 
		DisconnectOpponent();
	}
	
	void Update()
	{		
	}
	
	
	void StartSendIDCoRoutine()
	{
		// Setting GameRunning first makes matchmakerFoundMatch ignore further match notifications
		// while the handshake runs; within this class only a failed SendID clears it.
		GameRunning = true;
		StartCoroutine("SendID");
	}
	
	
	IEnumerator SendID()
	{
		Console.Out("Start Co Routine");
		MyPlayerID = GameCenterBinding.playerIdentifier();
		ReceivedGoMessage = false;
		
		yield return new WaitForSeconds(1.0f);
		OpponentPlayerID = string.Empty;
		
		int numplayers=0;
		string id = string.Empty;
		// Polls the connected peer list every 0.25 s until it is non-empty; if several peers are
		// listed, the last one is kept.
		while(id==string.Empty)
		{
			string s = string.Empty;
			string[] players;
			
			players = GameCenterMultiplayerBinding.getAllConnectedPlayerIds();
			
			numplayers=players.Length;
			s = "numplayers got  " + numplayers + " " + MyPlayerID + " ---- ";
			foreach(string st in players)
			{
				s+=st;
				id = st;
			}
			InfoText = s;
			HiText = "+";
			yield return new WaitForSeconds(0.25f);

			HiText = "-";
		}
		OpponentPlayerID = id;	// Game Center's id of the peer; its own ReceiveID may come after its OK
		
		HiText = string.Empty;
		
		int count = 200; 		// Try up to 200 times or about 1 minute.
		Console.Out("SendMyID Start.");
		// Resends the ID every 0.25 s; the peer's ReceiveID replies through SendOK, and ReceiveOK
		// sets ReceivedGoMessage, which ends the loop.
		while( !ReceivedGoMessage && (count>0) )
		{
			InfoText = "Send id " + count;
			SendMyID(MyPlayerID);
			HiText = "+";
			yield return new WaitForSeconds(0.25f);
			HiText = "-";
			count--;
		}		
		Console.Out("SendMyID END.");
		
	
		if( count <=0)
		{
			// Clearing GameRunning lets a later matchmakerFoundMatch start the handshake again.
			Console.Out("SendID Failed.");
			HiText ="Failed";
			GameRunning = false;
		}
		else
		{
			
		
		Console.Out("Finished Co Routine" );
		Console.Out("My ID " + MyPlayerID); 
		Console.Out("Opp ID "+ OpponentPlayerID);
		
		InviteBodge();
		}
	}
	
	public void SendTest()
	{
		Console.Out("Sending Test");
		
		MyPlayerID = GameCenterBinding.playerIdentifier();
		
		GameCenterMultiplayerBinding.sendMessageToAllPeers("Comms", "SendTestReceive", MyPlayerID, true );
	}
	
	public void SendTestReceive( string data)
	{
		Console.Out("Sending Test Received :" + data);		
	}

	void SendMyID( string playerId)
	{
		// The text goes to the peer's Comms object and is handled there by the Receive method
		// named in the second argument; true requests reliable delivery.
		GameCenterMultiplayerBinding.sendMessageToAllPeers("Comms", "ReceiveID", playerId, true );
	}

	/// <summary>
	/// This is the peer side of the handshake: it records the sender's ID and replies with this
	/// player's alias. It can run many times, because the sender repeats until it gets an OK.
	/// </summary>
	void ReceiveID( string _param)
	{
		Console.Out("ReceiveID:" + _param);
		OpponentPlayerID = _param;
		SendOK();
	}
	
	void SendOK()
	{
			Console.Out("SendOK");
		GameCenterMultiplayerBinding.sendMessageToAllPeers("Comms", "ReceiveOK", MyPlayerAlias , true );
	}
	
	/// <summary>
	/// Ends the local SendID loop and takes the peer's alias as the opponent name.
	/// </summary>
	void ReceiveOK( string _param)
	{
		Console.Out("ReceiveOK:" + _param);
		ReceivedGoMessage = true;
		OpponentAlias = _param;
	}

	public void SendPlayerID( string _id)
	{
		string[] optionalParams = new string[1];
		optionalParams[0]=OpponentPlayerID;
		
		Debug.Log("SendPlayerID:" + _id);
		GameCenterMultiplayerBinding.sendMessageToAllPeers("Comms", "ReceivePlayerID", _id, true );
	}
	
	/// <summary>
	/// Takes the opponent ID straight from the message and settles the roles at once through
	/// InviteBodge, without the SendID exchange.
	/// </summary>
	public void ReceivePlayerID( string _param)
	{
		Debug.Log("ReceivePlayerID:" + _param);

		OpponentPlayerID = _param;
		
		InviteBodge();
	}
	
	public void SendRequestID()
	{
		Debug.Log("SendRequestID:");
		GameCenterMultiplayerBinding.sendMessageToAllPeers("Comms", "ReceiveIDRequest", MyPlayerID, true );
	}
	
	public void ReceiveIDRequest( string SentId)
	{
		Debug.Log("ReceiveIDRequest");
	}
	
	public void SendTrack( string _param , int _laps)
	{
		string[] optionalParams = new string[1];
		optionalParams[0]=OpponentPlayerID;	
		
		// The lap count is prepended as digits, e.g. 3 laps and "oval" give "3oval"; the receiver
		// broadcasts the whole string as "opponenttrack", so listeners must split it.
		string send = _laps+_param;
		Debug.Log("SendTrack:" + send);
		GameCenterMultiplayerBinding.sendMessageToAllPeers("Comms", "ReceiveTrack", send, true );
	}
	
	public void ReceiveTrack( string _param)
	{
		Debug.Log("ReceiveTrack:" + _param);
		
		Messenger<string>.Broadcast("opponenttrack",_param);
	}
	
	
	public void SendMessageToOpponent(string _message, string _param)
	{
		string sendtext = _message + "=" +_param ;
		string[] optionalParams = new string[1];
		optionalParams[0]=OpponentPlayerID;	

		GameCenterMultiplayerBinding.sendMessageToAllPeers("Comms", "ReceiveMessageFromOpponent", sendtext, true  );
	}
	
	/// <summary>
	/// Expects "name=value": the name becomes the Messenger event and the value its argument, e.g.
	/// "lap=2" broadcasts "lap" with "2". Any other piece count is logged and the message is
	/// dropped.
	/// </summary>
	public void ReceiveMessageFromOpponent( string _param)
	{
		ArrayList result = new ArrayList();  

		result = TextScanner.Scan("%s=%s", _param );
		
		if(result.Count!=2)
		{
			Debug.Log ("Receive Error," + result.Count + " ," + result[0].ToString());
			return ;
		}

		Messenger<string>.Broadcast(result[0].ToString() ,result[1].ToString() );
	}
	

	
	public void  SendMessageToAll(string _message, string _param)
	{
		string sendtext = _message + "=" +_param ;

		GameCenterMultiplayerBinding.sendMessageToAllPeers("Comms", "ReceiveMessageAll", sendtext, true );
	}
	
	public void ReceiveMessageAll( string _param)
	{
		ArrayList result = new ArrayList();  

		result = TextScanner.Scan("%s=%s", _param );
		
		if(result.Count!=2)
		{
			Debug.Log ("Receive Error," + result.Count + " ," + result[0].ToString());
			return ;
		}

		Messenger<string>.Broadcast(result[0].ToString() ,result[1].ToString() );
		
	}
	
	/// <summary>
	/// Sends a bare event name, which the peer rebroadcasts with no argument.
	/// </summary>
	public void  SendMessage(string _message )
	{
		GameCenterMultiplayerBinding.sendMessageToAllPeers("Comms", "ReceiveMessage", _message, true );
	}
	
	public void ReceiveMessage( string _message)
	{
		Messenger.Broadcast(_message);
	}
	
	
	
	
	
	public void SendGameUpdate( float MyPin)
	{
		// Invariant culture writes '.' as the decimal separator on every locale, so the peer's
		// "%f,%f" scan can read it, e.g. pin 0.42 at time 12.5 gives "0.42,12.5".
		string sendtext = MyPin.ToString(CultureInfo.InvariantCulture) + "," + Time.time.ToString(CultureInfo.InvariantCulture);

		string[] optionalParams = new string[1];
		optionalParams[0]=OpponentPlayerID;	

		
		GameCenterMultiplayerBinding.sendMessageToAllPeers("Comms", "ReceiveGameUpdate", sendtext, false);		// unreliable
	}
	
	public void ReceiveGameUpdate( string _param)
	{
		ArrayList result = new ArrayList();  

		result = TextScanner.Scan("%f,%f", _param );
		
		if(result.Count!=2)
		{
			Debug.Log ("ReceiveGameUpdate Error," + _param);
			return ;
		}

		// Preserve to estimate pin velocity.
		float time  = (float)result[1];
		float value = (float)result[0];
		
		// Velocity is taken from the Last values before they are shifted below, over a gap
		// measured between the sender's own Time.time stamps, so both times come from one clock.
		float timeMinusLast = time-GCinterface.LastOpponentDataTime;
		
		
		GCinterface.LastOpponentPinVel = (value - GCinterface.LastOpponentPin )/(timeMinusLast);
		// The previous current sample moves into the Last fields and the new one becomes current;
		// TimeSinceLastUpdate restarts at zero.
		GCinterface.LastOpponentPin = GCinterface.OpponentPin;
		GCinterface.LastOpponentDataTime = GCinterface.OpponentDataTime;
		
		GCinterface.OpponentPin = value;		
		GCinterface.OpponentDataTime = time;		
		GCinterface.OpponentDataReceived = true;		
	
		GCinterface.TimeSinceLastUpdate = 0.0f;
	}
	
	public void SendDataTransform(string _gameobject, Vector3 _position, Quaternion _rotation)
	{
		// Sends nine comma-separated fields: the object name, position xyz, rotation xyzw and the
		// sender's time. The name must match an object name on the peer.
		string sendtext = _gameobject+","+
							_position.x.ToString(CultureInfo.InvariantCulture) +"," +
							_position.y.ToString(CultureInfo.InvariantCulture) +"," +
							_position.z.ToString(CultureInfo.InvariantCulture) +"," +
							
							_rotation.x.ToString(CultureInfo.InvariantCulture) +"," +
							_rotation.y.ToString(CultureInfo.InvariantCulture) +"," +
							_rotation.z.ToString(CultureInfo.InvariantCulture) +"," +
							_rotation.w.ToString(CultureInfo.InvariantCulture) +"," +
							Time.time.ToString(CultureInfo.InvariantCulture);

		string[] optionalParams = new string[1];
		optionalParams[0]=OpponentPlayerID;	

		
		GameCenterMultiplayerBinding.sendMessageToAllPeers("Comms", "ReceiveData", sendtext, false);		// unreliable
	 
	}
	private void ReceiveData( string s)
	{
		ArrayList result = new ArrayList();  

		result = TextScanner.Scan("%s,%f,%f,%f,%f,%f,%f,%f,%f", s );
		
		if(result.Count!=9)
		{
			Debug.Log ("Receive Error," + result.Count + " ," + result[0].ToString());
			return ;
		}
		
		// The object is looked up by the sent name on every message. Time, position and rotation
		// are delivered in that order, and an object without a handler is skipped without error.
		GameObject go = GameObject.Find(result[0].ToString());
		if (go)
		{
			Vector3 p = new Vector3((float)result[1],(float)result[2],(float)result[3]);
			Quaternion q = new Quaternion((float)result[4],(float)result[5],(float)result[6],(float)result[7]);
			float time = (float)result[8];
			
			go.SendMessage("ReceiveTime", time, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("ReceivePosition", p, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("ReceiveRotation", q, SendMessageOptions.DontRequireReceiver);
		}					
	}
	
	private void DisconnectOpponent()
	{
		Debug.Log ("Disconnect from mUltiplayer!!!!");
		// Clears the role flags and notifies listeners through "networkdisconnect".
		GameCenterMultiplayerBinding.disconnectFromMatch();
		
		IAmPlayer = false;
		IAmServer = false;
		Multiplayer = false;
		
		
		Messenger.Broadcast ("networkdisconnect");
	}

	
	void ni()
	{
		NetworkInfo();
	}
	
	void NetworkInfo()
	{
	}
	
	/* GameCenter Delegate methods:
	func matchmakerCancelled();
	func playerConnectionFailed( error:String );
	func playerDisconnected( playerId:String ); 
	func playerConnected( playerId:String );
	func playerDataLoaded( players:GKPlayer[] );
	func friendRequestControllerFinished();
	func inviteRequestWasReceived();
	func matchmakerFoundMatch( _expectedPlayerCount:NSInteger );
	*/	
	

	
	public void matchmakerCancelled()
    {
		Console.Out("CK matchmakerCancelled");
    }

	   
    public void playerConnectionFailed( string error)
    {
		Console.Out("CK playerConnectionFailed: " + error );		
    }
     
    private void playerDisconnected( string playerId )
    { 
		Console.Out("CK playerDisconnected: " + playerId);		
		// Clears only Multiplayer; the role flags keep their values until DisconnectOpponent runs.
		Multiplayer = false;
	}
	
	private void InviteBodge()
	{
		HiText = "OK";
		Console.Out("BODGE Connected!");
		Multiplayer = true;					
		if( string.Compare(OpponentPlayerID,MyPlayerID) <=0  )  // Could be ==0
		{
			Console.Out("******* I AM SERVER!!!!!!");
			IAmServer = true;			
		}
		else
		{
			Console.Out("******* I AM PLAYER!!!!!!");
			IAmPlayer = true;
		}	
		
		Messenger .Broadcast ("connected");
	}
	
	private void playerConnected(string playerId)
	{
		Console.Out("Player Connected Message!!!!!");
	}
	
	void friendRequestControllerFinished()
	{
		Debug.Log("friendRequestControllerFinished");	
	}
	
	public void inviteRequestWasReceived()
	{
		Debug.Log("inviteRequestWasReceived");		
	}
	
    private void matchmakerFoundMatch( int count)
    {
		Console.Out("CK matchmakerFoundMatch with expected player count: " + count );
		
        // This guard stops a repeated notification from starting a second SendID coroutine.
        if( !GameRunning )
		{
			StartSendIDCoRoutine();
		}
    }
    private void playerDataLoaded( List<GameCenterPlayer> players)
    {
        Console.Out("CK PlayerDataLoadedEventHandler received player data : " + players.Count);
        // Takes the first loaded player's alias; ReceiveOK may later overwrite it with the alias
        // the peer sends.
        if (players.Count > 0 )
            OpponentAlias = players[0].alias;                 
    }

}
