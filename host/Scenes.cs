// The scenes that Unity would load from the build: blank placeholder objects with only the names and
// components the game looks up. Registered with the engine stand-in, so Application.LoadLevel* builds them.
using System;
using System.Reflection;
using UnityEngine;
using SceneInfo = SystemTask.SystemSceneInfo;

namespace Host
{
	public static class Scenes
	{
		static readonly string[] FADE_ROOTS = {
			"UI_masterFade(2D)", "UI_halfFade(2D)", "UI_below_h_Fade(2D)", "UI_masterWhiteFade(2D)", "UI_activeFade(2D)",
		};
		const string LOADING_PANEL = "Camera/Anchor/Panel/all_loading";

		public static void Register()
		{
			EngineLoop.RegisterScene("title", Director<DirectorBase>);
			EngineLoop.RegisterScene("dungeon", Director<DungeonDirector>);
			EngineLoop.RegisterScene("*", Director<DirectorBase>);
			EngineLoop.RegisterScene("UI_fade", Fade);
			EngineLoop.RegisterScene("UI_loading", Loading);
			RegisterApart();
		}

		// A game scene: the layer roots that SystemSceneInfo finds (the director's Awake looks them up),
		// then the director.
		static void Director<T>() where T : DirectorBase
		{
			Layers();
			new GameObject("Director").AddComponent<T>();
		}

		// The layer roots with their cameras and panels.
		static void Layers()
		{
			for (int i = 0; i < (int)SceneInfo.ELayer.MAX; i++)
			{
				GameObject layer = new GameObject(SceneInfo.LAYER_OBJECT_PATH[i]);
				Child(layer, "Camera", typeof(UICamera));
				if (SceneInfo.PANAL_PATH[i].Length > 0)
				{
					Child(layer, "Camera/Anchor/Panel");
				}
			}
		}

		// The overlays Fade looks for, each with its widget; the master fade also holds the activity text.
		static void Fade()
		{
			new GameObject("UI_fade");
			foreach (string name in FADE_ROOTS)
			{
				Child(new GameObject(name), "Camera/Anchor/Panel/fade", typeof(UISprite));
			}
			Child(GameObject.Find(FADE_ROOTS[0]), "Camera/Anchor/Panel/activity", typeof(UISysLabel));
		}

		// The loading screen NowLoading looks up: tips labels, the 00a frame and the lantern.
		static void Loading()
		{
			new GameObject("UI_loading");
			GameObject root = new GameObject("UI_loading(2D)");
			Child(root, LOADING_PANEL + "/loading_long/loading_font_01", typeof(UISysLabel));
			Child(root, LOADING_PANEL + "/loading_long/loading_font_02", typeof(UISysLabel));
			Child(root, LOADING_PANEL + "/loading_long/ioading_waku", typeof(UISprite));
			Child(root, LOADING_PANEL + "/loading_lantern", typeof(UISprite));
		}

		// ---- The scenes of the components that stand apart from the game's flow, each
		// started by its name: `dotnet run --project host -- <scene>`. Each holds its component and what
		// the component reads, no more.

		static void RegisterApart()
		{
			EngineLoop.RegisterScene("viewbattle", ViewBattle);
			EngineLoop.RegisterScene("viewer", () => Viewer(true));
			EngineLoop.RegisterScene("viewermodels", () => Viewer(false));
			EngineLoop.RegisterScene("snstest", SnsTest);
			EngineLoop.RegisterScene("testeffanim", () => new GameObject("TestEffAnim").AddComponent<TestEffAnim>());
			EngineLoop.RegisterScene("luaresource", LuaResource);
			EngineLoop.RegisterScene("lightprobes", () => new GameObject("LightProbes").AddComponent<LightProbesPointParam>());
			EngineLoop.RegisterScene("inventory", Inventory);
			EngineLoop.RegisterScene("browser", Browser);
		}

		/// <summary>The addresses the scene "browser" loads: the command line's after the scene name.</summary>
		public static string[] Addresses = new string[0];

		// What the server serves a scene beyond the game's own. TestEffAnim's clip is in the asset list, so
		// the start downloads it (TestEffAnim waits for a download) and TestEffAnim then loads it. The
		// battle viewer's bosses (a camera rig holding the model and its clips) and its players' effect.
		public static void Serve(string scene, LocalServer.GameServer server)
		{
			if (scene == "testeffanim")
			{
				server.Files["AssetList.txt"] = "5001,0\n13,UIData/prefab/00/anim_DLgauge,5,1\n";
				server.Files["UIData/prefab/00/anim_DLgauge.assetbundle"] = "# AnimationClip\n";
			}
			else if (scene == "viewbattle")
			{
				foreach (string boss in new[] { "_05202300", "_05202300_Test2", "_05202300_Test3" })
					server.Files["3DChara/Boss/" + boss + ".assetbundle"] = "# prefab\n.:\ncamera: BossCamera, Animation camera_default\n"
						+ "camera/model: BossChara, Animation enter fw at_01 at_02 dmg_01 dmg_02 die";
				server.Files["Effect/Cmn_hit_10_red.assetbundle"] = "# prefab\n.:";
			}
			else if (scene == "browser" && Addresses.Length == 0)
			{
				Addresses = new[] { server.PublicBase + "/page/HELP" };
			}
		}

		// The battle viewer puts its battle on the layers (the system's scene info looks them up).
		static void ViewBattle()
		{
			Layers();
			new GameObject("ViewBattleDirector").AddComponent<ViewBattleDirector>();
		}

