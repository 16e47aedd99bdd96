/*
 * Runs one match scene: it builds the board and players, runs a countdown, times each round, and
 * settles deaths, round wins and the end of the match. Start schedules LaunchGame, which places
 * walls, blocks and players in random spawns. OnLevelReady then starts a four-second countdown,
 * and its end calls StartLevel to hand over control. Update and OnPlayerDied both lead into
 * StopRound, which takes the winner from the player elements still registered in the virtual map
 * and either ends the match or reloads the level scene. m_gameState is the shared phase flag read
 * by Update, OnGUI and the public Is* properties, and many steps are chained through Invoke and
 * SendMessage.
 */
using System;
using System.Collections;
using UnityEngine;

public class MapManager : VirtualMapManager {

	/// <summary>
	/// The phase normally moves Loading, CountDown, Playing, then RoundOver, or GameOver once a
	/// player reaches the round count.
	/// </summary>
	public enum EGameState { Loading, CountDown, Playing, RoundOver, GameOver }
	public GameObject 		m_Camera;
	private EGameState 		m_gameState = EGameState.Loading;

	public Transform[] 		m_PlayerSpawns;
	public int 				m_BoardWidth;
	public int 				m_BoardDepth;
	public float 			m_ElementSize;
	
	public GameObject 		m_PlayerPrefab;
	public GameObject 		m_PlayerHUDPrefab;
	public GameObject 		m_WallPrefab;
	public GameObject 		m_BlockPrefab;
	
	public Texture[] 		m_CountDownTextures;
	public AudioClip 		m_CountDownSound;
	/// <summary>
	/// Seconds left in the countdown; StartCountDown overwrites it, Update drains it, and it also
	/// sets the delay before StartLevel.
	/// </summary>
	public float 			m_countDownTime = 5;
	/// <summary>
	/// Base time scale; OnPlayerDied sets Time.timeScale to multiples of it and StopRound restores
	/// it.
	/// </summary>
	public float 			m_TimeScale = 1;

	public float 			m_RoundTime = 150;
	/// <summary>
	/// Counts down from m_RoundTime while Playing; RoundTime exposes this remaining value.
	/// </summary>
	public float 			m_currentRoundTime = 0;
	
	private String			m_namePlayerGameWinner;

	public AudioClip 		m_GameOverSfx;
	public AudioClip 		m_RoundOverSfx;
	public AudioClip 		m_GoodGameSfx;
	public AudioClip 		m_BadGameSfx;

	private static MapManager s_Instance = null;
	/// <summary>
	/// Pool of spawn indexes not yet given to a player, rebuilt in CreateMapElements.
	/// </summary>
	private ArrayList		m_PlayerSpawnsRandom = new ArrayList();

