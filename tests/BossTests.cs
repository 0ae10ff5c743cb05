using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The three boss fights, each in its arena as its scene holds it, on the stage rig: the owl
// (99FinalBoss_Bird), the stinger (99FinalBoss_Stinger) and Teckla (99FinalBoss_Thekla). Maya's home
// is the origin, her ants (two of each kind) start by her; the boss stands ahead (+z).
public class BossTests : Rig
{
	Stage s;

	// Loads the boss's scene as the stage rig builds it, with Maya's ants (kept off the "Door00" area)
	// and the test's arena, and calls the ants to her.
	void Load(string scene, Action<Stage> arena)
	{
		StageRig.Register(st =>
		{
			foreach (Vector3 at in new[] { new Vector3(-1, 0, 2), new Vector3(1, 0, 2) })
			{
				st.AddWorker(at);
				st.AddTransporter(at + Vector3.forward);
				st.AddWarrior(at + Vector3.forward * 2);
			}
			foreach (NavMeshAgent agent in All<NavMeshAgent>()) agent.walkableMask = ~Door00;
			arena(st);
		}, scene);
		GameGlobal.GetInstance();
		EngineHost.Step();
		EngineHost.LoadScene(scene);
		EngineHost.Step();
		s = StageRig.Current;
		Call();
	}

	static readonly int Door00 = 1 << NavMesh.GetNavMeshLayerFromName("Door00");

	static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

