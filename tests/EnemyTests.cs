using System;
using UnityEngine;
using Xunit;

// Enemies on a stage: wasps and creatures patrol, find an ant or Maya near them and hurt them, and die to
// the warriors' hits giving the player time; the biting plant; the poison plant.
public class EnemyTests : Rig
{
	Stage s;
	int clock;

	// The stage with the test's enemy and ants, built with the scene; the clock as it stood at the start.
	T Load<T>(Func<Stage, T> build)
	{
		T made = default(T);
		s = StageRig.Load(st => made = build(st));
		clock = s.Clock.timeScene;
		return made;
	}

	// A wasp or creature on the enemies' layer (19): its agent, the "Enemy_Wasp_Fat" mesh with its
	// clips and the "Wasp_Fat_LOW" renderer, hit and fly sounds, the "Stamp" particles, the patrol
	// points Point01..04 (hidden boxes, at its own place unless given), and its life text with a shadow
	// beside it; the patrol wasp sees through an orthographic camera on its mesh, looking ahead (+z).
	static EnemyController Wasp(Type kind, Vector3 at, float pointsSpread = 0)
	{
		GameObject go = new GameObject(kind.Name);
		go.layer = 19;
		go.transform.position = at;
		go.AddComponent<NavMeshAgent>();
		GameObject mesh = Stage.Child(go, "Enemy_Wasp_Fat");
		Animation anim = mesh.AddComponent<Animation>();
		foreach (string clip in new[] { "Idle", "idle", "Run", "run" }) EngineHost.AddClip(anim, clip, 1, WrapMode.Loop);
		foreach (string clip in new[] { "Attack", "LoadAttack", "AfterAttack", "Damaged", "Damaged2" }) EngineHost.AddClip(anim, clip, 1);
		Stage.Child(mesh, "Wasp_Fat_LOW").AddComponent<Renderer>();
		foreach (string name in new[] { "hit1", "hit2", "flySound" }) Stage.Child(go, name).AddComponent<AudioSource>();
		Stage.Child(go, "Stamp").AddComponent<ParticleSystem>();
		Transform[] points = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			points[i] = Stage.Child(go, "Point0" + (i + 1), i % 2 == 0 ? pointsSpread : -pointsSpread, 0, i < 2 ? pointsSpread : -pointsSpread).transform;
			points[i].gameObject.AddComponent<Renderer>();
		}
		GameObject life = Stage.Child(go, "Life", 0, 3, 0);
		TextMesh text = Stage.Child(life, "text").AddComponent<TextMesh>();
		text.gameObject.AddComponent<Renderer>();
		Stage.Child(life, "shadow").AddComponent<TextMesh>();
		dynamic e = go.AddComponent(kind);
		e.points = points;
		e.mText = text;
		e.speed = 4;
		if (kind == typeof(EnemyControllerKind01) || kind == typeof(EnemyControllerKind02))
		{
			e.mesh = mesh.transform;
			e.anim = anim;
		}
		if (kind == typeof(EnemyControllerPatrol))
		{
			Camera eye = Stage.Child(mesh, "Sight").AddComponent<Camera>();
			eye.orthographic = true;
			e.cam = eye;
		}
		return e;
	}

	// The biting plant: its script and agent, "Plant" with its clips and bite sound, two life texts,
	// and the trigger around it (radius 4) whose badPlant wakes it.
	static EnemyControllerBadPlant Plant(Vector3 at)
	{
		GameObject go = new GameObject("BadPlant");
		go.layer = 19;
		go.transform.position = at;
		go.AddComponent<NavMeshAgent>();
		GameObject model = Stage.Child(go, "Plant");
		model.AddComponent<AudioSource>();
		Animation anim = Stage.Clips(model.AddComponent<Animation>(), "Idle", "Idle02", "Attack", "Damaged", "Damaged02", "Dead");
		EnemyControllerBadPlant plant = go.AddComponent<EnemyControllerBadPlant>();
		plant.mAnimation = anim;
		plant.mText01 = Stage.Child(go, "Life01", 0, 3, 0).AddComponent<TextMesh>();
		plant.mText01.gameObject.AddComponent<Renderer>();
		plant.mText02 = Stage.Child(go, "Life02", 0, 3, 0).AddComponent<TextMesh>();
		GameObject trigger = Stage.Child(go, "trigger");
		SphereCollider zone = trigger.AddComponent<SphereCollider>();
		zone.radius = 4;
		zone.isTrigger = true;
		trigger.AddComponent<badPlant>().mPlant = plant;
		return plant;
	}

	static Renderer Body(FollowerController ant) { return ant.transform.Find("Ant/Ant_Low").renderer; }

	// What a hurt ant shows: it turns to its hurt colour and runs home; the stage clock loses 20.
	void AssertHurt(FollowerController ant)
	{
		Assert.NotEqual(0, ant.goToHome);
		Assert.Same(ant.damageMat, Body(ant).material);
		Assert.True(EngineHost.TimesPlayed(s.Sound("antDamage")) > 0);
		Assert.Equal("-20", s.Text("RELOJ_GUI/TimeText/plusMinus").text);
	}

	void NoErrors() { Assert.Equal(new string[0], EngineHost.Errors.ToArray()); }

	// The creature finds an ant by distance, runs to it and bites it.
	[Fact]
	public void TheCreatureRunsToAnAntNearItAndBitesIt()
	{
		FollowerController ant = null;
		Load(st =>
		{
			ant = st.AddTransporter(new Vector3(8, 0, 8));
			return Wasp(typeof(EnemyControllerKind01), new Vector3(8, 0, 18), 3);
		});
		Assert.True(EngineHost.RunUntil(() => ant.goToHome != 0, 5));
		AssertHurt(ant);
		NoErrors();
	}

	// Wasps that go for Maya when she is near: each waits, charges and stings her.
	[Theory]
	[InlineData(typeof(EnemyControllerKind02))]
	[InlineData(typeof(EnemyControllerKind03))]
	[InlineData(typeof(EnemyControllerPatrol02))]
	public void AWaspChargesAndStingsMayaNearIt(Type kind)
	{
		Load(st => Wasp(kind, new Vector3(0, 0.5f, 6)));
		Assert.True(EngineHost.RunUntil(() => s.Maya.isDamaging, 15));
		Assert.Equal(Color.red, s.Maya.mRenderer.material.color);
		Assert.Equal(1, EngineHost.TimesPlayed(s.Sound("myDamage")));
		Assert.Equal("-20", s.Text("RELOJ_GUI/TimeText/plusMinus").text);
		NoErrors();
	}

	// Warriors that reach it register with it (addWarrior, as their charge does); after a wait it
	// stings those within its reach, not one further off.
	[Fact]
	public void TheFatWaspStingsTheWarriorsOnIt()
	{
		FollowerController near = null, far = null;
		EnemyController wasp = Load(st =>
		{
			near = st.AddWarrior(new Vector3(2, 0, 10));
			far = st.AddWarrior(new Vector3(9, 0, 10));
			return Wasp(typeof(EnemyControllerKind04), new Vector3(0, 0, 10));
		});
		wasp.addWarrior((FollowerControllerWarrior)near);
		wasp.addWarrior((FollowerControllerWarrior)far);
		Assert.True(EngineHost.RunUntil(() => near.goToHome != 0, 6));
		AssertHurt(near);
		Assert.Equal(0, far.goToHome);
		NoErrors();
	}

	// A creature standing at its point, an ant beside it, bites the ant.
	[Fact]
	public void TheCreatureStandingAtItsPointBitesTheAntBesideIt()
	{
		FollowerController ant = null;
		Load(st =>
		{
			ant = st.AddTransporter(new Vector3(8, 0, 16.5f));
			return Wasp(typeof(EnemyControllerKind01), new Vector3(8, 0, 18));
		});
		Assert.True(EngineHost.RunUntil(() => ant.goToHome != 0, 3));
		AssertHurt(ant);
	}

	// The fat wasp patrols its four points: from one it reached it heads for another, the last too.
	[Fact]
	public void TheFatWaspPatrolsOnToItsLastPoint()
	{
		EnemyControllerKind04 wasp = (EnemyControllerKind04)Load(st => Wasp(typeof(EnemyControllerKind04), new Vector3(0, 0, 30), 3));
		Transform last = wasp.points[3];
		bool reached = false;
		Assert.True(EngineHost.RunUntil(() => (reached |= Array.Exists(wasp.points, p => p != last && (p.position - wasp.transform.position).sqrMagnitude <= 2))
			&& wasp.GetComponent<NavMeshAgent>().destination == last.position, 60));
	}

	// Each time Maya comes near the fat wasp it charges her; she flies off and it heads for another of
	// its points, the last too.
	[Fact]
	public void AfterAChargeTheFatWaspHeadsForAnyOtherPoint()
	{
		EnemyControllerKind04 wasp = (EnemyControllerKind04)Load(st => Wasp(typeof(EnemyControllerKind04), new Vector3(0, 0.5f, 5), 3));
		NavMeshAgent agent = wasp.GetComponent<NavMeshAgent>();
		for (int charge = 0; charge < 8; charge++)
		{
			Vector3 maya = s.Player.transform.position = wasp.transform.position + new Vector3(0, 0, -5);
			Assert.True(EngineHost.RunUntil(() => (wasp.transform.position - maya).sqrMagnitude <= 10, 8));
			s.Player.transform.position = new Vector3(0, 0.5f, -40);
			EngineHost.Run(1.2f);
			if (agent.destination == wasp.points[3].position) return;
		}
		Assert.Fail("never headed for Point04");
	}

	// The fat wasp goes for a busy ant; the ant is destroyed before the sting: the wasp goes back to its
	// point.
	[Fact]
	public void TheFatWaspGoesBackToItsPointWhenItsAntIsGone()
	{
		FollowerControllerWorkerNavMesh ant = null;
		EnemyController wasp = Load(st =>
		{
			ant = st.AddWorker(new Vector3(6, 0, 10));
			return Wasp(typeof(EnemyControllerKind04), new Vector3(0, 0, 10));
		});
		ant.goToDestroyObjet(AntsTests.Obstacle(new Vector3(20, 0, 10), 3).mCollider.gameObject);
		EngineHost.Run(0.1f);
		UnityEngine.Object.Destroy(ant.gameObject);
		EngineHost.Run(2);
		Assert.InRange((wasp.transform.position - new Vector3(0, 0, 10)).magnitude, 0, 1.5f);
		NoErrors();
	}

	// The patrol wasp sees through its camera: Maya ahead in its view is charged and stung; behind a
	// wall (layer 9), or behind a wasp looking away, she is not seen.
	[Fact]
	public void ThePatrolWaspStingsMayaInItsSight()
	{
		GameObject wall = null;
		Load(st =>
		{
			wall = new GameObject("Wall");
			wall.layer = 9;
			wall.transform.position = new Vector3(0, 0.5f, -4);
			wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.5f);
			Wasp(typeof(EnemyControllerPatrol), new Vector3(0, 0.5f, 8));
			return Wasp(typeof(EnemyControllerPatrol), new Vector3(0, 0.5f, -8));
		});
		EngineHost.Run(3);
		Assert.False(s.Maya.isDamaging);
		wall.active = false;
		Assert.True(EngineHost.RunUntil(() => s.Maya.isDamaging, 3));
		Assert.Equal(1, EngineHost.TimesPlayed(s.Sound("myDamage")));
		NoErrors();
	}

	// Warriors hit it (damage, as a warrior's blow calls it; a little over a second apart): its
	// life text counts down, and at 0 it leaves, releasing its warriors, and gives the player time once.
	[Theory]
	[InlineData(typeof(EnemyControllerKind01), false)]
	[InlineData(typeof(EnemyControllerKind02), false)]
	[InlineData(typeof(EnemyControllerKind03), true)]
	[InlineData(typeof(EnemyControllerKind04), true)]
	[InlineData(typeof(EnemyControllerPatrol), true)]
	[InlineData(typeof(EnemyControllerPatrol02), true)]
	[InlineData(typeof(EnemyControllerBadPlant), true)]
	public void WarriorsHitsBringItsLifeToZeroAndItLeaves(Type kind, bool givesTime)
	{
		FollowerControllerWarrior warrior = null;
		EnemyController enemy = Load(st =>
		{
			warrior = st.AddWarrior(new Vector3(0, 0, 10));
			return kind == typeof(EnemyControllerBadPlant) ? Plant(new Vector3(0, 0, 30)) : Wasp(kind, new Vector3(0, 0, 30));
		});
		TextMesh life = kind == typeof(EnemyControllerBadPlant) ? ((EnemyControllerBadPlant)enemy).mText01 : enemy.transform.Find("Life/text").GetComponent<TextMesh>();
		enemy.MaxLife = 3;
		enemy.addWarrior(warrior);
		for (int hit = 0; hit < 3; hit++)
		{
			enemy.damage();
			EngineHost.Run(1.2f);
			Assert.Equal((2 - hit).ToString(), life.text);
		}
		EngineHost.Run(3);
		Assert.False(enemy.gameObject.active);
		Assert.Equal(0, warrior.goToHome);
		Assert.True(warrior.shouldFollow);
		Assert.Equal(1, s.Maya.warriorsArray.length);
		Assert.InRange(s.Clock.timeScene - clock, (givesTime ? 20 : 0) - 7, (givesTime ? 20 : 0) - 6);
		NoErrors();
	}

	// Asleep, the plant bites nothing; Maya near wakes it and it bites the ants in its reach; when she
	// leaves it sleeps again.
	[Fact]
	public void TheBitingPlantWakesWhenMayaComesNearAndBitesTheAnts()
	{
		FollowerController ant = null;
		EnemyControllerBadPlant plant = Load(st =>
		{
			ant = st.AddWorker(new Vector3(3, 0, 15));
			return Plant(new Vector3(0, 0, 15));
		});
		Vector3 near = new Vector3(0, 0.5f, 12);
		EngineHost.Run(2);
		Assert.Equal(0, ant.goToHome);
		Assert.True(plant.mAnimation.IsPlaying("Idle02"));
		s.Player.transform.position = near;
		Assert.True(EngineHost.RunUntil(() => ant.goToHome != 0, 2));
		AssertHurt(ant);
		Assert.Equal(1, EngineHost.TimesPlayed(plant.mAnimation.GetComponent<AudioSource>()));
		s.Player.transform.position = Vector3.zero;
		EngineHost.Run(1);
		Assert.Equal(0, plant.state);
		Assert.True(plant.mAnimation.IsPlaying("Idle02"));
		NoErrors();
	}

	// Every duration + waitTime the poison plant opens, puffs (sound, particles) and casts its rays
	// ahead (+z): an ant in them is hurt, one beside them is not; after a hit it rests the next puffs.
	[Fact]
	public void ThePoisonPlantHurtsAnAntInItsRayAndNotOneBesideIt()
	{
		Enemy_Poison poison = null;
		FollowerController inRay = null, beside = null;
		Load(st =>
		{
			inRay = st.AddWorker(new Vector3(10.5f, 0, 16));
			beside = st.AddWorker(new Vector3(13, 0, 16));
			GameObject go = new GameObject("PoisonPlant");
			go.transform.position = new Vector3(10, 0, 10);
			Stage.Child(go, "plant_out").AddComponent<AudioSource>();
			poison = go.AddComponent<Enemy_Poison>();
			poison.poison = Stage.Child(go, "Poison", 0, 1, 1);
			poison.poison.AddComponent<ParticleSystem>();
			poison.originRay = Stage.Child(go, "originRay", 0, 0.5f, 1).transform;
			poison.mAnimation = Stage.Clips(Stage.Child(go, "Mesh").AddComponent<Animation>(), "Take 001");
			return poison;
		});
		ParticleSystem cloud = poison.poison.GetComponent<ParticleSystem>();
		AudioSource sound = poison.transform.Find("plant_out").GetComponent<AudioSource>();
		Assert.True(EngineHost.RunUntil(() => inRay.goToHome != 0, 1));
		AssertHurt(inRay);
		Assert.Equal(0, beside.goToHome);
		Assert.Equal(1, EngineHost.TimesPlayed(cloud));
		Assert.True(sound.isPlaying);
		EngineHost.Run(7);
		Assert.Equal(1, EngineHost.TimesPlayed(cloud));
		Assert.True(cloud.isStopped);
		Assert.Equal(0, beside.goToHome);
		NoErrors();
	}

	// The killing hit's one-second recovery ends while a two-second death clip plays: the plant
	// stays dead and gives the player time once.
	[Fact]
	public void TheBitingPlantStaysDeadThroughALongDeathClip()
	{
		EnemyControllerBadPlant plant = Load(st => Plant(new Vector3(0, 0, 30)));
		EngineHost.AddClip(plant.mAnimation, "Dead", 2);
		plant.currentLife = 1;
		plant.damage();
		EngineHost.Run(3);
		Assert.False(plant.gameObject.active);
		Assert.InRange(s.Clock.timeScene - clock, 20 - 4, 20 - 3);
		NoErrors();
	}

	// The patrol wasp that spots Maya holds still half a second, turning to her, before its wind-up.
	[Fact]
	public void ThePatrolWaspPausesBeforeItsWindUp()
	{
		EnemyController wasp = Load(st => Wasp(typeof(EnemyControllerPatrol), new Vector3(0, 0.5f, -8)));
		Animation anim = wasp.transform.Find("Enemy_Wasp_Fat").GetComponent<Animation>();
		Assert.True(EngineHost.RunUntil(() => EngineHost.Log.Contains("foundMaya"), 3));
		EngineHost.Run(0.3f);
		Assert.False(anim.IsPlaying("LoadAttack"));
		Assert.True(EngineHost.RunUntil(() => s.Maya.isDamaging, 3));
		NoErrors();
	}

	// A wasp with two waypoints: after stinging Maya it stands by and flies on to the other one.
	[Theory]
	[InlineData(typeof(EnemyControllerKind03))]
	[InlineData(typeof(EnemyControllerPatrol02))]
	public void AWaspWithTwoWaypointsFliesToTheOtherAfterItsSting(Type kind)
	{
		EnemyController wasp = Load<EnemyController>(st =>
		{
			dynamic e = Wasp(kind, new Vector3(0, 0.5f, 3), 2);
			e.points = new Transform[] { e.points[0], e.points[1] };
			return e;
		});
		Transform[] points = ((dynamic)wasp).points;
		Vector3 other = points[wasp.GetComponent<NavMeshAgent>().destination == points[0].position ? 1 : 0].position;
		Assert.True(EngineHost.RunUntil(() => s.Maya.isDamaging, 15));
		Assert.True(EngineHost.RunUntil(() => (wasp.transform.position - other).magnitude < 2, 3));
		NoErrors();
	}

	// A warrior on the fat wasp: the swing that stings it puts the wasp in stand-by in that very
	// frame, so the rest of the swing's hit window starts no second hit (nor waypoint draw).
	[Fact]
	public void TheFatWaspStandsByOnTheFrameItStingsAWarrior()
	{
		FollowerController warrior = null;
		EnemyControllerKind03 wasp = Load(st =>
		{
			warrior = st.AddWarrior(new Vector3(2, 0, 20));
			return (EnemyControllerKind03)Wasp(typeof(EnemyControllerKind03), new Vector3(0, 0, 20));
		});
		wasp.addWarrior((FollowerControllerWarrior)warrior);
		Assert.True(EngineHost.RunUntil(() => warrior.goToHome != 0, 8));
		Assert.Equal(10, wasp.enemyState);
		NoErrors();
	}
}
