// The scenes that Unity would load from the build: blank placeholder objects with only the names and
// components the game looks up. Registered with the engine stand-in, so Application.LoadLevel* builds them.
using System;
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
		}

		// A game scene: the layer roots that SystemSceneInfo finds (the director's Awake looks them up),
		// then the director.
		static void Director<T>() where T : DirectorBase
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
			new GameObject("Director").AddComponent<T>();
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
