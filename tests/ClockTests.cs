using System.Linq;
using UnityEngine;
using Xunit;

// The stage clock, cherries and chests, and the end of a stage: the reward screen and the time-out.
public class ClockTests : Rig
{
	Stage s;

	// Stands in for the reward screen's clips that bring a chest or the fruit down out of view.
	class Sink : MonoBehaviour
	{
		void OnEnable() { transform.localPosition = Vector3.zero; }
		void Update() { transform.localPosition = transform.localPosition + Vector3.up * (-4 * Time.deltaTime); }
	}

	int Cherries { get { return GameGlobal.Instance.mGameProgress.cherryTemp; } }

	void NoErrors() { Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors)); }

	// A tap on an end screen's button, through that screen's camera.
	static void Press(MonoBehaviour screen, Collider button)
	{
		Vector3 p = EngineHost.ScreenPoint(screen.GetComponent<Camera>(), button.transform.position);
		EngineHost.Click(p.x, p.y);
	}

	[Theory]
	[InlineData("reload", StageRig.Scene)]
	[InlineData("menu", "Main_GUI")]
	[InlineData(null, "Main_GUI")]
	public void AtZeroTheTimeOutScreenOpensItsRetryReloadsTheStageAndMenuOpensTheMenu(string button, string scene)
	{
		s = StageRig.Load(st => st.Clock.timeScene = 2);
		Assert.False(s.Reward.gameObject.active || s.TimeOut.gameObject.active);
		EngineHost.Run(1.5f);
		Assert.Equal("1", s.Text("RELOJ_GUI/TimeText").text);
		Assert.False(s.TimeOut.gameObject.active);
		EngineHost.Run(1);
		Assert.Equal("0", s.Text("RELOJ_GUI/TimeText").text);
		Assert.True(s.TimeOut.gameObject.active);

		// The screen freezes Maya, turns off the HUD and radar cameras, fades the music, then sounds.
		EngineHost.Run(1.5f);
		Assert.True(s.Maya.inTutorial);
		Assert.False(s.HudCamera.enabled || s.PatrolCam.GetComponent<Camera>().enabled);
		Assert.True(s.Sound("Ambient").volume <= 0);
		Assert.Equal(1, EngineHost.TimesPlayed(s.Sound("sc10")));
		Assert.Equal(0.1f, s.TimeOut.transform.Find("Plano1x1").animation["cameraTransitionIN"].normalizedTime, 3);

		AudioSource click = s.Sound("click");
		if (button == null)
		{
			EngineHost.PressKey(KeyCode.Escape);
			EngineHost.Step();
		}
		else Press(s.TimeOut, s.TimeOut.transform.Find(button).collider);
		Assert.Equal(new[] { StageRig.Scene, scene }, EngineHost.LoadedScenes);
		Assert.Equal(1, EngineHost.TimesPlayed(click));
		Assert.Equal(1f, Time.timeScale);
		NoErrors();
	}

	[Fact]
	public void TheClockCountsDownAndDamageTimeBonusAndCherriesChangeItAndItsTexts()
	{
		s = StageRig.Load();
		Assert.Equal("The Meadow-1", s.Text("RightSide/levelNum").text);
		EngineHost.Run(2.5f);
		Assert.Equal("0/3", s.Text("CherryText").text);
		Assert.Equal("298", s.Text("RELOJ_GUI/TimeText").text);
		Assert.Equal("298", s.Text("RELOJ_GUI/TimeText/shadow").text);

		// A hit costs 20 seconds, in red, and shakes the clock.
		GameObject damaged = s.HudObject("RELOJ_GUI/damaged"), plus = s.HudObject("RELOJ_GUI/plusTimeGreen");
		TextMesh time = s.Text("RELOJ_GUI/TimeText"), sign = s.Text("RELOJ_GUI/TimeText/plusMinus");
		Animation shake = s.HudObject("RELOJ_GUI").animation;
		int clock = s.Clock.timeScene;
		s.Clock.damageTime();
		Assert.Equal(clock - 20, s.Clock.timeScene);
		Assert.True(damaged.active && sign.gameObject.active && shake.IsPlaying("relojGUI"));
		Assert.Equal("-20", sign.text);
		Assert.Equal(Color.red, time.renderer.material.color);

		// Three seconds of grace: a second hit costs nothing; after them the clock is white again.
		EngineHost.Run(1);
		clock = s.Clock.timeScene;
		s.Clock.damageTime();
		Assert.Equal(clock, s.Clock.timeScene);
		EngineHost.Run(2.1f);
		Assert.False(damaged.active || sign.gameObject.active || shake.isPlaying);
		Assert.Equal(Color.white, time.renderer.material.color);
		clock = s.Clock.timeScene;
		s.Clock.damageTime();
		Assert.Equal(clock - 20, s.Clock.timeScene);
		EngineHost.Run(3.1f);

		// A beaten enemy gives 20 seconds, green.
		clock = s.Clock.timeScene;
		s.Clock.AddTime();
		Assert.Equal(clock + 20, s.Clock.timeScene);
		Assert.Equal("+20", sign.text);
		Assert.True(plus.active);
		Assert.Equal(Color.green, time.renderer.material.color);
		EngineHost.Run(3.1f);
		Assert.False(plus.active || sign.gameObject.active);

		// A cherry gives 100 seconds and counts toward the stars.
		clock = s.Clock.timeScene;
		s.Clock.addCherry();
		Assert.Equal(clock + 100, s.Clock.timeScene);
		Assert.Equal("+100", sign.text);
		Assert.Equal(1, Cherries);
		Assert.Equal("1/3", s.Text("CherryText").text);
		NoErrors();
	}

	[Fact]
	public void MayaFlyingIntoAChestOpensItOnceAndAddsACherry()
	{
		ChestTimeTrigger chest = null;
		AudioSource sound = null;
		s = StageRig.Load(st =>
		{
			GameObject go = new GameObject("Chest");
			go.transform.position = new Vector3(0, 0.5f, 6);
			go.AddComponent<BoxCollider>().isTrigger = true;
			sound = go.AddComponent<AudioSource>();
			chest = go.AddComponent<ChestTimeTrigger>();
			chest.chest_new = Stage.Clips(Stage.Child(go, "chest").AddComponent<Animation>(), "chest_new");
			chest.timeAnim = Stage.Child(go, "time");
			chest.timeAnim.active = false;
		});
		int clock = s.Clock.timeScene;
		EngineHost.SetAxis("Vertical", 1);
		Assert.True(EngineHost.RunUntil(() => sound.isPlaying, 3));
		Assert.True(chest.chest_new.IsPlaying("chest_new"));
		Assert.False(chest.timeAnim.active);
		EngineHost.Run(0.5f);
		Assert.True(chest.timeAnim.active);
		Assert.Equal(0, Cherries);
		EngineHost.Run(0.5f);
		Assert.Equal(1, Cherries);
		Assert.Equal("1/3", s.Text("CherryText").text);
		Assert.True(s.Clock.timeScene > clock + 90);

		// Flying back through it gives nothing more.
		EngineHost.Run(1);
		EngineHost.SetAxis("Vertical", -1);
		EngineHost.Run(3);
		Assert.True(s.Player.transform.position.z < 5);
		Assert.Equal(1, Cherries);
		Assert.Equal(1, EngineHost.TimesPlayed(sound));
		NoErrors();
	}

	// The stage's fruit on its way home, next to the place where it is put, with an ant about.
	FollowerObjectTransportNavMeshObstacle fruit;
	PlaceObject home;
	FollowerController ant;

	void LoadWithFruit()
	{
		s = StageRig.Load(st =>
		{
			home = new GameObject("Home").AddComponent<PlaceObject>();
			home.transform.position = new Vector3(4, 0, 4);
			home.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			GameObject go = new GameObject("Fruit");
			go.transform.position = new Vector3(4, 0, 3.6f);
			go.AddComponent<NavMeshAgent>();
			go.AddComponent<Rigidbody>().isKinematic = true;
			Stage.Child(go, "mRender");
			GameObject count = Stage.Child(go, "count");
			count.AddComponent<Renderer>();
			Stage.Child(count, "shadow").AddComponent<TextMesh>();
			fruit = go.AddComponent<FollowerObjectTransportNavMeshObstacle>();
			fruit.isFruit = true;
			fruit.minNumTransporters = 0;
			fruit.mCollider = go.AddComponent<BoxCollider>();
			fruit.mUpdateText = count.AddComponent<TextMesh>();
			ant = st.AddWorker(new Vector3(-3, 0, 2));
			foreach (GameObject drop in new[] { st.Reward.chest01, st.Reward.chest02, st.Reward.fruit }) drop.AddComponent<Sink>();
		});
	}

	[Theory]
	[InlineData("next", "PROT_STAGE02")]
	[InlineData("reload", StageRig.Scene)]
	[InlineData("menu", "Main_GUI")]
	[InlineData(null, "Main_GUI")]
	public void TheFruitCarriedHomeSavesTheStarsAndTheRewardButtonsLoadTheirScene(string button, string scene)
	{
		LoadWithFruit();
		rewardWin r = s.Reward;
		s.Clock.addCherry();
		fruit.toPlaceTransport(home.transform);
		EngineHost.Run(0.5f);

		// The fruit is the second cherry: two stars saved for the first stage, the second unlocked.
		Assert.True(r.gameObject.active);
		Assert.Equal(new[] { 2, 0 }, new[] { EncryptedPlayerPrefs.GetInt("level01", -9), EncryptedPlayerPrefs.GetInt("level02", -9) });
		Assert.Equal(0, Cherries);
		Assert.False(s.Player.active || ant.gameObject.active);
		Assert.False(s.Camera.enabled || s.HudCamera.enabled || s.Controller.enabled);
		int clock = s.Clock.timeScene;

		// The music gives way to the screen's, then two rewards, each with a star, a sound and a burst.
		Assert.True(EngineHost.RunUntil(() => r.next.renderer.enabled, 10));
		Assert.Equal(clock, s.Clock.timeScene);
		Assert.False(s.TimeOut.gameObject.active);
		Assert.True(s.Sound("Ambient").volume <= 0 && r.ambient.volume > 0.95f && r.ambient.isPlaying);
		Assert.True(r.star01.gameObject.active && r.star02.gameObject.active);
		Assert.False(r.star03.gameObject.active);
		Assert.Equal(new[] { 0, 1, 1, 2 }, new[] { r.r1, r.r2, r.r3 }.Select(EngineHost.TimesPlayed).Concat(new[] { EngineHost.TimesPlayed(r.particle01) }));
		Assert.True(r.reload.collider.enabled && r.menu.collider.enabled);

		AudioSource click = s.Sound("click");
		if (button == null)
		{
			EngineHost.PressKey(KeyCode.Escape);
			EngineHost.Step();
		}
		else Press(r, r.transform.Find(button).collider);
		Assert.Equal(new[] { StageRig.Scene, scene }, EngineHost.LoadedScenes);
		Assert.Equal(1, EngineHost.TimesPlayed(click));
		Assert.Equal(1f, Time.timeScale);
		NoErrors();
	}

	// Shown again, the reward screen lights its stars from the first one.
	[Fact]
	public void TheRewardScreenShownAgainStartsItsStarsOver()
	{
		LoadWithFruit();
		rewardWin r = s.Reward;
		GameGlobal.Instance.mGameProgress.cherryTemp = 1;
		for (int i = 0; i < 2; i++)
		{
			r.gameObject.active = false;
			r.gameObject.active = true;
			Assert.True(EngineHost.RunUntil(() => r.next.renderer.enabled, 10));
			Assert.True(r.star01.gameObject.active);
		}
		NoErrors();
	}
}