		// The model viewer: its camera, the swipe menu under a panel (it tells its parent when a swipe starts
		// and ends) holding the models by name (a page each over the whole screen), and, unless in model mode,
		// a boss with its clips (BossChara sorts them by name prefix) below a rig.
		static void Viewer(bool boss)
		{
			Camera camera = new GameObject("Camera").AddComponent<Camera>();
			camera.transform.position = new Vector3(0f, 1f, -10f);
			UISwipeMenu menu = Child(new GameObject("Panel"), "Menu", typeof(UISwipeMenu)).GetComponent<UISwipeMenu>();
			menu.areaWidth = menu.areaHeight = 4000f;
			menu.pageMaxX = ViewerDirector.VIEW_OBJECT_NAME[0].Length;
			foreach (string[] names in ViewerDirector.VIEW_OBJECT_NAME)
				foreach (string name in names) Child(menu.gameObject, name);
			BossChara bossChara = null;
			if (boss)
			{
				Animation clips = Child(new GameObject("Boss"), "Model", typeof(Animation)).animation;
				foreach (string name in new[] { "enter", "fw", "at_01", "at_02", "dmg_01", "dmg_02", "die" })
					clips.AddClip(new AnimationClip { name = name }, name);
				bossChara = clips.gameObject.AddComponent<BossChara>();
			}
			ViewerDirector viewer = new GameObject("ViewerDirector").AddComponent<ViewerDirector>();
			Serialized(viewer, "m_bossChara", bossChara);
			Serialized(viewer, "m_camera", camera);
			Serialized(viewer, "m_menu", menu);
			Serialized(viewer, "m_dispAnmButton", boss);
		}

		// The social test bench turns a "Cylinder"; the listener logs the Twitter events.
		static void SnsTest()
		{
			new GameObject("Cylinder");
			GameObject bench = new GameObject("testDirector_SNSPrime31");
			bench.AddComponent<testDirector_SNSPrime31>();
			bench.AddComponent<MyTwitterCommonEventListener>();
		}

		// The behaviour reads its script's path in Awake: set before the object goes active.
		static void LuaResource()
		{
			GameObject go = new GameObject("LuaResource");
			go.SetActive(false);
			Serialized(go.AddComponent<KopiLuaControllerResourceBehaviour>(), "m_lua_path", "luaresource");
			go.SetActive(true);
		}

		// NGUI's inventory example: an item database, a character equipping items 0 and 1 on start with
		// attachment points for weapon and shield, a button equipping a random item, an equipment slot
		// and a storage slot.
		static void Inventory()
		{
			InvDatabase db = new GameObject("ItemDatabase").AddComponent<InvDatabase>();
			db.items.Add(new InvBaseItem { id16 = 0, name = "Sword", slot = InvBaseItem.Slot.Weapon, attachment = Model("Sword") });
			db.items.Add(new InvBaseItem { id16 = 1, name = "Shield", slot = InvBaseItem.Slot.Shield, attachment = Model("Shield") });
			db.items.Add(new InvBaseItem { id16 = 2, name = "Axe", slot = InvBaseItem.Slot.Weapon, attachment = Model("Axe") });
			GameObject character = new GameObject("Character");
			InvEquipment equipment = character.AddComponent<InvEquipment>();
			character.AddComponent<EquipItems>().itemIDs = new[] { 0, 1 };
			Child(character, "RightHand", typeof(InvAttachmentPoint)).GetComponent<InvAttachmentPoint>().slot = InvBaseItem.Slot.Weapon;
			Child(character, "LeftHand", typeof(InvAttachmentPoint)).GetComponent<InvAttachmentPoint>().slot = InvBaseItem.Slot.Shield;
			new GameObject("Equip Random Item").AddComponent<EquipRandomItem>().equipment = equipment;
			UIEquipmentSlot weapon = new GameObject("Weapon Slot").AddComponent<UIEquipmentSlot>();
			weapon.equipment = equipment;
			weapon.slot = InvBaseItem.Slot.Weapon;
			new GameObject("Storage Slot").AddComponent<UIStorageSlot>().storage = new GameObject("Storage").AddComponent<UIItemStorage>();
		}

		// The id SDK's page: the web view plug-in with its debug lines on, made ready, loading each address.
		static void Browser()
		{
			ZaltevikUnityBrowserPlugin browser = new GameObject("ZaltevikUnityBrowserPlugin").AddComponent<ZaltevikUnityBrowserPlugin>();
			browser.isDebug = true;
			browser.Init();
			foreach (string address in Addresses) browser.LoadURL(address);
		}

		// An item's model: a prefab with no file, so a blank placeholder.
		static GameObject Model(string name)
		{
			return (GameObject)Resources.Load("Inventory/" + name, typeof(GameObject));
		}

		// Sets a serialized field of the component, as the scene file does.
		static void Serialized(Component component, string field, object value)
		{
			component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
		}

		// The object at path below parent (made on the way where missing), with the given components.
		static GameObject Child(GameObject parent, string path, params Type[] components)
		{
			Transform t = parent.transform;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.Find(part);
				if (next == null)
				{
					next = new GameObject(part).transform;
					next.parent = t;
				}
				t = next;
			}
			foreach (Type type in components)
			{
				t.gameObject.AddComponent(type);
			}
			return t.gameObject;
		}
	}
}