	/// <summary>
	/// Finds the scene's MapManager on first access and caches it; if none exists it logs and
	/// returns null.
	/// </summary>
	public static MapManager Instance {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof (MapManager)) as MapManager;
                if (s_Instance  == null)
                    Debug.Log ("Could not locate an MapManager object. You have to have exactly one MapManager in the scene.");
            }
            return s_Instance;
        }
    }

	public float RoundTime {
		get {
			return m_currentRoundTime;
		}
	}
	
	public bool IsRoundOver {
		get {
			return m_gameState == EGameState.RoundOver;
		}
	}
	
	public bool IsLoading {
		get {
			return m_gameState == EGameState.Loading;
		}
	}
	
	public bool IsGameOver {
		get {
			return m_gameState == EGameState.GameOver;
		}
	}

	public bool IsPlaying {
		get {
			return m_gameState == EGameState.Playing;
		}
	}

	public String NamePlayerGameWinner {
		get {
			return m_namePlayerGameWinner;
		}
	}

	void Start() {
		// Each named object must exist in the scene with the named clip, since the lookups are
		// used without null checks.
		GameObject goPalmTree = GameObject.Find("PalmTree1_0");
		goPalmTree.GetComponentInChildren<Animation>()["3DO_DEC_PalmTree1_0"].speed = 0.6f;
		goPalmTree = GameObject.Find("PalmTree1_1");
		goPalmTree.GetComponentInChildren<Animation>()["3DO_DEC_PalmTree1_0"].speed = 0.5f;
		goPalmTree = GameObject.Find("PalmTree1_2");
		goPalmTree.GetComponentInChildren<Animation>()["3DO_DEC_PalmTree1_0"].speed = 0.7f;
		goPalmTree = GameObject.Find("PalmTree1_3");
		goPalmTree.GetComponentInChildren<Animation>()["3DO_DEC_PalmTree1_0"].speed = 0.4f;
		goPalmTree = GameObject.Find("PalmTree2_0");
		goPalmTree.GetComponentInChildren<Animation>()["3DO_DEC_PalmTree2_0"].speed = 0.6f;
		goPalmTree = GameObject.Find("PalmTree2_1");
		goPalmTree.GetComponentInChildren<Animation>()["3DO_DEC_PalmTree2_0"].speed = 0.4f;
		goPalmTree = GameObject.Find("PalmTree2_2");
		goPalmTree.GetComponentInChildren<Animation>()["3DO_DEC_PalmTree2_0"].speed = 0.3f;

		Time.timeScale = m_TimeScale;

		// Building waits 0.1 seconds of scaled time instead of running inside Start.
		Invoke("LaunchGame", 0.1f);
	}

	void Update() {
		if (m_gameState == EGameState.CountDown) {
			m_countDownTime -= Time.deltaTime;
			// Clamping at zero keeps the texture index in OnGUI from going negative.
			if (m_countDownTime < 0) {
				m_countDownTime = 0;
			}
		}
		if (m_gameState == EGameState.Playing) {
			m_currentRoundTime -= Time.deltaTime;
			if (m_currentRoundTime < 0) {
				m_gameState = EGameState.RoundOver;
				// Cancels any StopRound already queued by OnPlayerDied so the round is not stopped
				// twice.
				CancelInvoke("StopRound");
				StopRound();
			}
		}
	}

	void OnGUI() {
		if (m_gameState == EGameState.CountDown) {
			Vector3 pos = Vector3.zero;
			Quaternion quat = Quaternion.identity;
			// Scales a 1024 by 780 reference layout to the real screen size.
			Vector3 scale = new Vector3(Screen.width / 1024.0f, Screen.height / 780.0f, 1);
			GUI.matrix = Matrix4x4.TRS(pos, quat, scale);
			// Example: 2.7 seconds left floors to index 2; a value above the last index is capped
			// to the last texture.
			int iTexture = Mathf.Min(Mathf.FloorToInt(m_countDownTime), (m_CountDownTextures.Length -1));
			Texture texture = m_CountDownTextures[iTexture];
			// Centers the texture horizontally on x 512 with its bottom edge at y 450 in reference
			// units.
			Rect rectCountDown = new Rect(1024 / 2 - texture.width / 2, 450 - texture.height, 
				texture.width, texture.height);
			GUI.DrawTexture(rectCountDown, texture);
		}
	}

	void InstantiatePlayer(PlayerInfo player, int iPlayerIndex) {
		GameObject goPlayer = Instantiate(m_PlayerPrefab,
			m_PlayerSpawns[iPlayerIndex].position,
			m_PlayerSpawns[iPlayerIndex].rotation) as GameObject;
		goPlayer.SendMessage("SetBandanaColor", player.Color);
		player.GOPlayer = goPlayer;
		// Registration lets round logic count living players through the virtual map.
		AddVirtualMapElement(VirtualMapElement.Player, goPlayer);
	}

	void LaunchGame() {
		SendMessage("CreateDiseaser");
		CreateMapElements();
		m_Camera.active = true;
		Camera.mainCamera.GetComponent<AudioListener>().enabled = true;
	}

	void OnPlayerSuicide(String suicidePlayerName)
	{
		PlayerManager.Instance.FindPlayer(suicidePlayerName).IsDead = true;
		PlayerManager.Instance.FindPlayer(suicidePlayerName).DeathCount += 1;
	}

	void OnPlayerKilled(String diedPlayerName, String killerPlayerName)
	{
		PlayerManager.Instance.FindPlayer(diedPlayerName).IsDead = true;
		PlayerManager.Instance.FindPlayer(diedPlayerName).DeathCount += 1;
		PlayerManager.Instance.FindPlayer(killerPlayerName).KillCount += 1;
	}

	void OnPlayerWinRound(String winnerName, int numVictory)
	{
		PlayerManager.Instance.FindPlayer(winnerName).VictoryCount = numVictory;
	}

	void CreateMapElements() {
		// Integer Random.Range excludes its maximum, so the pattern is 0 to 3.
		int iPattern = UnityEngine.Random.Range(0, 4); 
		InstantiateMapElements(iPattern);
		int iListSpawnSize = PlayerManager.Instance.Players.Length;
		// The pool always holds at least four indexes; with two players it is {0,1,2,3}.
		if (iListSpawnSize < 4) {
			iListSpawnSize = 4;
		}
		int iList = 0;
		m_PlayerSpawnsRandom.Clear();
		for (; iList<iListSpawnSize; iList++) {
			m_PlayerSpawnsRandom.Add(iList);
		}
		foreach(PlayerInfo player in PlayerManager.Instance.Players) {
			// The drawn index is removed, so no two players share a spawn.
			int iRank = UnityEngine.Random.Range(0, (m_PlayerSpawnsRandom.Count-1));
			int iTempoSpawn = (int)m_PlayerSpawnsRandom[iRank];
			m_PlayerSpawnsRandom.RemoveAt(iRank);
			InstantiatePlayer(player, iTempoSpawn);
		}
		// Called after every player object exists, because OnLevelReady uses each GOPlayer.
		OnLevelReady();
	}
	
	void InstantiateMapElements(int iPattern) {
		GameObject goElement = null;
		WallInstanciationPattern wallScript = GetComponent<WallInstanciationPattern>();
		int iSpawnPos = 0;
		// Four or fewer players use spawn pattern 0, five or six use 1, and more use 2.
		int iPlayerCount = PlayerManager.Instance.Players.Length;
		if (iPlayerCount <= 4) {
			iSpawnPos = 0;
		}
		else if (iPlayerCount <= 6) {
			iSpawnPos = 1;
		}
		else {
			iSpawnPos = 2;
		}
		for (int iCoordX=0; iCoordX<=(m_BoardWidth-1); ++iCoordX)
		{
			for(int iCoordY=1; iCoordY<=(m_BoardDepth); ++iCoordY)
			{
				// Rows are read at iCoordY-1 because that loop starts at 1; a positive wall value
				// places a wall.
				if (wallScript.m_BoardPatterns[iPattern][iCoordY-1][iCoordX] > 0) {
					// Example: element size 1, iCoordX 2, iCoordY 1 gives (x-2.5, 0, z+0.5), so
					// columns run toward negative x.
					Vector3 vecPos = new Vector3(transform.position.x - (m_ElementSize*iCoordX) - 0.5f, 0, 
							transform.position.z + (m_ElementSize * (iCoordY)) - 0.5f);
					goElement = Instantiate(m_WallPrefab, vecPos, 
							m_WallPrefab.transform.rotation) as GameObject;
					AddVirtualMapElement(VirtualMapElement.Wall, goElement);
				}
				else if (wallScript.m_SpawnsPatterns[iSpawnPos][iCoordY-1][iCoordX] <= 0) {
					Vector3 vecPos = new Vector3(transform.position.x - (m_ElementSize*iCoordX) - 0.5f, 0, 
							transform.position.z + (m_ElementSize * (iCoordY)) - 0.5f);
					goElement = Instantiate(m_BlockPrefab, vecPos, 
							m_BlockPrefab.transform.rotation) as GameObject;
					AddVirtualMapElement(VirtualMapElement.Block, goElement);
				}
			}
		}
	}

	void OnPlayerReady(NetworkPlayer netPlayer) {
	}

	void StartLevel() {
		m_gameState = EGameState.Playing;
		m_currentRoundTime = m_RoundTime;
		// Needs every player's GOPlayer set, as it touches each collider.
		DisablePlayerCollisions();
		MapLavaflowManager.Instance.StartHurryUpMgr();
	
		SendMessage("StartDiseaserMgr");
		foreach (PlayerInfo player in PlayerManager.Instance.Players) {
			if (player.IsHumanPlayer) {
				player.GOPlayer.GetComponent<PlayerController>().enabled = true;
			}
			else {
				player.GOPlayer.GetComponent<NPCScript>().enabled = true;
				player.GOPlayer.GetComponent<NPCMoveController>().enabled = true;
			}
		}
	}

	public void OnPlayerDied(GameObject goPlayer, GameObject goPlayerKiller) {
		// Removed first so the count below excludes the dead player.
		RemoveVirtualMapElement(VirtualMapElement.Player, goPlayer);

		PlayerInfo player = PlayerManager.Instance.FindPlayerByGO(goPlayer);
		// A null killer or a self-kill counts as a suicide.
		if (goPlayer == goPlayerKiller  ||
				goPlayerKiller == null)
		{
			OnPlayerSuicide(player.Name);
		}
		else
		{
			OnPlayerKilled(player.Name,
					PlayerManager.Instance.FindPlayerByGO(goPlayerKiller).Name);
		}
		
		// Kill and death stats are recorded in any phase, but round logic runs only while Playing.
		if (m_gameState != EGameState.Playing) {
			return;
		}
		// With one or no players left, StopRound runs after one second of scaled time, which is
		// about two real seconds at half scale.
		if (GetNumVirtualMapElements(VirtualMapElement.Player) <= 1) {
			CancelInvoke("StopRound");
			Invoke("StopRound", 1);
			Time.timeScale = 0.5f * m_TimeScale;
		}
		else {
			// If the last human died while two or more players remain, the rest of the round runs
			// at double speed.
			if (player.IsHumanPlayer) {
				bool isOneHumanPlayerAlive = false;
				foreach (PlayerInfo tmpPlayer in PlayerManager.Instance.Players) {
					if (tmpPlayer.IsDead) continue;
					if (tmpPlayer.IsHumanPlayer) isOneHumanPlayerAlive = true;
				}
				if (!isOneHumanPlayerAlive) {
					Time.timeScale = 2 * m_TimeScale;
				}
			}
		}
	}

	void StopRound() {
		m_gameState = EGameState.RoundOver;
		Time.timeScale = m_TimeScale;

		MapLavaflowManager.Instance.OnStopRound();
		
		SendMessage("StopDiseaserMgr");
		
		// These defaults describe a draw with no winner.
		string namePlayerWinner = "";
		bool isGameOver = false;
		bool isDraw = true;
		int iPlayerWinnerID = 0;
		if (GetNumVirtualMapElements(VirtualMapElement.Player) > 0) {
			// The first player element still registered is taken as the round winner.
			GameObject goPlayerWinner = (GameObject)GetVirtualMapElements(VirtualMapElement.Player)[0];
			goPlayerWinner.SendMessage("StopInvisible");
			foreach (PlayerInfo player in PlayerManager.Instance.Players) {
					if (player.GOPlayer == goPlayerWinner) {
						isDraw = false;
						namePlayerWinner = player.Name;
						// The winner's count goes up before the round-count check below, so a
						// deciding win ends the match this round.
						OnPlayerWinRound(namePlayerWinner, player.VictoryCount + 1);
						iPlayerWinnerID = player.m_playerID;
					}
					if (player.VictoryCount >= GameInfo.Instance.RoundCount) {
						isGameOver = true;
					}
			}
		}
		if (isGameOver) {
			// iPlayerWinnerID stays 0 when there is no winner.
			DBManager.Instance.HandleMatchFinish(iPlayerWinnerID, PlayerManager.Instance.Players);
			OnGameOverClient(namePlayerWinner);
		}
		else
		{
			OnRoundOverClient(namePlayerWinner);

			// Waits 10 seconds before restarting after a win and 5 after a draw.
			float fTimeBeforeRestart = 10;
			if (isDraw) {
				fTimeBeforeRestart = 5;
			}
			Invoke("RestartRound", fTimeBeforeRestart);
		}
	}

	void RestartRound() {
		foreach (PlayerInfo player in PlayerManager.Instance.Players) {
			player.IsLevelReady = false;
			player.IsLevelLoaded = false;
			// The reference is cleared because loading the scene destroys the player objects.
			player.GOPlayer = null;
			player.IsDead = false;
		}
		Application.LoadLevel("level");
	}

	void DestroyMapElements() {
		FlushVirtualMap();
	}

	void StopGame() {
		PlayerManager.Instance.RemoveAllPlayers();
		Destroy(PlayerManager.Instance.gameObject);
		Destroy(GameInfo.Instance.gameObject);
		Destroy(TextManager.Instance.gameObject);
		Application.LoadLevel("start");
	}

	void DisablePlayerCollisions() {
		foreach (PlayerInfo player in PlayerManager.Instance.Players) {
			// Turning colliders into triggers and ignoring each pair keeps players from pushing
			// one another.
			player.GOPlayer.GetComponent<BoxCollider>().isTrigger = true;
			foreach (PlayerInfo tPlayer in PlayerManager.Instance.Players) {
				if (player.GOPlayer != tPlayer.GOPlayer) {
					Physics.IgnoreCollision(player.GOPlayer.collider, tPlayer.GOPlayer.collider);
				}
			}
		}
	}

	void OnLevelReady() {
		audio.Stop();
		
		foreach (PlayerInfo player in PlayerManager.Instance.Players) {
			if (player.IsHumanPlayer) {
				GameObject goPlayerHUD = Instantiate(m_PlayerHUDPrefab) as GameObject;
				// SendMessage takes one argument, so name and index are packed into an array.
				goPlayerHUD.SendMessage("SetPlayerName", new object[]{player.Name, player.PlayerIndex});
				player.GOPlayer.SendMessage("StartUpdateArrow");
			}
		}
		// StartCountDown must run first, since the Invoke delay reads the 4 it stores.
		StartCountDown(4);
		Invoke("StartLevel", m_countDownTime);
	}

	void StartCountDown(float countDown) {
		m_countDownTime = countDown;
		m_gameState = EGameState.CountDown;
		audio.PlayOneShot(m_CountDownSound);
	}

	void OnLevelStarted() {
		DisablePlayerCollisions();
	}

	void OnGameOverClient(String namePlayerGameWinner) {
		m_namePlayerGameWinner = namePlayerGameWinner;
		m_gameState = EGameState.GameOver;
		foreach (PlayerInfo player in PlayerManager.Instance.Players) {
			// Freezes each surviving player: it disables input or AI, cancels pending AI invokes,
			// sets Idle and cancels the disease timer.
			if (!player.IsDead) {
				if (player.IsHumanPlayer) {
					player.GOPlayer.GetComponent<PlayerController>().enabled = false;
				}
				else {
					player.GOPlayer.GetComponent<NPCScript>().enabled = false;
					player.GOPlayer.GetComponent<NPCMoveController>().enabled = false;
					player.GOPlayer.GetComponent<NPCScript>().CancelInvoke();
				}
				player.GOPlayer.SendMessage("ChangeState", EPlayerState.Idle);
				player.GOPlayer.SendMessage("CancelDiseaseTimer");
			}
		}
		Camera.mainCamera.SendMessage("StartEndRoundAnimation");
		audio.PlayOneShot(m_GoodGameSfx);
	}

	public void OnZoomOnDiseaser() {
		// The sound plays only once the match is over.
		if (MapManager.Instance.IsGameOver) {
			audio.PlayOneShot(m_GameOverSfx);
		}
	}

	void OnRoundOverClient(String namePlayerGameWinner) {
		m_namePlayerGameWinner = namePlayerGameWinner;
		m_gameState = EGameState.RoundOver;
		foreach (PlayerInfo player in PlayerManager.Instance.Players) {
			if (!player.IsDead) {
				if (player.IsHumanPlayer) {
					player.GOPlayer.GetComponent<PlayerController>().enabled = false;
				}
				else {
					player.GOPlayer.GetComponent<NPCScript>().enabled = false;
					player.GOPlayer.GetComponent<NPCMoveController>().enabled = false;
					player.GOPlayer.GetComponent<NPCScript>().CancelInvoke();
				}
				player.GOPlayer.SendMessage("ChangeState", EPlayerState.Idle);
				player.GOPlayer.SendMessage("CancelDiseaseTimer");
			}
		}
		
		// The end-round animation starts one second after the players freeze.
		Invoke("LaunchEndRoundAnimation", 1f);
	}

	void LaunchEndRoundAnimation() {
		Camera.mainCamera.SendMessage("StartEndRoundAnimation");

		PlayerInfo player = PlayerManager.Instance.FindPlayer(m_namePlayerGameWinner);
		// A null lookup for the stored winner name plays the bad-game sound.
		if (player == null) {
			audio.PlayOneShot(m_BadGameSfx);
		}
		else {
			audio.PlayOneShot(m_GoodGameSfx);
		}
	}

	void RestartRoundClient() {
		foreach (PlayerInfo player in PlayerManager.Instance.Players) {
			player.IsLevelReady = false;
			player.IsLevelLoaded = false;
			player.IsDead = false;
			player.GOPlayer = null;
		}
		Application.LoadLevel("level");
	}
	
	/// <summary>
	/// Destroys two managers and loads no scene, unlike StopGame.
	/// </summary>
	void StopClient() {
		Destroy(PlayerManager.Instance.gameObject);
		Destroy(GameInfo.Instance.gameObject);
	}
}