	// Steps frames until the condition holds, at most the given game time.
	static bool Until(Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds; t += EngineHost.FrameTime)
		{
			if (condition()) return true;
			EngineHost.Step();
		}
		return condition();
	}

	void Tap(Vector3 world)
	{
		Vector3 p = s.ScreenPoint(world);
		EngineHost.Click(p.x, p.y);
	}

	// Maya flies to a point on the ground (the camera follows her).
	void FlyTo(Vector3 at)
	{
		s.Player.transform.position = at + new Vector3(0, 0.5f, 0);
		EngineHost.Step(2);
	}

	// The three call buttons: the ants within reach follow Maya.
	void Call()
	{
		foreach (string button in new[] { "Worker_BTN", "Transporter_BTN", "Warrior_BTN" }) s.Tap(button);
	}

	void NoErrors() { Assert.Equal(new string[0], EngineHost.Errors.ToArray()); }

	// ---- the owl ----

	// The bird plant: DestroyObject_Bird on the root, its tap collider (layer 16), counter, renderer
	// and breaking plant "Planta_Fruto_Pega/Bird_Planta_Rota"; its fruit hangs 4 up: a carried object
	// for two transporters, with a body.
	static DestroyObject_Bird BirdPlant()
	{
		GameObject go = new GameObject("Planta_Fruto");
		GameObject plant = Stage.Child(go, "Planta", 0, 1, 0);
		plant.AddComponent<Renderer>();
		GameObject hit = Stage.Child(go, "Collider", 0, 0.5f, 0);
		hit.layer = 16;
		DestroyObject_Bird d = go.AddComponent<DestroyObject_Bird>();
		d.mCollider = hit.AddComponent<BoxCollider>();
		d.mUpdateText = AntsTests.Counter(go);
		Stage.Clips(Stage.Child(Stage.Child(go, "Planta_Fruto_Pega"), "Bird_Planta_Rota").AddComponent<Animation>(), "Take 001");
		d.minNumWorkers = 2;
		d.mRenders = new[] { plant };
		FollowerObjectTransportNavMeshObstacle fruit = AntsTests.Carried<FollowerObjectTransportNavMeshObstacle>(new Vector3(0, 4, 1), 2, 1);
		fruit.speed = 6;
		fruit.transform.parent = go.transform;
		fruit.gameObject.AddComponent<Rigidbody>();
		d.fallBallTransport = fruit.gameObject;
		return d;
	}

	// The owl: its shadow on the ground (layer 19, the collider the warriors hit), agent, "Owl" mesh
	// and clips, shadow renderers, call sphere, sounds, four patrol points 3 from it, the bird plant it
	// grows where a dive hurts no one (hidden), and the spot it leaves.
	static EnemyBirdShadow Owl(Vector3 at)
	{
		GameObject go = new GameObject("Owl_Boss");
		go.layer = 19;
		go.transform.position = at;
		go.AddComponent<NavMeshAgent>();
		BoxCollider body = go.AddComponent<BoxCollider>();
		body.size = new Vector3(3, 2, 3);
		body.center = new Vector3(0, 1, 0);
		Stage.Child(Stage.Child(go, "Shadow"), "Owl_Shadow").AddComponent<Renderer>();
		Stage.Child(go, "Owl_Shadow_patrol").AddComponent<Renderer>();
		Stage.Clips(Stage.Child(go, "Owl").AddComponent<Animation>(), "Idle", "Attack", "Stun", "Damaged");
		Stage.Child(go, "Sphere_CallRender").AddComponent<Renderer>();
		foreach (string name in new[] { "sBirdAttack", "sOk", "sFail", "sBirdfly1", "sBirdfly2" }) Stage.Child(go, name).AddComponent<AudioSource>();
		EnemyBirdShadow owl = go.AddComponent<EnemyBirdShadow>();
		owl.speed = 4;
		owl.points = Enumerable.Range(0, 4).Select(i => Stage.Child(go, "Point0" + i, i % 2 == 0 ? 3 : -3, 0, i < 2 ? 3 : -3).transform).ToArray();
		owl.plantaNace = BirdPlant().gameObject;
		owl.plantaNace.active = false;
		owl.spot = new GameObject("Spot");
		Stage.Clips(Stage.Child(owl.spot, "spotMesh").AddComponent<Animation>(), "spot");
		return owl;
	}

	// A boss's dialog "AnimDialogNN" whose trigger's pop-up (one line) fires its action at the tap that
	// closes it.
	static popUpTutorial Dialog(string name, genericAnimAction end)
	{
		GameObject go = new GameObject(name);
		GameObject trigger = Stage.Child(go, "Trigger");
		popUpTutorial pop = trigger.AddComponent<popUpTutorial>();
		pop.dialog = new[] { name };
		pop.shouldRepeat = false;
		pop.lookAt = pop.mayaLookAt = Stage.Child(go, "lookAt", 0, 0, 6).transform;
		AnimEventConfigurator events = trigger.AddComponent<AnimEventConfigurator>();
		events.actionClicks = new[] { 0 };
		events.actions = new[] { end };
		events.preActions = new genericAnimAction[0];
		end.transform.parent = go.transform;
		return pop;
	}

	// Each round a dive that hurts no one grows a plant where Maya is; workers clear it and its fruit
	// falls; transporters carry it toward the owl and are called off it, and Maya flies home with her
	// ants; the owl dives on the fruit, is stunned, and the warriors hit it. After the fourth hit the
	// stars are saved for its scene and its end scene loads.
	[Fact]
	public void TheOwlStunnedByTheFruitFourTimesSavesTheStarsAndLoadsItsEnd()
	{
		EnemyBirdShadow owl = null;
		Load("99FinalBoss_Bird", st => owl = Owl(new Vector3(0, 0, 32)));
		for (int round = 1; round <= 4; round++)
		{
			DestroyObject_Bird plant = null;
			Assert.True(Until(() => (plant = All<DestroyObject_Bird>().FirstOrDefault(p => p.mCollider.active)) != null, 40));
			Assert.True(plant.transform.position.magnitude < 1.5f);
			FollowerObjectTransportNavMeshObstacle fruit = plant.fallBallTransport.GetComponent<FollowerObjectTransportNavMeshObstacle>();
			EngineHost.Run(0.5f);
			Tap(plant.mCollider.transform.position);
			Assert.True(Until(() => fruit.GetComponent<NavMeshAgent>().enabled, 3));
			Assert.False(plant.mCollider.active);
			Assert.Equal(0, fruit.transform.position.y, 3);
			Tap(fruit.mCollider.transform.position);
			Assert.True(Until(() => fruit.followState == 1, 3));
			FlyTo(new Vector3(0, 0, 30));
			Assert.True(Until(() => fruit.transform.position.z > 22, 5));
			s.Tap("All_BTN");
			EngineHost.Run(0.6f);
			Call();
			FlyTo(Vector3.zero);

			Assert.True(Until(() => owl.birdState == 3 && owl.collider.enabled, 15));
			Assert.True((owl.transform.position - fruit.transform.position).magnitude < 2.5f);
			Assert.True(EngineHost.TimesPlayed(owl.transform.Find("sOk").GetComponent<AudioSource>()) >= round * 2);
			Assert.False(s.Maya.isDamaging);
			EngineHost.Run(0.5f);
			Assert.False(fruit);
			FlyTo(owl.transform.position + new Vector3(0, 0, -8));
			Tap(owl.transform.position + Vector3.up);
			Assert.True(Until(() => owl.birdState == 4, 5));
			Assert.Equal(round, owl.numAttacks);
			FlyTo(Vector3.zero);
			EngineHost.Run(2);
			Call();
		}
		Assert.True(Until(() => EngineHost.LoadedScenes.Contains("99FinalBoss_Bird_CUTSCENE_END"), 15));
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt("level05", -1));
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("level06", -1));
		NoErrors();
	}

	// Three dives that hurt Maya, with no plant grown and no fruit about, open the first hint; the
	// owl hovers until its dialog is tapped through, then patrols again.
	[Fact]
	public void ThreeDivesThatHurtMayaOpenTheFirstHintAndTheOwlWaitsForIt()
	{
		EnemyBirdShadow owl = null;
		finishBirdTuto01AnimAction end = null;
		Load("99FinalBoss_Bird", st =>
		{
			owl = Owl(new Vector3(0, 0, 12));
			end = new GameObject("end").AddComponent<finishBirdTuto01AnimAction>();
			Dialog("AnimDialog01", end);
			end.mEnemyBird = owl;
		});
		Assert.True(Until(() => owl.birdState == 101, 60));
		Assert.Equal(3, EngineHost.TimesPlayed(s.Sound("myDamage")));
		Assert.DoesNotContain(All<DestroyObject_Bird>(), p => p.gameObject != owl.plantaNace);
		Assert.True(Until(() => s.Text("TutoText_maya").text == "AnimDialog01", 2));
		EngineHost.Run(5);
		Assert.Equal(101, owl.birdState);
		EngineHost.Click(20, 20);
		Assert.True(Until(() => owl.birdState == 1, 1));
		NoErrors();
	}

	// A dive on the fruit while Maya is within the owl's reach hurts her and does not stun it: the
	// fruit stays, and the second hint opens.
	[Fact]
	public void ADiveOnTheFruitThatHurtsMayaDoesNotStunTheOwlAndOpensTheSecondHint()
	{
		EnemyBirdShadow owl = null;
		FollowerObjectTransport fruit = null;
		Load("99FinalBoss_Bird", st =>
		{
			owl = Owl(new Vector3(0, 0, 16));
			fruit = AntsTests.Carried<FollowerObjectTransportNavMeshObstacle>(new Vector3(0, 0, 10), 2, 1);
			finishBirdTuto02AnimAction end = new GameObject("end").AddComponent<finishBirdTuto02AnimAction>();
			end.mEnemyBird = owl;
			Dialog("AnimDialog02", end);
		});
		Assert.True(Until(() => owl.birdState == 102, 25));
		Assert.Equal(1, EngineHost.TimesPlayed(s.Sound("myDamage")));
		Assert.True((owl.transform.position - fruit.transform.position).magnitude < 2.5f);
		Assert.True(fruit && !owl.collider.enabled);
		Assert.True(Until(() => s.Text("TutoText_maya").text == "AnimDialog02", 2));
		NoErrors();
	}

	// The owl patrols its points at random, the last of them too.
	[Fact]
	public void TheOwlPatrolsToItsLastPointToo()
	{
		EnemyBirdShadow owl = null;
		Load("99FinalBoss_Bird", st => owl = Owl(new Vector3(0, 0, 32)));
		NavMeshAgent agent = owl.GetComponent<NavMeshAgent>();
		Assert.True(Until(() => owl.birdState == 1 && agent.destination == owl.points[3].position, 30));
	}

	// ---- the stinger ----

	// The stinger: on the enemies' layer with its collider, agent, life text (and shadow), sounds, the
	// "Stinger" mesh and clips, the "Stamp" particles, its shadow, and the point it hovers at.
	static EnemyStinger Stinger(Vector3 at)
	{
		GameObject go = new GameObject("Stinger_Boss");
		go.layer = 19;
		go.transform.position = at;
		go.AddComponent<NavMeshAgent>();
		BoxCollider body = go.AddComponent<BoxCollider>();
		body.size = new Vector3(2, 2, 2);
		body.center = new Vector3(0, 1, 0);
		foreach (string name in new[] { "hit1", "hit2", "hitSound", "flySound" }) Stage.Child(go, name).AddComponent<AudioSource>();
		Stage.Clips(Stage.Child(go, "Stinger").AddComponent<Animation>(), "Idle", "Attack", "Load_Attack", "After_Attack", "Stun", "StunLoop", "Damaged");
		Stage.Child(go, "Stamp").AddComponent<ParticleSystem>();
		Stage.Child(go, "Shadow").AddComponent<Renderer>();
		EnemyStinger e = go.AddComponent<EnemyStinger>();
		e.speed = 2;
		e.mText = AntsTests.Counter(go);
		e.debugTransform = new GameObject("StingerPoint").transform;
		e.debugTransform.position = at;
		return e;
	}

	// The roots that hold the stinger's rock (DestroyObject_Stinger: tap collider on layer 16, counter,
	// breaking roots, renderer), and the rock: a carried object for two transporters that goes by itself
	// to "PlaceableObject/StingerPlaceable" (its tap collider hidden and its script off until the roots
	// are cleared), with Stinger_DestroyRoca and its breaking mesh.
	static DestroyObject_Stinger Roots(Vector3 at)
	{
		GameObject go = new GameObject("Raices");
		go.transform.position = at;
		GameObject roots = Stage.Child(go, "Raiz", 0, 0.5f, 0);
		roots.AddComponent<Renderer>();
		GameObject hit = Stage.Child(go, "Collider", 0, 0.5f, -1);
		hit.layer = 16;
		DestroyObject_Stinger d = go.AddComponent<DestroyObject_Stinger>();
		d.mCollider = hit.AddComponent<BoxCollider>();
		d.mUpdateText = AntsTests.Counter(go);
		Stage.Clips(Stage.Child(go, "FB_Stinger_Raiz_ANIM").AddComponent<Animation>(), "Take 001");
		d.minNumWorkers = 2;
		d.mRenders = new[] { roots };
		FollowerObjectTransportNavMeshObstacle rock = AntsTests.Carried<FollowerObjectTransportNavMeshObstacle>(at + Vector3.forward, 2, 2);
		rock.speed = 6;
		rock.isForStinger = rock.isForButton = true;
		rock.enabled = false;
		rock.mCollider.gameObject.active = false;
		rock.gameObject.AddComponent<Stinger_DestroyRoca>();
		Stage.Clips(Stage.Child(rock.gameObject, "FB_Stinger_Rock_ANIM").AddComponent<Animation>(), "Take 001");
		d.transportCollider = rock.mCollider;
		d.mFollower = rock;
		return d;
	}

	// The arena's doors, Door01 and Door02, and the navigation blocks beside them, Navigation01 (with
	// its sound) and Navigation02, each with its collider.
	static void Doors()
	{
		for (int i = 1; i <= 2; i++)
		{
			new GameObject("Door0" + i).transform.position = new Vector3(i * 6 - 9, 0, 45);
			GameObject nav = new GameObject("Navigation0" + i);
			Stage.Child(nav, "Collider", i * 6 - 9, 0, 45).AddComponent<BoxCollider>();
			if (i == 1) nav.AddComponent<AudioSource>();
		}
	}

	static void AssertDoorsOpen()
	{
		Assert.True(Until(() => GameObject.Find("Door02").transform.position.y < -1.9f, 10));
		Assert.True(GameObject.Find("Door01").transform.position.y < -1.9f);
		Assert.False(GameObject.Find("Navigation01/Collider").collider.enabled || GameObject.Find("Navigation02/Collider").collider.enabled);
		Assert.Equal(1, EngineHost.TimesPlayed(GameObject.Find("Navigation01").GetComponent<AudioSource>()));
		EngineHost.Run(0.5f);
		Assert.All(All<FollowerController>(), ant => Assert.NotEqual(0, ant.GetComponent<NavMeshAgent>().walkableMask & Door00));
	}

	// Warriors sent at the hovering stinger cost it nothing and are stung; workers clear the roots and
	// the transporters take the rock to its place, between Maya and the stinger: its charge at her ends
	// in the rock, which breaks, and it is stunned. Warriors called again bring its life to 0 now: it
	// flies away and the doors open, the ants may walk through them.
	[Fact]
	public void TheStingerLosesLifeOnlyWhileStunnedByARockAndAtZeroTheDoorsOpen()
	{
		EnemyStinger stinger = null;
		DestroyObject_Stinger roots = null;
		Load("99FinalBoss_Stinger", st =>
		{
			stinger = Stinger(new Vector3(0, 0, 30));
			roots = Roots(new Vector3(5, 0, 3));
			Stage.Child(new GameObject("PlaceableObject"), "StingerPlaceable", 0, 0, 12).AddComponent<PlaceObject>().kindOfObject = 2;
			Doors();
		});
		FollowerObjectTransportNavMeshObstacle rock = (FollowerObjectTransportNavMeshObstacle)roots.mFollower;
		FollowerController[] warriors = All<FollowerControllerWarrior>();
		Animation anim = stinger.transform.Find("Stinger").animation;
		Tap(roots.mCollider.transform.position);
		Tap(stinger.transform.position + Vector3.up);
		Assert.True(Until(() => rock.mCollider.active, 3));
		Tap(rock.mCollider.transform.position);
		Assert.True(Until(() => warriors.All(w => w.goToHome != 0), 4));
		Assert.Equal("3", stinger.mText.text);
		Assert.True(Until(() => rock.mCollider.gameObject.layer == 17, 4));
		Assert.True((rock.transform.position - new Vector3(0, 0, 12)).magnitude < 1);

		Assert.True(Until(() => anim.IsPlaying("Stun"), 5));
		Assert.InRange(stinger.transform.position.z, 12.5f, 16);
		Assert.False(s.Maya.isDamaging);
		Assert.True(rock.transform.Find("FB_Stinger_Rock_ANIM").gameObject.active);
		Assert.False(rock.transform.Find("mRender").gameObject.active);
		Assert.Equal(3, stinger.currentLife);
		Assert.True(Until(() => warriors.All(w => w.goToHome == 3), 3));
		FlyTo(new Vector3(0, 0, 24));
		s.Tap("Warrior_BTN");
		FlyTo(new Vector3(0, 0, 8));
		Tap(stinger.transform.position + Vector3.up);
		Assert.True(Until(() => stinger.currentLife <= 0, 5));
		AssertDoorsOpen();
		Assert.True(Until(() => stinger.transform.Find("Stinger").localPosition.z > 70, 6));
		Assert.False(rock);
		Assert.Equal(2, s.Maya.warriorsArray.length);
		NoErrors();
	}

	// A charge that stings Maya sends the stinger back to hover and opens its first tutorial; it
	// hovers until that is read, then charges again. Its next sting sends it to hover 5 seconds.
	[Fact]
	public void AStingOnMayaOpensTheStingersFirstTutorialAndItWaitsForIt()
	{
		EnemyStinger stinger = null;
		Load("99FinalBoss_Stinger", st =>
		{
			stinger = Stinger(new Vector3(0, 0, 20));
			finishStigerTuto01AnimAction end = new GameObject("end").AddComponent<finishStigerTuto01AnimAction>();
			end.mEnemyStiner = stinger;
			Dialog("AnimDialog01", end);
		});
		AudioSource hurt = s.Sound("myDamage");
		Assert.True(Until(() => EngineHost.TimesPlayed(hurt) == 1, 10));
		Assert.True(Until(() => s.Text("TutoText_maya").text == "AnimDialog01", 2));
		Assert.True(Until(() => (stinger.transform.position - stinger.debugTransform.position).magnitude < 0.5f, 5));
		EngineHost.Run(5);
		Assert.Equal(1, EngineHost.TimesPlayed(hurt));
		EngineHost.Click(20, 20);
		Assert.True(Until(() => EngineHost.TimesPlayed(hurt) == 2, 5));
		EngineHost.Run(4.5f);
		Assert.Equal(2, EngineHost.TimesPlayed(hurt));
		NoErrors();
	}

	// A charge at a worker busy at a bush far from Maya stings the ants there, not her.
	[Fact]
	public void AChargeAtABusyWorkerStingsTheAntsThereNotMaya()
	{
		DestroyObject bush = null;
		Load("99FinalBoss_Stinger", st =>
		{
			Stinger(new Vector3(0, 0, 20));
			bush = AntsTests.Obstacle(new Vector3(6, 0, 10), 3);
			Dialog("AnimDialog01", new GameObject("end").AddComponent<finishStigerTuto01AnimAction>());
		});
		Tap(bush.mCollider.transform.position);
		FlyTo(new Vector3(-15, 0, -5));
		Assert.True(Until(() => All<FollowerControllerWorker>().All(w => w.goToHome != 0), 8));
		Assert.Equal(0, EngineHost.TimesPlayed(s.Sound("myDamage")));
		NoErrors();
	}

	// A charge that meets a wall after a second ends there: the stinger turns in place for half a
	// second before its next charge.
	[Fact]
	public void AChargeEndedByAWallLetsTheStingerTurnInPlace()
	{
		EnemyStinger stinger = null;
		Load("99FinalBoss_Stinger", st =>
		{
			stinger = Stinger(new Vector3(0, 0, 30));
			GameObject wall = new GameObject("Wall");
			wall.layer = 9;
			wall.transform.position = new Vector3(0, 1, 15);
			wall.AddComponent<BoxCollider>().size = new Vector3(20, 2, 1);
		});
		float z = 30;
		Assert.True(Until(() => { bool stopped = z < 20 && stinger.transform.position.z == z; z = stinger.transform.position.z; return stopped; }, 10));
		EngineHost.Run(0.5f);
		Assert.Equal(z, stinger.transform.position.z);
		NoErrors();
	}

	// ---- Teckla ----

	// Teckla: on the enemies' layer, her collider (off except while she is down), "Teckla" mesh and
	// clips, sounds, three points where rocks also fall, the falling rock (hidden: "Rock" on layer 17
	// with its body, collider, sound and TecklaFallBall, its "Shadow" and "OriginRay" under the root),
	// the rock the ants carry (kind 3, for two transporters, with a body and a sound), and four places
	// of its kind before her, each with the part of her web it tears.
	static TecklaManager Teckla(Vector3 at)
	{
		GameObject go = new GameObject("Teckla_Boss");
		go.layer = 19;
		go.transform.position = at;
		BoxCollider body = go.AddComponent<BoxCollider>();
		body.size = new Vector3(4, 2, 4);
		body.center = new Vector3(0, 1, 0);
		TecklaManager t = go.AddComponent<TecklaManager>();
		t.attackCollider = body;
		t.anim = Stage.Clips(Stage.Child(go, "Teckla").AddComponent<Animation>(), "Idle", "Move", "MoveLoop", "Fall", "Stun", "Damaged", "Back");
		t.damagedSound = Stage.Child(go, "sDamaged").AddComponent<AudioSource>();
		t.shotSound = Stage.Child(go, "sShot").AddComponent<AudioSource>();
		t.points = Enumerable.Range(0, 3).Select(i => Stage.Child(go, "RockPoint" + i, i * 6 - 6, 0, -12).transform).ToArray();
		t.fallBall = new GameObject("FallBall");
		GameObject rock = Stage.Child(t.fallBall, "Rock");
		rock.layer = 17;
		rock.AddComponent<Rigidbody>();
		rock.AddComponent<SphereCollider>();
		rock.AddComponent<AudioSource>();
		TecklaFallBall fall = rock.AddComponent<TecklaFallBall>();
		fall.mRock = rock.transform;
		fall.mShadow = Stage.Child(t.fallBall, "Shadow").transform;
		fall.mShadow.gameObject.AddComponent<Renderer>();
		fall.originRay = Stage.Child(t.fallBall, "OriginRay").transform;
		FollowerObjectTransportNavMeshObstacle carried = AntsTests.Carried<FollowerObjectTransportNavMeshObstacle>(new Vector3(0, 0, -50), 2, 3);
		carried.speed = 6;
		carried.gameObject.AddComponent<Rigidbody>();
		carried.gameObject.AddComponent<AudioSource>();
		t.fallBallTransport = carried.gameObject;
		PlaceObject[] places = Enumerable.Range(0, 4).Select(i => AntsTests.Place(at + new Vector3(i * 5 - 7.5f, 0, -6), 3)).ToArray();
		GameObject[] web = Enumerable.Range(0, 4).Select(i => Stage.Child(go, "Web0" + i, i * 5 - 7.5f, 1, -4)).ToArray();
		t.placeable00 = places[0]; t.placeable01 = places[1]; t.placeable02 = places[2]; t.placeable03 = places[3];
		t.webPart00 = web[0]; t.webPart01 = web[1]; t.webPart02 = web[2]; t.webPart03 = web[3];
		return t;
	}

	// Runs until the condition holds, Maya flying aside from under each rock falling on her.
	bool Dodging(Func<bool> until, float seconds)
	{
		return Until(() =>
		{
			foreach (TecklaFallBall rock in All<TecklaFallBall>())
			{
				Vector3 d = rock.transform.position - s.Player.transform.position;
				if (d.y > 2 && d.x * d.x + d.z * d.z < 2.25f) s.Player.transform.position += new Vector3(3, 0, 0);
			}
			return until();
		}, seconds);
	}

	// Maya fetches the ants that are not with her (hurt ones once healed), calling each by its kind.
	void CallBack()
	{
		foreach (FollowerController ant in All<FollowerController>())
		{
			Assert.True(Dodging(() => !s.Maya.isDamaging && ant.goToHome != 1, 12));
			if (ant.shouldFollow) continue;
			FlyTo(ant.transform.position + new Vector3(0, 0, -2));
			s.Tap(new[] { "Worker_BTN", "Transporter_BTN", "Warrior_BTN" }[ant.gameObject.layer - 11]);
		}
	}

	// Idle, then an attack: the ground shakes (the camera rolls), and rocks fall on Maya, around her
	// and on Teckla's points: one hurts Maya where it lands, the blast of one hurts the ant standing at
	// a point (not an ant beside it), and each is gone a while after landing.
	[Fact]
	public void TecklasRocksHurtMayaAndTheAntsWhereTheyLand()
	{
		TecklaManager t = null;
		FollowerController under = null, beside = null;
		Load("99FinalBoss_Thekla", st =>
		{
			t = Teckla(new Vector3(0, 0, 30));
			under = Stage.Ant<FollowerControllerWorkerNavMesh>("Worker", 11, t.points[0].position);
			beside = Stage.Ant<FollowerControllerWorkerNavMesh>("Worker", 11, t.points[0].position + new Vector3(2, 0, 0));
		});
		Assert.True(Until(() => Math.Abs(s.GameCamera.transform.right.y) > 0.01f, 8));
		Assert.Equal(1, t.enemyState);
		Assert.True(Until(() => All<TecklaFallBall>().Length > 0, 3));
		Assert.True(Until(() => s.Maya.isDamaging, 3));
		Assert.Equal("-20", s.Text("RELOJ_GUI/TimeText/plusMinus").text);
		Assert.True(Until(() => under.goToHome != 0, 3));
		Assert.Equal(0, beside.goToHome);
		Assert.True(Until(() => All<TecklaFallBall>().Length == 0, 4));
		NoErrors();
	}

	// A rock's check for ants passes over a collider on their layer that is no ant, and hurts the ant
	// beside it.
	[Fact]
	public void ARocksCheckForAntsHurtsTheAntPastAColliderThatIsNoAnt()
	{
		TecklaManager t = null;
		FollowerController ant = null;
		Load("99FinalBoss_Thekla", st =>
		{
			t = Teckla(new Vector3(0, 0, 30));
			GameObject leaf = new GameObject("Leaf");
			leaf.layer = 11;
			leaf.transform.position = new Vector3(0, 0, -20);
			leaf.AddComponent<BoxCollider>();
			ant = Stage.Ant<FollowerControllerWorkerNavMesh>("Worker", 11, new Vector3(1, 0, -20));
		});
		TecklaFallBall rock = t.fallBall.transform.Find("Rock").GetComponent<TecklaFallBall>();
		rock.originRay.position = new Vector3(0, 0, -20);
		rock.checkForAnts();
		Assert.NotEqual(0, ant.goToHome);
	}

	// Every second attack drops a rock the transporters carry; put into a place it tears that part of
	// the web and Teckla falls, and the warriors hit her. After the fourth hit she climbs away and the
	// doors open, the ants may walk through them.
	[Fact]
	public void TecklaStunnedByAPlacedRockFourTimesClimbsAwayAndTheDoorsOpen()
	{
		TecklaManager t = null;
		Load("99FinalBoss_Thekla", st =>
		{
			t = Teckla(new Vector3(0, 0, 30));
			Doors();
		});
		PlaceObject[] places = { t.placeable00, t.placeable01, t.placeable02, t.placeable03 };
		GameObject[] web = { t.webPart00, t.webPart01, t.webPart02, t.webPart03 };
		for (int round = 0; round < 4; round++)
		{
			FollowerObjectTransportNavMeshObstacle rock = null;
			Assert.True(Dodging(() => (rock = All<FollowerObjectTransportNavMeshObstacle>().FirstOrDefault(r => r.agent && r.agent.enabled && r.followState == 0)) != null, 40));
			Assert.Equal(0, t.enemyState);
			Assert.Equal(0, rock.transform.position.y, 3);
			CallBack();
			FlyTo(rock.transform.position + new Vector3(0, 0, -3));
			Tap(rock.mCollider.transform.position);
			Assert.True(Dodging(() => rock.followState == 1, 5));
			Tap(places[round].transform.position);
			Assert.True(Dodging(() => t.enemyState == 2, 10));
			Assert.Equal(round + 1, web.Count(w => !w.active));
			Assert.False(web[round].active);
			Assert.True(Dodging(() => t.anim.IsPlaying("Stun"), 2));
			FlyTo(t.transform.position + new Vector3(0, 0, -12));
			s.Tap("Warrior_BTN");
			Tap(t.transform.position + Vector3.up);
			Assert.True(Dodging(() => t.enemyState == 3, 5));
			Assert.True(Dodging(() => t.enemyState == (round < 3 ? 0 : 99), 6));
			Assert.False(t.attackCollider.enabled);
			FlyTo(Vector3.zero);
		}
		AssertDoorsOpen();
		Assert.True(t.anim.transform.localPosition.y > 18);
		NoErrors();
	}
}
