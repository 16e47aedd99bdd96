// The scenes and prefabs that Unity would load from the game's assets, built from the project's own
// components: exactly what the scripts look up, bind or instantiate. Art is blank placeholders.
using UnityEngine;

/// <summary>
/// Builds the scenes by hand: Host.Start installs Build as Engine.SceneBuilder, so every level load
/// ends here by name, and the prefabs the scripts instantiate are assembled here as well.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Picks the builder by exact scene name. Any other name only logs an error, so the scene loads
	/// with no objects at all.
	/// </summary>
	public static void Build(string sScene)
	{
		if (sScene == "start") BuildStart();
		else if (sScene == "level") BuildLevel();
		else if (sScene == "server") BuildServer();
		else Debug.LogError("no scene " + sScene);
	}

	/// <summary>
	/// Creates a named object, parented by transform when goParent is given and tagged when sTag is
	/// given. With neither it is an untagged root.
	/// </summary>
	static GameObject Make(string sName, GameObject goParent = null, string sTag = null)
	{
		GameObject go = new GameObject(sName);
		if (goParent != null) go.transform.parent = goParent.transform;
		if (sTag != null) go.tag = sTag;
		return go;
	}

	/// <summary>
	/// Every object passed here is built first, with all its components and children, and only then
	/// turned into a prefab through Engine.MakePrefab.
	/// </summary>
	static GameObject Prefab(GameObject go) { return Engine.MakePrefab(go); }

	/// <summary>
	/// A blank texture of the given size, 64 by 64 by default. Only its size is set.
	/// </summary>
	static Texture Tex(int iWidth = 64, int iHeight = 64) { return new Texture { width = iWidth, height = iHeight }; }

	static Texture[] Texs(int iCount)
	{
		Texture[] textures = new Texture[iCount];
		for (int i = 0; i < iCount; i++) textures[i] = Tex();
		return textures;
	}

	/// <summary>
	/// Every skin in these scenes comes from here and holds a single custom style, named
	/// "NotifMessage".
	/// </summary>
	static GUISkin Skin() { return new GUISkin { customStyles = new GUIStyle[] { new GUIStyle { name = "NotifMessage" } } }; }

	/// <summary>
	/// The box is centred half a unit up, so with a height of 2 it spans y from -0.5 to 1.5 around
	/// the object's origin.
	/// </summary>
	static BoxCollider Box(GameObject go, Vector3 vSize, bool bTrigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.5f, 0);
		box.size = vSize;
		box.isTrigger = bTrigger;
		return box;
	}

	/// <summary>
	/// The clip is both the default clip and registered under its own name, so it can be played by
	/// name. A length of 1 second is the default.
	/// </summary>
	static Animation Anim(GameObject go, string sClip, float fLength = 1f)
	{
		Animation anim = go.AddComponent<Animation>();
		anim.clip = new AnimationClip { name = sClip, length = fLength };
		anim.AddClip(anim.clip, sClip);
		return anim;
	}

	/// <summary>
	/// Adds one fresh material per slot. The player's mesh uses two.
	/// </summary>
	static Renderer Render(GameObject go, int iMaterials = 1)
	{
		Renderer renderer = go.AddComponent<Renderer>();
		Material[] materials = new Material[iMaterials];
		for (int i = 0; i < iMaterials; i++) materials[i] = new Material();
		renderer.materials = materials;
		return renderer;
	}

	/// <summary>
	/// The menu scene. The language comes from Host.Language, so "--lang fr" gives French and any
	/// other value gives English.
	/// </summary>
	static void BuildStart()
	{
		GameInfo gameInfo = Make("GameInfo").AddComponent<GameInfo>();
		gameInfo.m_currentLang = Host.Language;
		GameObject goInfo = Make("PlayerInfo");
		goInfo.AddComponent<PlayerInfo>();
		Make("PlayerManager").AddComponent<PlayerManager>().m_PlayerInfoPrefab = Prefab(goInfo);
		Make("TextManager").AddComponent<TextManager>();
		GameObject goCamera = Make("Main Camera", null, "MainCamera");
		goCamera.AddComponent<Camera>();
		goCamera.AddComponent<AudioListener>();
		// The camera starts inactive and is handed to the Client below.
		goCamera.active = false;
		Client client = Make("Client").AddComponent<Client>();
		client.m_Camera = goCamera;
		client.m_menuSkin = Skin();
		client.m_SplashHUDBackground_FR = Tex(1024, 780);
		client.m_SplashHUDBackground_UK = Tex(1024, 780);
		client.m_PayerHUDName = Tex(300, 120);
		client.m_PayerHead = Tex(80, 80);
	}

	/// <summary>
	/// The server scene: no board, only the player registry, the network debug object and the chat
	/// with its NetworkView.
	/// </summary>
	static void BuildServer()
	{
		Make("Server").AddComponent<Server>();
		GameObject goInfo = Make("PlayerInfo");
		goInfo.AddComponent<PlayerInfo>();
		Make("PlayerManager").AddComponent<PlayerManager>().m_PlayerInfoPrefab = Prefab(goInfo);
		Make("DebugNetwork").AddComponent<DebugNetwork>();
		GameObject goChat = Make("MapChatHUD");
		goChat.AddComponent<MapChatHUD>().m_chatSkin = Skin();
		goChat.AddComponent<NetworkView>();
	}

	/// <summary>
	/// The game board scene: camera, map, blocks, walls, bonuses, lava, the player and HUD prefabs,
	/// and the scenery.
	/// </summary>
	static void BuildLevel()
	{
		GameObject goCamera = Make("Main Camera", null, "MainCamera");
		// Heading 180 and pitch 37, the free camera's (CameraController) start angles; CameraScript's
		// shots look along -z too. From here the view meets the ground at the board's centre.
		goCamera.transform.position = new Vector3(-7.5f, 9f, 17.5f);
		goCamera.transform.localEulerAngles = new Vector3(37f, 180f, 0f);
		goCamera.AddComponent<Camera>();
		goCamera.AddComponent<AudioListener>().enabled = false;
		goCamera.AddComponent<CameraScript>();
		goCamera.AddComponent<MoveController>();
		goCamera.AddComponent<CameraController>();

		GameObject goMap = Make("MapManager");
		MapManager map = goMap.AddComponent<MapManager>();
		goMap.AddComponent<WallInstanciationPattern>();
		goMap.AddComponent<MapDiseaserMgr>().m_DiseaserPrefab = MakeDiseaser();
		goMap.AddComponent<AudioSource>();
		map.m_Camera = goCamera;
		// 15 columns and 11 rows of 1-unit cells. Column i is centred at x = -(i + 0.5), so the
		// board spans x from -15 to 0 and z from 0 to 11.
		map.m_BoardWidth = 15;
		map.m_BoardDepth = 11;
		map.m_ElementSize = 1;
		map.m_CountDownTextures = Texs(4);
		// Named so that the GUI stand-in records the countdown figure drawn: "4", "3", "2", "1".
		for (int i = 0; i < 4; i++) map.m_CountDownTextures[i].name = (i + 1).ToString();
		// The spawn order of WallInstanciationPattern: corners first, then the middles of the sides.
		int[][] spawnCells = { new[] {0, 0}, new[] {14, 0}, new[] {0, 10}, new[] {14, 10}, new[] {7, 0}, new[] {7, 10}, new[] {0, 5}, new[] {14, 5} };
		// Each spawn cell (i, j) is placed at its cell centre (-i - 0.5, 0, j + 0.5). For example,
		// (14, 10) gives (-14.5, 0, 10.5).
		map.m_PlayerSpawns = new Transform[spawnCells.Length];
		for (int i = 0; i < spawnCells.Length; i++)
		{
			map.m_PlayerSpawns[i] = Make("Spawn" + i).transform;
			map.m_PlayerSpawns[i].position = new Vector3(-spawnCells[i][0] - 0.5f, 0, spawnCells[i][1] + 0.5f);
		}
		GameObject goWall = Make("Wall", null, "Wall");
		Box(goWall, new Vector3(1, 2, 1));
		map.m_WallPrefab = Prefab(goWall);
		// A block has the same 1 by 2 by 1 box as a wall, but it also carries BlockScript and a
		// child model whose "explode" clip lasts 0.5 seconds.
		GameObject goBlock = Make("Block", null, "Block");
		Box(goBlock, new Vector3(1, 2, 1));
		goBlock.AddComponent<BlockScript>();
		goBlock.AddComponent<AudioSource>();
		Anim(Make("BlockModel", goBlock), "explode", 0.5f);
		map.m_BlockPrefab = Prefab(goBlock);
		map.m_PlayerPrefab = MakePlayer();
		map.m_PlayerHUDPrefab = MakeHUD();

		GameObject goBonus = Make("Bonus", null, "Bonus");
		Box(goBonus, new Vector3(0.6f, 2, 0.6f), true);
		goBonus.AddComponent<BonusScript>();
		goBonus.AddComponent<ScaleController>().enabled = false;
		BonusManager bonusManager = Make("BonusManager").AddComponent<BonusManager>();
		// 11 is the last index of BonusType's 12 members (Shield). One model prefab is built below
		// for each of those indexes.
		bonusManager.m_LastBonusType = 11;
		bonusManager.m_BonusPrefab = Prefab(goBonus);
		bonusManager.m_BonusPrefabsFBX = new GameObject[12];
		for (int i = 0; i < 12; i++)
		{
			GameObject goModel = Make("BonusModel" + i);
			Render(goModel);
			bonusManager.m_BonusPrefabsFBX[i] = Prefab(goModel);
		}

		GameObject goLava = Make("Lava");
		// The lava's trigger box is built with zero size here.
		Box(goLava, Vector3.zero, true);
		goLava.AddComponent<LavaflowController>();
		GameObject goLavaManager = Make("MapLavaflowManager");
		goLavaManager.AddComponent<MapLavaflowManager>().m_LavaflowPrefab = Prefab(goLava);
		goLavaManager.AddComponent<AudioSource>();

		GameObject goSun = Make("Sun");
		goSun.AddComponent<Light>();
		goSun.AddComponent<SunController>();
		GameObject goChat = Make("MapChatHUD");
		goChat.AddComponent<MapChatHUD>().m_chatSkin = Skin();
		goChat.AddComponent<NetworkView>();
		Make("DebugFPS").AddComponent<DebugFPS>();

		string[] palmTrees = { "PalmTree1_0", "PalmTree1_1", "PalmTree1_2", "PalmTree1_3", "PalmTree2_0", "PalmTree2_1", "PalmTree2_2" };
		foreach (string sTree in palmTrees)
			Anim(Make("Model", Make(sTree)), "3DO_DEC_" + sTree.Substring(0, 9) + "_0");
		Anim(Make("3DO_DEC_VolcanoLava"), "3DO_DEC_VolcanoBoardLevel04");
		Anim(Make("3DO_DEC_VolcanoPiece"), "3DO_DEC_VolcanoPiece");
		GameObject goSea = Make("Sea");
		Render(goSea);
		goSea.AddComponent<AnimatedUVs>();
		// The walls around the board (x from -15 to 0, z from 0 to 11).
		Vector3[] borders = { new Vector3(0.5f, 0, 5.5f), new Vector3(-15.5f, 0, 5.5f), new Vector3(-7.5f, 0, -0.5f), new Vector3(-7.5f, 0, 11.5f) };
		for (int i = 0; i < 4; i++)
		{
			GameObject goBorder = Make("Border" + i, null, "Wall");
			goBorder.transform.position = borders[i];
			// The first two borders run along z and are 13 long, covering z from -1 to 12. The
			// other two run along x and are 17 long, covering x from -16 to 1, so the corners
			// overlap.
			Box(goBorder, i < 2 ? new Vector3(1, 2, 13) : new Vector3(17, 2, 1));
		}
	}

	/// <summary>
	/// The player prefab: movement, bombs, bonuses, special hits, diseases and events on one
	/// object, plus the child objects these scripts are bound to.
	/// </summary>
	static GameObject MakePlayer()
	{
		GameObject go = Make("Player", null, "Player");
		// "Ignore Raycast": flame rays pass players (the flame's trigger box kills them) and stop at
		// walls, blocks, bombs, bonuses and diseases, which receive OnFlameRayHit.
		go.layer = 2;
		CharacterController controller = go.AddComponent<CharacterController>();
		controller.center = new Vector3(0, 0.5f, 0);
		controller.radius = 0.35f;
		controller.height = 2;
		Box(go, new Vector3(0.9f, 2, 0.9f));
		go.AddComponent<AudioSource>();
		PlayerState state = go.AddComponent<PlayerState>();
		PlayerController playerController = go.AddComponent<PlayerController>();
		playerController.m_baseSpeed = 3;
		// PlayerController and both bot components start disabled, so nothing in the prefab moves
		// the avatar until one of them is enabled.
		playerController.enabled = false;
		PlayerBombManagerScript bombManager = go.AddComponent<PlayerBombManagerScript>();
		// The normal bomb has a 2.5-second fuse. The remote bomb's fuse is 0, and NPCScript treats
		// a fuse of 0 or less as a remote bomb that goes off only when its owner triggers it.
		bombManager.m_BombPrefab = MakeBomb("Bomb", 2.5f);
		bombManager.m_BombTriggerPrefab = MakeBomb("RemoteBomb", 0);
		bombManager.m_DiseaseFartSfx = new AudioClip[] { new AudioClip() };
		go.AddComponent<PlayerBonusManager>();
		PlayerSpecialHitManagerScript specialHits = go.AddComponent<PlayerSpecialHitManagerScript>();
		go.AddComponent<PlayerDiseaseManager>();
		PlayerEvents events = go.AddComponent<PlayerEvents>();
		go.AddComponent<PlayerBombHold>();
		go.AddComponent<NPCScript>().enabled = false;
		go.AddComponent<NPCMoveController>().enabled = false;

		GameObject goMesh = Make("Mesh", go);
		goMesh.AddComponent<Animation>();
		Render(goMesh, 2);
		// The foot dust beside the avatar, not in it: PlayerState finds it while the avatar is hidden.
		Make("FootDust", go).AddComponent<ParticleEmitter>().emit = false;
		GameObject goShield = Make("Shield", go);
		goShield.AddComponent<ShieldUvAnimation>().m_speed = 0.5f;
		Render(goShield);
		GameObject goArrow = Make("Arrow", go);
		goArrow.AddComponent<GUITexture>().enabled = false;
		GameObject goLink = Make("DetonatorLink", go);
		// The detonator anchor sits 0.3 right, 1 up and 0.2 forward of the player's origin.
		goLink.transform.localPosition = new Vector3(0.3f, 1f, 0.2f);
		state.m_goMesh = goMesh;
		state.m_Arrow = goArrow;
		state.m_ArrowPosition = Make("ArrowAnchor", go);
		state.m_ArrowPosition.transform.localPosition = new Vector3(0, 2.5f, 0);
		state.m_LinkDetonator = goLink.transform;
		state.m_DetonatorPrefab = Prefab(Make("Detonator"));
		// Five victory sound slots, all left empty.
		state.m_WinnerRoundVictorySound = new AudioClip[5];
		specialHits.m_AvatarPrefab = goMesh;
		specialHits.m_ShieldPrefab = goShield;
		specialHits.m_FootDustPrefab = Prefab(Make("FootDust"));
		GameObject goSkeleton = Make("Skeleton");
		goSkeleton.AddComponent<SkeletonScript>();
		Anim(goSkeleton, "dead", 1.5f);
		events.m_SkeletonPrefab = Prefab(goSkeleton);
		GameObject goCup = Make("VictoryCup");
		goCup.AddComponent<VictoryCupScript>();
		goCup.AddComponent<MoveController>();
		events.m_VictoryCupPrefab = Prefab(goCup);
		return Prefab(go);
	}

	/// <summary>
	/// Both bomb prefabs are built by this method and differ only in their fuse.
	/// </summary>
	static GameObject MakeBomb(string sName, float fTimeBeforeExplode)
	{
		GameObject go = Make(sName);
		go.AddComponent<BombBasicScript>().m_timeBeforeExplode = fTimeBeforeExplode;
		go.AddComponent<BombController>();
		BombExplosionScript explosion = go.AddComponent<BombExplosionScript>();
		go.AddComponent<ScaleController>().enabled = false;
		go.AddComponent<AudioSource>();
		// The network copies' smoothing: off where the bomb is simulated; told SetUseInterpolation.
		go.AddComponent<BombNetworkInterpolatedTransform>().enabled = false;
		// The collider tagged "Bomb" is on a child, not on the bomb root, and it is also what
		// BombExplosionScript gets as m_bombCollider.
		GameObject goCollider = Make("BombCollider", go, "Bomb");
		Box(goCollider, new Vector3(1, 2, 1));
		goCollider.AddComponent<BombColliderScript>();
		GameObject goModel = Make("BombModel", go);
		Anim(goModel, "fuse");
		goModel.AddComponent<ParticleEmitter>().enabled = false;
		explosion.m_bombCollider = goCollider;
		explosion.m_bombFbx = goModel;
		// Each flame piece's transform.right points along its direction.
		explosion.m_flameT = MakeFlame(go, 90, new Vector3(0, 0, -1));
		explosion.m_flameB = MakeFlame(go, -90, new Vector3(0, 0, 1));
		explosion.m_flameR = MakeFlame(go, 180, new Vector3(-1, 0, 0));
		explosion.m_flameL = MakeFlame(go, 0, new Vector3(1, 0, 0));
		// Fifteen flame model prefabs, named FlameModel1 through FlameModel15.
		explosion.m_goFlamesPrefab = new GameObject[15];
		for (int i = 0; i < 15; i++)
		{
			GameObject goFlameModel = Make("FlameModel" + (i + 1));
			goFlameModel.AddComponent<ParticleAnimator>();
			explosion.m_goFlamesPrefab[i] = Prefab(goFlameModel);
		}
		return Prefab(go);
	}

	/// <summary>
	/// Quaternion.Euler(0, fYaw, 0) turns the flame's right axis to its direction. A yaw of 90 maps
	/// (1, 0, 0) to (0, 0, -1), matching m_flameT's direction, and a yaw of 0 leaves it at (1, 0,
	/// 0) for m_flameL.
	/// </summary>
	static FlameScript MakeFlame(GameObject goBomb, float fYaw, Vector3 vDirection)
	{
		GameObject go = Make("Flame", goBomb);
		go.transform.localRotation = Quaternion.Euler(0, fYaw, 0);
		FlameScript flame = go.AddComponent<FlameScript>();
		flame.m_direction = vDirection;
		BoxCollider box = go.AddComponent<BoxCollider>();
		// FlameScript adds the width and the reach to this size; the height is the prefab's.
		box.size = new Vector3(0, 1, 0);
		box.isTrigger = true;
		return flame;
	}

	/// <summary>
	/// The disease prefab, with its trigger box and model child, is made first and given to the
	/// diseaser. The diseaser prefab is what MapDiseaserMgr receives.
	/// </summary>
	static GameObject MakeDiseaser()
	{
		GameObject goDisease = Make("Disease", null, "Disease");
		Box(goDisease, new Vector3(0.6f, 2, 0.6f), true);
		DiseaseScript disease = goDisease.AddComponent<DiseaseScript>();
		goDisease.AddComponent<ScaleController>().enabled = false;
		disease.m_DiseaseFBX = Make("DiseaseModel", goDisease);
		Render(disease.m_DiseaseFBX);
		GameObject go = Make("Diseaser");
		go.AddComponent<DiseaserScript>().m_DiseasePrefab = Prefab(goDisease);
		go.AddComponent<DiseaserState>();
		go.AddComponent<MoveController>();
		go.AddComponent<AudioSource>();
		GameObject goModel = Make("DiseaserModel", go);
		goModel.AddComponent<Animation>();
		goModel.AddComponent<DiseaserAnimEventMgr>();
		return Prefab(go);
	}

	/// <summary>
	/// The HUD prefab, tagged "GameHUD", with its textures and two skins.
	/// </summary>
	static GameObject MakeHUD()
	{
		GameObject go = Make("PlayerHUD", null, "GameHUD");
		GameHUD hud = go.AddComponent<GameHUD>();
		hud.m_PayerHUDBackground = Tex(1024, 120);
		hud.m_PayerHUDName = Tex(300, 120);
		hud.m_PayerHead = Tex(80, 80);
		hud.m_PayerSpeedBg = Tex(200, 16);
		hud.m_menuSkin = Skin();
		hud.m_PlayerHUDSkin = Skin();
		hud.m_Bonus = Texs(12);
		// Named so that the GUI stand-in records the bonus icons drawn in the HUD slots (icon 0, always
		// drawn beside them, stays silent).
		for (int i = 1; i < 12; i++) hud.m_Bonus[i].name = ((BonusType)i).ToString();
		// Five flame textures and eleven number textures, all blank and unnamed.
		hud.m_Flames = Texs(5);
		hud.m_Numbers = Texs(11);
		hud.m_speedGauge = new Texture2D(200, 16, TextureFormat.ARGB32, false);
		hud.m_ScoreBg = Tex(500, 500);
		hud.m_ScoreCup = Tex(120, 120);
		hud.m_ScoreWinnerBg = Tex(600, 150);
		hud.m_RoundScoreBG = Tex(1024, 120);
		hud.m_ScoreStrip = Tex(320, 40);
		hud.m_PlayerHead = Tex(80, 80);
		hud.m_PlayerHeadName = Tex(120, 100);
		hud.m_PlayerOtherHeadName = Tex(100, 100);
		return Prefab(go);
	}
}
