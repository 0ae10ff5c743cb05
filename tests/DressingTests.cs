/*
 * Builds a small scene for each scene-dressing script, advances the engine host by frames (Step)
 * or seconds (Run, RunUntil), and checks what the script did to transforms, animations, cameras,
 * materials, sounds or physics. Obj, Clips and Body make the bare objects. Tests whose script
 * reads its fields when it starts assign those fields inside the EngineHost.Build callback, and
 * settings such as the platform or screen size are set before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Scene dressing of the stages and menus, each script on the few objects its scene gives it.
public class DressingTests : Rig
{
	static GameObject Obj(string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	static Animation Clips(GameObject go, params string[] names)
	{
		Animation anim = go.AddComponent<Animation>();
		// Clips named "idle" or starting with "Rotar" loop and all others play once. The first
		// name is played at once, so at least one name is needed or names[0] throws.
		foreach (string n in names) EngineHost.AddClip(anim, n, 1f, n == "idle" || n.StartsWith("Rotar") ? WrapMode.Loop : WrapMode.Once);
		anim.Play(names[0]);
		return anim;
	}

	/// <summary>
	/// Compares vectors by the length of their difference, so any error under 0.01 passes; the
	/// message shows both vectors.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }

	// A body with a box, as Maya (layer 18) or an ant carries.
	static GameObject Body(string name, int layer, float x, float y = 0)
	{
		GameObject go = Obj(name, x, y);
		go.layer = layer;
		go.AddComponent<BoxCollider>();
		// Gravity is off so the body stays where the test puts it; tests move it by setting its
		// position.
		go.AddComponent<Rigidbody>().useGravity = false;
		return go;
	}

	[Theory]
	[InlineData(typeof(ChangeRotatePlants), "")]
	[InlineData(typeof(ChangeRotatePlants_p), "_p")]
	[InlineData(typeof(_ChangeRotatePlants), "")]
	public void ThePlantsTurnTheOtherWayOnlyOnMayasPass(Type script, string p)
	{
		Animation[] plants = new Animation[3];
		// Both bodies start 10 units from the zone at the origin, so nothing touches it until a
		// test moves one in.
		GameObject ant = Body("ant", 9, 10), maya = Body("Maya", 18, -10);
		EngineHost.Build(() =>
		{
			GameObject zone = Obj("plantTrigger");
			zone.AddComponent<BoxCollider>().isTrigger = true;
			dynamic change = zone.AddComponent(script);
			// Plant 0 gets clip "Rotar02" and plants 1 and 2 get "Rotar01", each with the
			// variant's suffix p.
			for (int i = 0; i < 3; i++) plants[i] = Clips(Obj("plant" + i), "Rotar0" + (i == 0 ? 2 : 1) + p);
			change.rotate1 = plants[0]; change.rotate2 = plants[1]; change.rotate3 = plants[2];
		});
		EngineHost.Step();
		// An ant (layer 9) entering the zone must leave every speed at 1.
		ant.transform.position = Vector3.zero;
		EngineHost.Step(2);
		Assert.Equal(1, plants[0]["Rotar02" + p].speed);
		Assert.Equal(1, plants[2]["Rotar01" + p].speed);
		// Maya entering reverses plants 0 and 2, while plant 1 keeps speed 1.
		maya.transform.position = Vector3.zero;
		EngineHost.Step(2);
		Assert.Equal(-1, plants[0]["Rotar02" + p].speed);
		Assert.Equal(1, plants[1]["Rotar01" + p].speed);
		Assert.Equal(-1, plants[2]["Rotar01" + p].speed);
		// At speed -1 time runs backwards: 5 steps take a 1-second clip from 0.5 to 0.4, which
		// holds when each step advances 0.02 s.
		plants[0]["Rotar02" + p].normalizedTime = 0.5f;
		EngineHost.Step(5);
		Assert.Equal(0.4f, plants[0]["Rotar02" + p].normalizedTime, 3);
	}

	[Theory]
	[InlineData(typeof(ChangeBufferAndPlayAmbient))]
	[InlineData(typeof(_ChangeBufferAndPlayAmbient))]
	public void TheAmbientSoundPlaysAtStart(Type script)
	{
		GameObject ambient = Obj("ambient");
		AudioSource source = ambient.AddComponent<AudioSource>();
		source.loop = true;
		ambient.AddComponent(script);
		EngineHost.Run(3);
		Assert.True(source.isPlaying);
		// Exactly one play over three seconds, so the looping source is started once and not
		// restarted every frame.
		Assert.Equal(1, EngineHost.TimesPlayed(source));
	}

	[Fact]
	public void DelayAnimPlaysItsClipWithinASecond()
	{
		GameObject flower = Obj("flower");
		Animation anim = flower.AddComponent<Animation>();
		// A 5-second clip, so once "sway" plays it is still playing when checked.
		EngineHost.AddClip(anim, "sway", 5f);
		flower.AddComponent<DelayAnim>();
		EngineHost.Step();
		Assert.False(anim.isPlaying);
		EngineHost.Run(1);
		Assert.True(anim.IsPlaying("sway"));
	}

	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer, false)]
	[InlineData(RuntimePlatform.Android, true)]
	public void TheSystemFontIsKeptOffWindowsOnly(RuntimePlatform platform, bool sysFontKept)
	{
		EngineHost.Platform = platform;
		GameObject sysFont = null, textMesh = null;
		EngineHost.Build(() =>
		{
			DeleteSysFont delete = Obj("label").AddComponent<DeleteSysFont>();
			delete.sysFont = sysFont = Obj("sysFont");
			delete.textMesh = textMesh = Obj("textMesh");
		});
		EngineHost.Step();
		// The implicit bool conversion of a Unity object is false once it is destroyed. On Windows
		// sysFont is gone and textMesh kept; on Android the reverse.
		Assert.Equal(sysFontKept, (bool)sysFont);
		Assert.Equal(!sysFontKept, (bool)textMesh);
	}

	[Fact]
	public void LabelsFaceTheCamera()
	{
		GameObject cam = Obj("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.rotation = Quaternion.Euler(30, 45, 0);
		// Ten units back along its own forward, so the objects at the origin lie in front of the
		// camera.
		cam.transform.position = cam.transform.forward * -10; // the labels in its view
		GameObject label = Obj("label"), back = Obj("back"), hidden = Obj("hidden"), bare = Obj("bare");
		label.AddComponent<MeshRenderer>();
		back.AddComponent<MeshRenderer>();
		// With its renderer disabled this label is expected not to turn, keeping the default
		// forward (0, 0, 1).
		hidden.AddComponent<MeshRenderer>().enabled = false;
		label.AddComponent<FacingCamera>();
		back.AddComponent<FacingCamera>().inverse = true;
		hidden.AddComponent<FacingCamera>();
		// Bare has no renderer, so it follows only for a limited time after being enabled.
		bare.AddComponent<FacingCamera>();
		EngineHost.Step();
		Near(cam.transform.forward, label.transform.forward);
		Near(cam.transform.forward * -1, back.transform.forward);
		Near(Vector3.forward, hidden.transform.forward);
		Near(cam.transform.forward, bare.transform.forward);
		// A label without a renderer follows for 4 seconds after it is enabled, one with a renderer always.
		EngineHost.Run(4.1f);
		cam.transform.rotation = Quaternion.Euler(0, -60, 0);
		cam.transform.position = cam.transform.forward * -10;
		EngineHost.Step();
		Near(cam.transform.forward, label.transform.forward);
		// After 4.1 s the bare label has stopped following, so its forward stays more than 0.5
		// away from the camera's new forward.
		Assert.True((cam.transform.forward - bare.transform.forward).magnitude > 0.5f);
		// Deactivating and reactivating restarts its following window.
		bare.active = false;
		bare.active = true;
		EngineHost.Step();
		Near(cam.transform.forward, bare.transform.forward);
	}

	[Fact]
	public void FpsSetsTheFrameRateAndPhysicsStep()
	{
		Obj("fps").AddComponent<FPS>();
		EngineHost.Step();
		Assert.Equal(60, Application.targetFrameRate);
		// Float equality is exact here, so the script must assign exactly 0.03 and 0.5.
		Assert.Equal(0.03f, Time.fixedDeltaTime);
		Assert.Equal(0.5f, Time.maximumDeltaTime);
	}

	[Theory]
	[InlineData(1024, 768, true)]
	[InlineData(1280, 720, false)]
	public void TheLetterboxKeeps16To9WithTheBlackCameraBehind(int width, int height, bool letterboxed)
	{
		EngineHost.ScreenWidth = width;
		EngineHost.ScreenHeight = height;
		Camera main = null, black = null;
		EngineHost.Build(() =>
		{
			main = Obj("Main Camera").AddComponent<Camera>();
			black = Obj("black_camera").AddComponent<Camera>();
			main.gameObject.AddComponent<ForceAspectRatio>().black_camera = black;
		});
		Rect rect = main.rect;
		Assert.Equal(letterboxed, black.enabled);
		Assert.Equal(0, rect.x);
		Assert.Equal(1, rect.width);
		// Example for 1024x768: 1.3333 / 1.7778 gives a height of 0.75 and y = (1 - 0.75) / 2 =
		// 0.125. The 1280x720 case is exactly 16:9, so the rect stays full and the black camera
		// stays disabled.
		Assert.Equal(letterboxed ? 1024f / 768 / (16f / 9) : 1, rect.height, 4);
		Assert.Equal(letterboxed ? (1 - rect.height) / 2 : 0, rect.y, 4);
	}

	[Theory]
	[InlineData(typeof(RimAnimation01), 1)]
	[InlineData(typeof(RimAnimation02), 0)]
	public void TheRimColourPulsesOnTheSharedMaterial(Type script, int channel)
	{
		GameObject ant = Obj("ant"), other = Obj("ant2");
		// One material on two renderers; reading it through the other renderer proves the script
		// changes the shared material, not a copy.
		Material outline = new Material();
		outline.SetColor("_RimColor", new Color(0.7f, 0.6f, 0.2f, 1));
		ant.AddComponent<MeshRenderer>().sharedMaterial = outline;
		other.AddComponent<MeshRenderer>().sharedMaterial = outline;
		ant.AddComponent(script);
		List<float> values = new List<float>();
		for (int i = 0; i < 150; i++)
		{
			EngineHost.Step();
			Color c = other.renderer.sharedMaterial.GetColor("_RimColor");
			// Channel 0 samples red and channel 1 green; the other colour channels must stay at
			// their starting values.
			values.Add(channel == 0 ? c.r : c.g);
			Assert.Equal(channel == 0 ? 0.6f : 0.7f, channel == 0 ? c.g : c.r);
			Assert.Equal(0.2f, c.b);
		}
		int turns = 0;
		for (int i = 2; i < values.Count; i++)
			if ((values[i] - values[i - 1]) * (values[i - 1] - values[i - 2]) < 0) turns++;
		Assert.True(turns >= 4, "turns " + turns);
		// The first 50 samples are dropped before the range check, leaving swings between about
		// 0.5 and 1.
		values.RemoveRange(0, 50);
		Assert.InRange(values.Min(), 0.47f, 0.52f);
		Assert.InRange(values.Max(), 0.98f, 1.03f);
	}

	[Fact]
	public void ButterfliesAreEmittedNowAndThen()
	{
		ParticleSystem one = null, two = null;
		EngineHost.Build(() =>
		{
			butterfly b = Obj("butterflies").AddComponent<butterfly>();
			b.mBut = one = Obj("but1").AddComponent<ParticleSystem>();
			b.mBut2 = two = Obj("but2").AddComponent<ParticleSystem>();
			one.Play();
			two.Play();
		});
		EngineHost.Run(4.9f);
		// For the first 4.9 s both systems are stopped and emit nothing, even though the Build
		// callback played them.
		Assert.True(one.isStopped && two.isStopped);
		Assert.Equal(0, EngineHost.Emitted(one) + EngineHost.Emitted(two));
		EngineHost.Run(19);
		// Over the next 19 s each system must emit once or twice.
		Assert.InRange(EngineHost.Emitted(one), 1, 2);
		Assert.InRange(EngineHost.Emitted(two), 1, 2);
	}

	[Theory]
	[InlineData(typeof(correctRotation))]
	[InlineData(typeof(_correctRotation))]
	public void CorrectRotationTurnsTheLocalYawTo180(Type script)
	{
		GameObject parent = Obj("parent"), child = Obj("child");
		parent.transform.rotation = Quaternion.Euler(0, 90, 0);
		child.transform.parent = parent.transform;
		child.transform.localEulerAngles = new Vector3(20, 40, 10);
		child.AddComponent(script);
		EngineHost.Step();
		// Local x and z (20 and 10) are kept and only local yaw becomes 180; the parent's
		// 90-degree yaw does not affect the local angles.
		Near(new Vector3(20, 180, 10), child.transform.localEulerAngles);
	}

	[Fact]
	public void TheButtonSlidesOutThenBackToTheScreenEdge()
	{
		// An orthographic GUI camera, 5 high, 16:9: the right edge is at x = 5 * 16 / 9. mRender is a part
		// beside the button: the script hides it while sliding and shows it when it touches the view's edge.
		Camera cam = Obj("GUICamera", 0, 0, -10).AddComponent<Camera>();
		cam.orthographic = true;
		// The marker is 1.5 units right of the button and parented to it, so it moves with the
		// button.
		GameObject button = Obj("button", 5), edge = Obj("edgeMarker", 6.5f);
		button.AddComponent<MeshRenderer>();
		edge.transform.parent = button.transform;
		Renderer marker = edge.AddComponent<MeshRenderer>();
		EngineHost.Build(() =>
		{
			adjustGUIButtonsRight adjust = button.AddComponent<adjustGUIButtonsRight>();
			adjust.mRender = marker;
			adjust.cam = cam;
		});
		float furthest = 0;
		for (int i = 0; i < 300; i++)
		{
			EngineHost.Step();
			furthest = Math.Max(furthest, button.transform.position.x);
			if (i == 10) Assert.False(marker.enabled);
		}
		// Worked value: 5 * 16 / 9 = 8.889.
		float right = 5 * 16f / 9;
		Assert.True(furthest + 1 > right);
		// The marker's x less 0.5 must end within 0.05 inside the right edge, i.e. the button
		// comes back until the marker reaches the view's edge.
		Assert.InRange(edge.transform.position.x - 0.5f, right - 0.05f, right);
		Assert.True(marker.enabled);
		Assert.True(button.renderer.enabled);
	}

	[Fact]
	public void MenuCharactersPlayTheirNextClipWhenTheFirstEnds()
	{
		Animation busy = null, free = null;
		EngineHost.Build(() =>
		{
			playBeforeAnims before = Obj("characters").AddComponent<playBeforeAnims>();
			busy = Clips(Obj("ben"), "intro", "idle");
			free = Clips(Obj("max"), "idle", "intro");
			// Max begins stopped, so it has no first clip to wait for, while Ben plays the
			// once-only 1-second "intro".
			free.Stop();
			// The three arrays are matched by index: each animation waits for its previous clip,
			// then plays its next one.
			before.animations = new[] { busy, free };
			before.animationPreviousNames = new[] { "intro", "intro" };
			before.animationNames = new[] { "idle", "idle" };
		});
		EngineHost.Run(0.2f);
		Assert.True(free.IsPlaying("idle"));
		EngineHost.Run(0.7f);
		// At 0.9 s Ben's 1-second intro is still running; by 1.05 s it has ended and "idle" has
		// started.
		Assert.True(busy.IsPlaying("intro"));
		EngineHost.Run(0.15f);
		Assert.True(busy.IsPlaying("idle"));
	}

	[Fact]
	public void MayaInTheMenuAlternatesRandomClipsWithHerIdle()
	{
		Animation maya = null;
		EngineHost.Build(() =>
		{
			playBeforeAnimsMayaGUI gui = Obj("mayaGUI").AddComponent<playBeforeAnimsMayaGUI>();
			maya = Clips(Obj("maya"), "intro", "idle", "wave", "jump");
			gui.animations = new[] { maya };
			gui.animationPreviousNames = new[] { "intro" };
			gui.animationNames = new[] { "idle" };
			gui.mRandomAnimName = new[] { "wave", "jump" };
		});
		// Records each change of clip, never the same name twice in a row, starting from the
		// "intro" already playing.
		List<string> played = new List<string> { "intro" };
		for (int i = 0; i < 1500; i++)
		{
			EngineHost.Step();
			foreach (string n in new[] { "intro", "idle", "wave", "jump" })
				if (maya.IsPlaying(n) && played[played.Count - 1] != n) played.Add(n);
		}
		Assert.Equal("idle", played[1]);
		Assert.True(played.Count >= 8, string.Join(",", played));
		for (int i = 2; i < played.Count; i++)
			Assert.Equal(i % 2 == 1, played[i] == "idle");
		for (int i = 4; i < played.Count; i += 2)
			Assert.NotEqual(played[i - 2], played[i]);
	}

	[Fact]
	public void ThePlatformFallsAfterBeingTouched()
	{
		GameObject platform = Obj("platCaida");
		platform.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
		Rigidbody body = platform.AddComponent<Rigidbody>();
		body.isKinematic = true;
		platform.AddComponent<platCaida>();
		EngineHost.Run(1);
		Assert.True(body.isKinematic);
		// Maya starts 1.3 above the 4x4 platform with gravity on, so she falls onto it.
		GameObject maya = Body("Maya", 18, 0, 1.3f);
		maya.GetComponent<Rigidbody>().useGravity = true;
		EngineHost.Run(0.5f);
		Assert.True(body.isKinematic);
		// Touching alone must not drop the platform: it stays kinematic and in place for the first
		// half second.
		Assert.Equal(0, platform.transform.position.y);
		Assert.True(EngineHost.RunUntil(() => !body.isKinematic, 0.5f));
		EngineHost.Run(0.5f);
		// Within half a second of turning non-kinematic it has fallen more than 0.5.
		Assert.True(platform.transform.position.y < -0.5f);
	}
}
