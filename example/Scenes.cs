// The game's scenes, built in code as the editor would have saved them: the game's real objects,
// wired as the scripts' fields say, with the inspector values set here. Art, sound and fonts are
// blank placeholders named after the fields that hold them.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds each scene in code when the engine loads it. Register maps scene names to builder
/// methods; each builder creates objects, adds the game's components and fills their public fields,
/// then ends with Common, so every scene has a sound disabler and a frame-rate display. Add creates
/// an object and gives empty art, sound and font fields placeholders from Asset. Sprite,
/// Background, Enemy, Boss and Music configure the pieces that Level wires into GameLogic. Builders
/// run inside Engine.LoadScene, so no component wakes until the whole scene exists.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.AddScene("MainMenu", MainMenu);
		for (int i = 1; i <= 6; i++)
		{
			// Each delegate needs its own copy, because a for loop shares one variable. Capturing
			// i would make every level scene build level 7, the value i has once the loop ends.
			int level = i;
			Engine.AddScene("Level0" + level, delegate { Level(level); });
		}
		// Level 0 gets no comic page and no boss. It keeps three speed stages, sets mEndless and
		// gets an empty next-level name.
		Engine.AddScene("EndlessLevel", delegate { Level(0); });
		Engine.AddScene("EndCredits", EndCredits);
	}

	private static void MainMenu()
	{
		// Whatever Add put in mLevelButtons is replaced below with twelve textures.
		MenuManager menu = Add<MenuManager>("MenuManager", 1);
		menu.gameObject.AddComponent<AudioSource>().clip = Clip("IntroMusic");
		// Level n shows button 2n-2 when open and 2n-1 when locked.
		menu.mLevelButtons = new Texture[12];
		for (int i = 0; i < 12; i++)
		{
			// For example, i = 5 gives 5 / 2 + 1 = 3 and an odd index, so the texture is named
			// "Level3Locked".
			menu.mLevelButtons[i] = (Texture)Asset(typeof(Texture), "Level" + (i / 2 + 1) + (i % 2 == 0 ? "Open" : "Locked"));
		}
		menu.mFadePlane = new GameObject("FadePlane");
		menu.mFadePlane.AddComponent<Renderer>();
		menu.mHardBackground = new GameObject("HardBackground");
		menu.mOpenFeint = Add<OpenFeintTest>("OpenFeint", 1).gameObject;
		Common();
	}

	private static void EndCredits()
	{
		EndScene end = Add<EndScene>("EndScene", 1);
		end.gameObject.AddComponent<AudioSource>().clip = Clip("CreditsMusic");
		end.mFadePlane = new GameObject("FadePlane");
		end.mFadePlane.AddComponent<Renderer>();
		Common();
	}

	/// <summary>
	/// Level 1 to 6, or the endless level for 0; levels 3 and 6 end with a boss stage.
	/// </summary>
	private static void Level(int number)
	{
		GameLogic logic = Add<GameLogic>("GameLogic", 1);
		logic.gameObject.AddComponent<AudioSource>();
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(5, 3, -10);
		LinkedSpriteManager sprites = camera.AddComponent<LinkedSpriteManager>();
		// CameraFix and GameLogic share this one sprite manager, so every sprite in the level
		// lives in a single mesh.
		camera.AddComponent<CameraFix>().mManager = sprites;
		logic.mSpriteManager = sprites;
		logic.mHQ = Sheet(2048);
		logic.mLQ = Sheet(1024);

		// Depths: 0 hearts, 1 effects, 2 player, boss, bombs and battery, 3 enemies, 4 road,
		// 5 sky and far layers.
		Player player = Add<Player>("Player", 2);
		player.gameObject.AddComponent<AudioSource>();
		// The arguments are depth 2, sheet row 21, 10 animation frames and scale 2.
		player.mSpriteAnimation = Sprite<SpriteAnimation>(player.gameObject, 2, 21, 10, 2);
		player.mThunderUpAnimation = Sprite<SpriteAnimation>(new GameObject("ThunderUp"), 2, 28, 4, 2);
		player.mShieldAnimation = Sprite<SpriteAnimation>(new GameObject("Shield"), 2, 29, 4, 2);
		player.mThunderUpAnimation.transform.parent = player.transform;
		player.mShieldAnimation.transform.parent = player.transform;
		player.mGUI = Add<GUIManager>("GUI", 1);
		player.mGUI.mHeart = Sprite<SpriteAnimation>(Engine.Prefab("Heart"), 0, 13, 0, 1).gameObject;
		logic.mPlayer = player;

		BackgroundManager backgrounds = Add<BackgroundManager>("Backgrounds", 1);
		// Each background passes its width as the sprite scale. Hills, for example, sit at depth 5
		// on row 18 with scale 20 and move rate 0.5.
		backgrounds.mBackgroundPrefabs = new BackgroundSprite[] { Background("Road", 4, 17, 5, 1), Background("Hills", 5, 18, 20, 0.5f), Background("Clouds", 5, 19, 20, 0.25f) };
		backgrounds.mSkyPrefab = Background("Sky", 5, 20, 12, 0).gameObject;
		backgrounds.mLQBackgroundPrefab = Background("LowQualityBackground", 5, 20, 20, 1);
		logic.mBackgroundManager = backgrounds;

		EnemyManager enemies = Add<EnemyManager>("Enemies", 1);
		enemies.mEnemyInstances = 4;
		enemies.mEnemyPrefabs = new GameObject[] { Enemy("SphereRight", GestureAction.PunchRight, 0), Enemy("CatUp", GestureAction.PunchUp, 1), Enemy("UfoDown", GestureAction.PunchDown, 2), Enemy("MonkeyLeft", GestureAction.PunchLeft, 3) };
		logic.mEnemyManager = enemies;

		// An array length of 7 means any empty art or sound array field of EffectManager gets
		// seven placeholders.
		EffectManager effects = Add<EffectManager>("Effects", 7);
		effects.gameObject.AddComponent<AudioSource>();
		string[] attacks = { "Hit", "SphereHit", "CatHit", "UfoHit", "Bang", "Explosion", "ScoreText", "PerfectBang", "PerfectText" };
		effects.mAttackPrefabs = new GameObject[attacks.Length];
		for (int i = 0; i < attacks.Length; i++)
		{
			// Effect i uses sheet row 4 + i, so "Hit" is row 4 and "PerfectText" is row 12. The
			// next line halves the 0.1 speed that Sprite sets.
			effects.mAttackPrefabs[i] = Sprite<SpriteAnimation>(Engine.Prefab(attacks[i]), 1, 4 + i, 4, 1).gameObject;
			effects.mAttackPrefabs[i].GetComponent<SpriteAnimation>().mAnimationSpeed = 0.05f;
		}
		logic.mEffectManager = effects;

		MusicManager music = Add<MusicManager>("Music", 1);
		music.mComicMusic = Music("ComicMusic");
		music.mWalkMusic = Music("WalkMusic");
		music.mRunMusic = Music("RunMusic");
		music.mBossMusic = Music("BossMusic");
		music.mLoseMusic = Music("LoseMusic");
		logic.mMusicManager = music;

		logic.mMenuManager = Add<GameMenuManager>("GameMenu", 1);
		if (number > 0)
		{
			ComicPage comic = Add<ComicPage>("Comic", 3);
			comic.gameObject.AddComponent<Renderer>();
			comic.mMoveSense = 1.2f;
		}
		GestureAction[] guides = { GestureAction.Jump, GestureAction.PunchRight, GestureAction.PunchLeft, GestureAction.PunchUp, GestureAction.PunchDown };
		for (int i = 0; i < guides.Length; i++)
		{
			GuidePage guide = Add<GuidePage>("Guide" + i, 1);
			guide.gameObject.AddComponent<AudioSource>();
			// All five guide pages share the tag "Guide" and differ only in the gesture that
			// dismisses them.
			guide.gameObject.tag = "Guide";
			guide.mKillAction = guides[i];
		}

		logic.mBatteryPrefab = Sprite<SpriteAnimation>(Engine.Prefab("Battery"), 2, 14, 4, 1).gameObject;
		logic.mBatterySpawnRate = new Vector2(8, 12);
		logic.mLoadingScreen = Engine.Prefab("LoadingScreen");
		logic.mLoadingScreen.AddComponent<Renderer>();
		// These three arrays run in parallel, one entry per speed stage. The fourth entry, with a
		// zero spawn rate, is the boss stage and is cut off for levels without a boss.
		logic.mMoveSpeeds = new float[] { 4, 5, 6, 6 };
		logic.mKillsToSpeedUp = new int[] { 3, 3, 3, 1 };
		logic.mSpawnRates = new Vector2[] { new Vector2(2, 3), new Vector2(1.5f, 2.5f), new Vector2(1, 2), new Vector2(0, 0) };
		if (number == 3 || number == 6)
		{
			// Level 3 gets "Scientist" with mIsScientist set; level 6 gets "NekoMan" without it.
			logic.mBossPrefab = Boss(number == 6 ? "NekoMan" : "Scientist", number == 3);
		}
		else
		{
			// Three speed stages without the boss stage.
			Array.Resize(ref logic.mMoveSpeeds, 3);
			Array.Resize(ref logic.mKillsToSpeedUp, 3);
			Array.Resize(ref logic.mSpawnRates, 3);
		}
		logic.mEndless = number == 0;
		// For example, 2 gives "Level03", 6 gives "EndCredits" and 0 gives "".
		logic.mNextLevelName = number == 0 ? "" : number < 6 ? "Level0" + (number + 1) : "EndCredits";
		Common();
	}

	private static void Common()
	{
		Add<SoundDisabler>("SoundDisabler", 1);
		FPSDisplayer fps = Add<FPSDisplayer>("FPS", 1);
		// The text is a GUIText on its own enabled object, so the host's screen listing prints it
		// as a text line.
		fps.mText = fps.gameObject.AddComponent<GUIText>();
	}

	private static GameObject Boss(string name, bool scientist)
	{
		GameObject go = Engine.Prefab(name);
		Boss boss = go.AddComponent<Boss>();
		boss.mIsScientist = scientist;
		boss.mHover = true;
		boss.mDistances = 3;
		boss.mBombSpawnRates = new Vector2[] { new Vector2(1.5f, 2), new Vector2(1.2f, 1.8f), new Vector2(1, 1.5f), new Vector2(0.8f, 1.2f), new Vector2(0.8f, 1.2f) };
		// The boss sprite uses row 15 with 2 frames at scale 3; its bomb prefab uses row 16 with
		// no animation length.
		Sprite<SpriteAnimation>(go, 2, 15, 2, 3);
		GameObject bomb = Engine.Prefab("Bomb");
		boss.mBombPrefab = bomb.AddComponent<Bomb>();
		Sprite<SpriteAnimation>(bomb, 2, 16, 0, 1);
		return go;
	}

	private static GameObject Enemy(string name, GestureAction kill, int row)
	{
		GameObject go = Engine.Prefab(name);
		Enemy enemy = go.AddComponent<Enemy>();
		enemy.mKillAction = kill;
		// Of the four enemies, only "UfoDown" hovers.
		enemy.mHover = name.StartsWith("Ufo");
		Sprite<SpriteAnimation>(go, 3, row, 4, 1.5f);
		return go;
	}

	private static BackgroundSprite Background(string name, int depth, int row, float width, float moveRate)
	{
		BackgroundSprite background = Sprite<BackgroundSprite>(Engine.Prefab(name), depth, row, 0, width);
		background.mMoveRate = moveRate;
		return background;
	}

	/// <summary>
	/// A sprite of 64-texel cells: the animation runs along a row of the sheet.
	/// </summary>
	private static T Sprite<T>(GameObject go, int depth, int row, int length, float scale) where T : SpriteAnimation
	{
		T sprite = go.AddComponent<T>();
		sprite.mDepth = depth;
		sprite.mFrameY = row;
		sprite.mFrameWidth = 64;
		sprite.mFrameHeight = 64;
		sprite.mAnimationLength = length;
		sprite.mAnimationSpeed = 0.1f;
		sprite.mScaleX = scale;
		sprite.mScaleY = scale;
		return sprite;
	}

	private static AudioSource Music(string name)
	{
		AudioSource source = new GameObject(name).AddComponent<AudioSource>();
		source.clip = Clip(name);
		// AudioSource clamps volume to 0..1, so 0.35 is stored as given.
		source.volume = 0.35f;
		return source;
	}

	private static Material Sheet(int size)
	{
		Material material = new Material();
		// The size is the divisor in PixelCoordToUVCoord: a 64-texel cell on the 2048 sheet spans
		// 64 / 2048 = 0.03125 in UV.
		material.mainTexture = new Texture2D(size, size);
		material.mainTexture.name = "Sheet" + size;
		return material;
	}

	private static AudioClip Clip(string name)
	{
		return (AudioClip)Asset(typeof(AudioClip), name);
	}

	/// <summary>
	/// A new object holding T, with each empty art, sound and font field of T given a blank
	/// placeholder named after the field (arrays get arrayLength of them).
	/// </summary>
	private static T Add<T>(string name, int arrayLength) where T : Component
	{
		T component = new GameObject(name).AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
			// Arrays are judged by their element type, so a Texture2D[] field qualifies. Fields
			// that are already set, and fields of any other type, are left alone.
			if (field.GetValue(component) != null || (type != typeof(Texture) && type != typeof(Texture2D) && type != typeof(AudioClip) && type != typeof(Font)))
			{
				continue;
			}
			if (!field.FieldType.IsArray)
			{
				field.SetValue(component, Asset(type, field.Name));
				continue;
			}
			// The placeholders are named after the field plus their index, 0 to arrayLength - 1.
			Array assets = Array.CreateInstance(type, arrayLength);
			for (int i = 0; i < arrayLength; i++)
			{
				assets.SetValue(Asset(type, field.Name + i), i);
			}
			field.SetValue(component, assets);
		}
		return component;
	}

	private static Object Asset(Type type, string name)
	{
		// Every clip lasts 2 seconds. With 1/30 s frames, a clip that does not loop stops playing
		// after about 60 frames. Textures are 1 by 1.
		Object asset = type == typeof(AudioClip) ? new AudioClip { length = 2 } : type == typeof(Font) ? new Font() : (Object)new Texture2D(1, 1);
		asset.name = name;
		return asset;
	}
}
