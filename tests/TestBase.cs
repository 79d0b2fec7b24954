using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// Engine state is process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// Each test starts from a fresh engine and its own save folder, as a fresh install does.
	public abstract class TestBase : IDisposable
	{
		protected readonly string dataDir;
		protected readonly Session player = new Session();

		protected TestBase()
		{
			dataDir = Path.Combine(Path.GetTempPath(), "animalpark-test-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			Engine.Reset();
			UnityEngine.Random.rng = new System.Random(7);
			Scenes.Register();
		}

		public void Dispose()
		{
			Engine.Reset();
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
			try { Directory.Delete(dataDir, true); } catch (IOException) { }
		}

		// Restarts the player on the same save folder, as closing and reopening the app does.
		protected void Restart(string scene)
		{
			Engine.Reset();
			player.Start(scene);
		}

		// The kept managers, as ObjectLoader's prefabs make them.
		protected static void Managers()
		{
			Engine.Build(() =>
			{
				GameObject save = new GameObject("SaveManager");
				save.AddComponent<SaveManager>();
				save.AddComponent<StreamSystem>();
				new GameObject("AnimalPrefabManager").AddComponent<AnimalPrefabManager>();
				new GameObject("SceanInfo").AddComponent<SceanInfo>();
			});
		}

		// Writes a save as an earlier run would have left it: these products owned.
		protected static void SavedWith(params ShopDefine.eProductID[] products)
		{
			Managers();
			foreach (ShopDefine.eProductID p in products) { AnimalUtil.Unlock_AnimalPack(p); }
			SaveUtil.Save();
			Engine.Reset();
		}

		protected void Run(params string[] commands)
		{
			foreach (string c in commands) { player.Run(c); }
		}

		protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

		protected static bool Logged(string text) { return Engine.log.Any(l => l.Contains(text)); }

		protected static bool Drawn(string what) { return GUI.lastScreen.Any(d => d.what.StartsWith(what)); }

		protected static Rect RectOf(string what) { return GUI.lastScreen.Last(d => d.what.StartsWith(what)).rect; }

		// The GUI point where the first camera sees an animal's body.
		protected static string At(Component animal)
		{
			CapsuleCollider c = animal.GetComponent<CapsuleCollider>();
			Vector3 v = Camera.allCameras[0].WorldToViewportPoint(animal.transform.TransformPoint(c.center));
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", v.x * 1280, (1 - v.y) * 720);
		}

		// Taps the middle of the last drawn item whose texture name starts with what.
		protected void TapOn(string what)
		{
			Rect r = RectOf(what);
			player.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", r.x + r.width / 2, r.y + r.height / 2));
		}
	}
}
