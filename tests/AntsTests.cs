/*
 * Plays whole ant scenarios through the host engine. Each test loads a stage with StageRig.Load
 * and builds its ants and objects inside the setup callback, using the static builders here. It
 * then presses HUD buttons by name with s.Tap, taps world points with Tap, and advances game time
 * with EngineHost.Run or RunUntil. Assertions read the components' fields, how often sounds
 * played, and the host's error list. Tap, Played and Lift read or set the field s, so a test must
 * load its stage before using them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Ants at work on the stage: workers clear obstacles, transporters carry objects to their places, warriors
// fight, hurt ants recover. Orders go as taps on the objects' colliders, through CameraController.
public class AntsTests : Rig
{
	/// <summary>
	/// The stage of the running test, assigned from StageRig.Load; Tap and Played project points
	/// and look up sounds through it.
	/// </summary>
	Stage s;

	// An obstacle as a stage holds it: DestroyObject on the root; under it the tap collider (layer 16,
	// its mCollider), the bush's renderer, the counter (with its shadow), the two breaking pieces and the
	// "Navigation" sound. Clearing it opens nav layer "Door03".
	internal static DestroyObject Obstacle(Vector3 at, int min)
	{
		GameObject go = new GameObject("Zarza");
		go.transform.position = at;
		GameObject bush = Stage.Child(go, "Bush", 0, 0.5f, 0);
		bush.AddComponent<Renderer>();
		GameObject hit = Stage.Child(go, "Collider", 0, 0.5f, 0);
		hit.layer = 16;
		DestroyObject d = go.AddComponent<DestroyObject>();
		d.mCollider = hit.AddComponent<BoxCollider>();
		d.mUpdateText = Counter(go);
		// Each breaking piece gets an Animation holding a "Take 001" clip; the first test expects
		// Zarza_Anim01 to show when the bush breaks and Zarza_Anim02 later to sink below -1.9.
		foreach (string piece in new[] { "Zarza_Anim01", "Zarza_Anim02" }) Stage.Clips(Stage.Child(go, piece).AddComponent<Animation>(), "Take 001");
		Stage.Child(go, "Navigation").AddComponent<AudioSource>();
		// The number of workers the obstacle needs; the counter shows it under the line, so two
		// workers of three give "2\n------\n3".
		d.minNumWorkers = min;
		// The bush is the renderer the tests expect to be hidden once the obstacle breaks.
		d.mRenders = new[] { bush };
		d.mNavObject = go;
		d.mNavLayer = 3;
		return d;
	}

	// A count shown over an object, with its shadow text.
	internal static TextMesh Counter(GameObject parent)
	{
		GameObject text = Stage.Child(parent, "Counter", 0, 2, 0);
		text.AddComponent<Renderer>();
		// The shadow child gets its own TextMesh and Renderer; only the main TextMesh is returned,
		// and that is the text the tests compare.
		Stage.Child(text, "shadow").AddComponent<TextMesh>().gameObject.AddComponent<Renderer>();
		return text.AddComponent<TextMesh>();
	}

	// A carried object: T on the root with its agent; under it the tap collider (layer 14, its mCollider),
	// the "mRender" mesh the ants lift and the counter.
	internal static T Carried<T>(Vector3 at, int min, int kind) where T : FollowerObjectTransport
	{
		GameObject go = new GameObject("Seed");
		go.transform.position = at;
		// The carried object gets its own NavMeshAgent on the root, next to the tap collider on
		// its child.
		go.AddComponent<NavMeshAgent>();
		GameObject hit = Stage.Child(go, "Collider", 0, 0.5f, 0);
		hit.layer = 14;
		Stage.Child(go, "mRender", 0, 0.5f, 0).AddComponent<Renderer>();
		T o = go.AddComponent<T>();
		o.mCollider = hit.AddComponent<BoxCollider>();
		o.mUpdateText = Counter(go);
		o.speed = 3;
		// minNumTransporters is how many carriers it needs before it lifts: Lift passes 2 and
		// waits for followState 1.
		o.minNumTransporters = min;
		// kindOfObject must match a PlaceObject's kind for that place to take it; a kind 2 seed
		// stays carried when tapped onto a kind 1 place.
		o.kindOfObject = kind;
		return o;
	}

	// A place that takes objects of a kind: PlaceObject and its tap collider (layer 15).
	internal static PlaceObject Place(Vector3 at, int kind)
	{
		GameObject go = new GameObject("Place");
		// Unlike the obstacle and carried builders, the tap layer and the collider sit on the
		// place's root. A tap at its position therefore hits the flat 2 by 0.2 by 2 pad.
		go.layer = 15;
		go.transform.position = at;
		go.AddComponent<BoxCollider>().size = new Vector3(2, 0.2f, 2);
		PlaceObject p = go.AddComponent<PlaceObject>();
		p.kindOfObject = kind;
		return p;
	}

	// A tap on a world point (a collider there) through the game camera.
	void Tap(Vector3 world)
	{
		// The world point is projected to the screen through the stage's camera, and only its x
		// and y are clicked.
		Vector3 p = s.ScreenPoint(world);
		EngineHost.Click(p.x, p.y);
	}

	void Fly(string axis, float value, float seconds)
	{
		// The axis is held at value for the given game time and then set back to 0, so later Run
		// calls don't keep moving Maya.
		EngineHost.SetAxis(axis, value);
		EngineHost.Run(seconds);
		EngineHost.SetAxis(axis, 0);
	}

	/// <summary>
	/// Counts how many times the stage's audio source for that sound name has played.
	/// </summary>
	int Played(string sound) { return EngineHost.TimesPlayed(s.Sound(sound)); }

	/// <summary>
	/// Distance in the ground plane with height ignored: (0,5,3) and (4,0,0) are 5 apart.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0; return (a - b).magnitude; }

	/// <summary>
	/// Comparing with an empty array rather than checking the count makes a failure list the logged
	/// errors.
	/// </summary>
	void NoErrors() { Assert.Equal(new string[0], EngineHost.Errors.ToArray()); }

	[Fact]
	public void TwoWorkersStandAtAnObstacleForThreeAndTheThirdBreaksIt()
	{
		DestroyObject bush = null;
		FollowerControllerWorkerNavMesh[] w = new FollowerControllerWorkerNavMesh[3];
		// The nav layer index of "Door03", the layer the obstacle's mNavLayer 3 opens.
		int door = NavMesh.GetNavMeshLayerFromName("Door03");
		s = StageRig.Load(st =>
		{
			w[0] = st.AddWorker(new Vector3(-1, 0, 2));
			w[1] = st.AddWorker(new Vector3(1, 0, 2));
			// The third worker stands far behind Maya, at z -9.
			w[2] = st.AddWorker(new Vector3(0, 0, -9));
			// Clearing the door bit from every worker's walkableMask keeps them off Door03 until
			// the bush breaks; the check before the last wait expects the bit set again on all
			// three.
			foreach (FollowerController ant in w) ant.GetComponent<NavMeshAgent>().walkableMask = ~(1 << door);
			bush = Obstacle(new Vector3(0, 0, 8), 3);
		});
		s.Tap("Worker_BTN");
		EngineHost.Run(1);
		Tap(new Vector3(0, 1, 8));
		EngineHost.Run(4);
		// Only the two workers near Maya reach destroyState 2 at the bush; the far one stays at 0.
		Assert.Equal(new[] { 2, 2, 0 }, w.Select(a => a.destroyState));
		Assert.True(Flat(w[0].transform.position, bush.transform.position) < 2.5f);
		Assert.Equal("2\n------\n3", bush.mUpdateText.text);
		// In order, sc0, sc1 and sc10 have played once each and sc9 not at all.
		Assert.Equal(new[] { 1, 1, 0, 1 }, new[] { "sc0", "sc1", "sc9", "sc10" }.Select(Played));
		Assert.True(bush.mCollider.active && bush.mRenders[0].active);

		// Maya flies back to the third worker, calls it and sends it too: the bush breaks and sinks.
		Fly("Vertical", -1, 0.5f);
		s.Tap("Worker_BTN");
		Assert.True(w[2].shouldFollow);
		Tap(new Vector3(0, 1, 8));
		// RunUntil advances time until the condition holds, at most 6 s here, and returns whether
		// it held.
		Assert.True(EngineHost.RunUntil(() => !bush.mCollider.active, 6));
		Assert.Equal(1, Played("sc9"));
		Assert.Equal(1, EngineHost.TimesPlayed(bush.transform.Find("Navigation").GetComponent<AudioSource>()));
		Assert.False(bush.mRenders[0].active);
		Assert.True(bush.transform.Find("Zarza_Anim01").gameObject.active);
		Assert.All(w, a => Assert.NotEqual(0, a.GetComponent<NavMeshAgent>().walkableMask & (1 << door)));
		EngineHost.Run(1);
		// One second after the break, all three workers are back in Maya's workersArray.
		Assert.Equal(3, s.Maya.workersArray.length);
		Assert.All(w, a => Assert.True(a.shouldFollow && a.destroyState == 0));
		// After six more seconds the first piece is hidden again and the second has sunk below
		// -1.9.
		EngineHost.Run(6);
		Assert.False(bush.transform.Find("Zarza_Anim01").gameObject.active);
		Assert.True(bush.transform.Find("Zarza_Anim02").localPosition.y < -1.9f);
		NoErrors();
	}

	// Loads the stage with two transporters by Maya and an object for two of them ahead of her; calls
	// the transporters and sends them to it.
	FollowerObjectTransportNavMeshObstacle Lift(FollowerControllerTransporterNavMesh[] ants, System.Action<Stage> extra = null)
	{
		// The seed is assigned inside the Load callback, so it only holds a value after Load has
		// run it.
		FollowerObjectTransportNavMeshObstacle seed = null;
		s = StageRig.Load(st =>
		{
			ants[0] = st.AddTransporter(new Vector3(-1, 0, 2));
			ants[1] = st.AddTransporter(new Vector3(1, 0, 2));
			// A kind 2 seed needing two carriers, 7 ahead of the transporters.
			seed = Carried<FollowerObjectTransportNavMeshObstacle>(new Vector3(0, 0, 7), 2, 2);
			// The extra setup runs in the same callback, so its objects exist when the stage
			// starts.
			if (extra != null) extra(st);
		});
		s.Tap("Transporter_BTN");
		EngineHost.Run(1);
		Tap(new Vector3(0, 1, 7));
		// The seed is returned already lifted: followState 1 within 5 s, or the test fails here.
		Assert.True(EngineHost.RunUntil(() => seed.followState == 1, 5));
		return seed;
	}

	[Fact]
	public void TransportersLiftAnObjectThatFollowsMayaAndGoesOnlyIntoAPlaceOfItsKind()
	{
		FollowerControllerTransporterNavMesh[] t = new FollowerControllerTransporterNavMesh[2];
		PlaceObject wrong = null, right = null;
		Animation door = null;
		FollowerObjectTransportNavMeshObstacle seed = Lift(t, st =>
		{
			wrong = Place(new Vector3(-5, 0, -4), 1);
			right = Place(new Vector3(5, 0, -4), 2);
			GameObject gate = new GameObject("Door");
			door = Stage.Clips(gate.AddComponent<Animation>(), "open");
			// The door's openDoorTest watches the right place; once that place is filled, its
			// "open" clip is expected to play.
			gate.AddComponent<openDoorTest>().mMechanism = right;
		});
		int fired = 0;
		// Counts the right place's delegate firings; the test expects exactly one.
		right.@delegate += () => fired++;
		Assert.Equal("2\n------\n2", seed.mUpdateText.text);
		Assert.Equal(new[] { 1, 1 }, new[] { "sc0", "sc9" }.Select(Played));
		// While carrying, each transporter is parented to the seed.
		Assert.All(t, a => Assert.Equal(seed.transform, a.transform.parent));
		// The lifted mesh sits above its 0.5 starting height.
		Assert.True(seed.transform.Find("mRender").localPosition.y > 0.55f);

		// It goes behind Maya, 6 back.
		EngineHost.Run(5);
		Assert.True(Flat(seed.transform.position, new Vector3(0, 0, -6)) < 1);

		// A place of another kind does not take it.
		Tap(wrong.transform.position);
		EngineHost.Run(3);
		// Still followState 1 after 3 s at the kind 1 place, and that place counts no objects.
		Assert.Equal(1, seed.followState);
		Assert.Equal(0, wrong.numObjects);

		Tap(right.transform.position);
		// A right place turns activate on once the kind 2 seed arrives within 1 of it.
		Assert.True(EngineHost.RunUntil(() => right.activate, 8));
		Assert.True(Flat(seed.transform.position, right.transform.position) < 1);
		Assert.Equal(1, right.numObjects);
		Assert.Equal(1, fired);
		EngineHost.Run(1);
		Assert.True(door.isPlaying);
		Assert.False(seed.gameObject.active);
		Assert.Equal(2, s.Maya.transportersArray.length);
		// After the delivery both transporters are unparented, idle in transportState 0,
		// following, and back in transportersArray.
		Assert.All(t, a => Assert.True(a.shouldFollow && a.transportState == 0 && a.transform.parent == null));
		NoErrors();
	}

	[Fact]
	public void ACarrierHurtLeavesTheObjectShortAndStoppedRetreatsAndComesBackWhenCalled()
	{
		FollowerControllerTransporterNavMesh[] t = new FollowerControllerTransporterNavMesh[2];
		FollowerObjectTransportNavMeshObstacle seed = Lift(t);
		EngineHost.Run(1);
		Vector3 was = t[0].transform.position;
		// Hurting one of the two carriers drops numTransporters to 1, swaps the mesh material to
		// "antDamaged" and raises damagedAnts to 1.
		t[0].Damage();
		Assert.Equal(1, seed.numTransporters);
		Assert.Equal("antDamaged", t[0].transform.Find("Ant/Ant_Low").renderer.material.name);
		Assert.Equal(1, s.Maya.damagedAnts);

		// The object stays where it was while Maya flies off, the other ant still at it.
		Vector3 left = seed.transform.position;
		// A short sideways flight moves Maya away; the seed, now one carrier short of its two,
		// drops to followState 0 and stays put.
		Fly("Horizontal", 1, 0.3f);
		EngineHost.Run(1);
		Assert.Equal(0, seed.followState);
		Assert.True(Flat(left, seed.transform.position) < 0.01f);
		Assert.Equal(2, t[1].transportState);
		// The hurt ant retreats between 2 and 4 units, measured in the ground plane, from where it
		// was hit.
		Assert.InRange(Flat(was, t[0].transform.position), 2, 4);

		// After 2 s it waits, healed, to be called; called, it is in Maya's group again.
		EngineHost.Run(1);
		Assert.False(t[0].shouldFollow);
		// Two seconds after the hit it has its normal material again, has stopped following, and
		// sits in goToHome 3.
		Assert.Equal(3, t[0].goToHome);
		Assert.Equal("ant", t[0].transform.Find("Ant/Ant_Low").renderer.material.name);
		// Calling transporters takes the healed ant back: damagedAnts returns to 0, both are in
		// transportersArray, and the seed counts no carriers.
		s.Tap("Transporter_BTN");
		Assert.Equal(0, s.Maya.damagedAnts);
		Assert.Equal(2, s.Maya.transportersArray.length);
		Assert.Equal(0, seed.numTransporters);
		EngineHost.Run(3);
		Assert.True(Flat(t[0].transform.position, s.Maya.getFollowPoint(t[0].numFollower)) < 1.5f);
		NoErrors();
	}

	[Fact]
	public void WarriorsHitAnEnemyOnceASecondEachToZeroAndComeBack()
	{
		EnemyController enemy = null;
		s = StageRig.Load(st =>
		{
			st.AddWarrior(new Vector3(-1, 0, 2));
			st.AddWarrior(new Vector3(1, 0, 2));
			GameObject e = new GameObject("Wasp");
			// Layer 19 is the layer the enemy is tapped on.
			e.layer = 19;
			e.transform.position = new Vector3(0, 0, 8);
			// The collider's centre is raised 0.5 so that the tap at height 0.5 over the wasp hits
			// it.
			e.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
			e.AddComponent<NavMeshAgent>();
			enemy = e.AddComponent<EnemyController>();
		});
		s.Tap("Warrior_BTN");
		EngineHost.Run(1);
		Tap(new Vector3(0, 0.5f, 8));
		// Warriors sent at an enemy leave warriorsArray until they return.
		Assert.Equal(0, s.Maya.warriorsArray.length);
		Assert.True(EngineHost.RunUntil(() => enemy.currentLife < 3, 4));
		// The game time of the first hit, which drops currentLife below 3; the second wait
		// measures the gap from it to zero life.
		float first = EngineHost.GameTime;
		Assert.True(EngineHost.RunUntil(() => enemy.currentLife <= 0, 3));
		// The gap from the first hit to zero life must lie between 0.9 and 1.5 s.
		Assert.InRange(EngineHost.GameTime - first, 0.9f, 1.5f);
		// The three attack sound variants together must have played at least twice.
		Assert.True(Played("atk01") + Played("atk02") + Played("atk03") >= 2);
		Assert.True(EngineHost.RunUntil(() => s.Maya.warriorsArray.length == 2, 3));
		NoErrors();
	}

	[Fact]
	public void AWarriorChargingAnEnemyThatIsDestroyedComesBackToMaya()
	{
		GameObject wasp = null;
		s = StageRig.Load(st =>
		{
			st.AddWarrior(new Vector3(0, 0, 2));
			wasp = new GameObject("Wasp");
			wasp.layer = 19;
			wasp.transform.position = new Vector3(0, 0, 8);
			wasp.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
			wasp.AddComponent<NavMeshAgent>();
			wasp.AddComponent<EnemyController>();
		});
		s.Tap("Warrior_BTN");
		EngineHost.Run(1);
		Tap(new Vector3(0, 0.5f, 8));
		EngineHost.Run(0.3f);
		Assert.Equal(0, s.Maya.warriorsArray.length);
		// The wasp is destroyed 0.3 s into the charge; the warrior must rejoin Maya within 2 s.
		Object.Destroy(wasp);
		Assert.True(EngineHost.RunUntil(() => s.Maya.warriorsArray.length == 1, 2));
		NoErrors();
	}

	[Fact]
	public void ANavMeshFollowerHurtPlaysTheDamageSound()
	{
		FollowerControllerNavMesh ant = null;
		// The ant is built directly with Stage.Ant, with no HUD call, and hurt right after
		// loading.
		s = StageRig.Load(st => ant = Stage.Ant<FollowerControllerNavMesh>("Ant", 11, new Vector3(0, 0, 2)));
		ant.Damage();
		Assert.Equal(1, Played("antDamage"));
	}

	// A worker following Maya, its follow point on a platform; the platform swings with it and hands
	// it back to Maya: it is in one follow slot only.
	[Fact]
	public void AFollowerThatRidesThePlatformHoldsOneFollowSlot()
	{
		movePlatform lever = null;
		s = StageRig.Load(st =>
		{
			// Maya stands at (6, 0.5, 6), on a corner of the deck floor, which spans x and z from
			// 2 to 6.
			st.Player.transform.position = new Vector3(6, 0.5f, 6);
			st.AddWorker(new Vector3(4, 0, 4));
			lever = Platform();
		});
		s.Tap("Worker_BTN");
		EngineHost.Run(1);
		// The lever is started through its debugActiveButton field, without a tap; state -1 marks
		// the end of the swing.
		lever.debugActiveButton = true;
		Assert.True(EngineHost.RunUntil(() => lever.state == -1, 3));
		EngineHost.Run(0.5f);
		Assert.Equal(1, s.Maya.workersArray.length);
		// numFollowers summed over all slots is 1: the rider counts once, not once for the
		// platform and once for Maya.
		Assert.Equal(1, s.Maya.numFollowers.Sum());
		NoErrors();
	}

	// The lever platform at (4, 0, 4): the button Maya pulls (layer 23) holding its LEVER, and the deck
	// whose floor (layer 22) carries the riders, swinging from the Door06 side to the Door05 side.
	static movePlatform Platform()
	{
		GameObject go = new GameObject("Platform");
		go.transform.position = new Vector3(4, 0, 4);
		// The button sits at world (1, 0.5, 0.8), which is (4-3, 0.5, 4-3.2); this is the point
		// the lever tests tap.
		GameObject button = Stage.Child(go, "Button", -3, 0.5f, -3.2f);
		button.layer = 23;
		button.AddComponent<BoxCollider>();
		Stage.Child(Stage.Child(button, "LEVER"), "seta009");
		GameObject deck = Stage.Child(go, "Deck");
		// A 0.2 high box centred 0.1 down, so the floor's top lies at height 0. Its 4 by 4 size
		// covers x and z from 2 to 6.
		GameObject floor = Stage.Child(deck, "Floor", 0, -0.1f, 0);
		floor.layer = 22;
		floor.AddComponent<BoxCollider>().size = new Vector3(4, 0.2f, 4);
		movePlatform lever = go.AddComponent<movePlatform>();
		// The deck carries the Animation with the "platform01_right" clip; riders are parented to
		// the deck while it plays.
		lever.platAnimation = Stage.Clips(deck.AddComponent<Animation>(), "platform01_right");
		lever.layerNameLeft = "Door05";
		lever.layerNameRight = "Door06";
		return lever;
	}

	static FollowerObjectTransportNavMeshMirror Mirror(Vector3 at)
	{
		// A mirror needs one carrier and is kind 3. Its "Beam" child's localScale.z is the beam
		// length the tests read.
		FollowerObjectTransportNavMeshMirror m = Carried<FollowerObjectTransportNavMeshMirror>(at, 1, 3);
		m.mLight = Stage.Child(m.gameObject, "Beam", 0, 1, 0).transform;
		return m;
	}

	[Fact]
	public void PlacedMirrorsShineOnUntilAllArePlacedThenTheirBeamsOpenTheWall()
	{
		FollowerObjectTransportNavMeshMirror[] m = new FollowerObjectTransportNavMeshMirror[2];
		PlaceObjectMirror[] p = new PlaceObjectMirror[2];
		DestroyObjectMirors wall = null;
		GameObject wasp = null;
		s = StageRig.Load(st =>
		{
			st.AddTransporter(new Vector3(-1, 0, 2));
			st.AddTransporter(new Vector3(1, 0, 2));
			m[0] = Mirror(new Vector3(-3, 0, 7));
			m[1] = Mirror(new Vector3(3, 0, 7));
			GameObject w = new GameObject("Wall");
			GameObject block = Stage.Child(w, "Block", 0, 0, 20);
			wall = w.AddComponent<DestroyObjectMirors>();
			wall.mCollider = block.AddComponent<BoxCollider>();
			wall.mNavObject = w;
			wall.mRenders = new[] { block };
			wall.mirrorAnims = new[] { Stage.Clips(Stage.Child(w, "Glass").AddComponent<Animation>(), "Take 001") };
			for (int i = 0; i < 2; i++)
			{
				// The places stand at (-4, 0, 3) and (4, 0, 3) and take kind 3, the mirrors' kind.
				PlaceObject place = Place(new Vector3(i * 8 - 4, 0, 3), 3);
				// The second place is turned 90 degrees about y; each placed mirror is expected to
				// end within 3 degrees of its place's rotation.
				place.transform.rotation = Quaternion.Euler(0, i * 90, 0);
				p[i] = place.gameObject.AddComponent<PlaceObjectMirror>();
				// The light distances are 8 and 9, the beam lengths expected once both mirrors are
				// placed.
				p[i].lightDistance = 8 + i;
				p[i].mirrors = wall;
			}
			wasp = new GameObject("Wasp");
			triggerAppearEnemies_mirrors appear = new GameObject("Trigger").AddComponent<triggerAppearEnemies_mirrors>();
			appear.mEnemis = new[] { wasp };
			appear.mirrors = wall;
		});
		Assert.False(wasp.active);
		s.Tap("Transporter_BTN");
		EngineHost.Run(1);
		Tap(m[0].transform.position + Vector3.up);
		EngineHost.Run(0.5f);
		Tap(m[1].transform.position + Vector3.up);
		EngineHost.Run(4);
		Assert.All(m, x => Assert.Equal(1, x.followState));
		// While carried, a mirror's beam has length 0.
		Assert.All(m, x => Assert.Equal(0, x.mLight.localScale.z));

		// The first placed turns to its place and shines past the next one.
		Tap(p[0].transform.position);
		EngineHost.Run(5);
		Assert.Equal(13, m[0].mLight.localScale.z);
		Assert.True(wall.mCollider.active);

		Tap(p[1].transform.position);
		Assert.True(EngineHost.RunUntil(() => !wall.mCollider.active, 10));
		EngineHost.Run(0.5f);
		Assert.Equal(new[] { 8f, 9f }, m.Select(x => x.mLight.localScale.z));
		// Each still faces its place: the wall's opening lets the agents move for a moment only.
		for (int i = 0; i < 2; i++) Assert.InRange(Quaternion.Angle(m[i].transform.rotation, p[i].transform.rotation), 0, 3);
		Assert.False(wall.mRenders[0].active);
		// The glass clip runs at speed -1 once the wall opens, so it plays backwards.
		Assert.Equal(-1, wall.mirrorAnims[0]["Take 001"].speed);
		EngineHost.Run(1);
		// The trigger shows the hidden wasp one second after the wall opens.
		Assert.True(wasp.active);
		NoErrors();
	}

	[Fact]
	public void ACrankIsDrivenToItsEndThenRunsBackAlone()
	{
		FollowerObjectTransportNavMeshHandle crank = null;
		s = StageRig.Load(st =>
		{
			st.AddTransporter(new Vector3(-1, 0, 2));
			st.AddTransporter(new Vector3(1, 0, 2));
			crank = Carried<FollowerObjectTransportNavMeshHandle>(new Vector3(0, 0, 6), 2, 5);
			crank.gameObject.AddComponent<AudioSource>();
			// timeSpeed is 6 here; while the crank is driven the gate clip runs at 0.6, and on the
			// way back at -1.2.
			crank.timeSpeed = 6;
			crank.startTransform = Stage.Child(crank.gameObject, "Start").transform;
			// Finish lies 6 along x, at world (6, 0, 6); the crank must end within 0.2 of it and
			// then return within 0.2 of (0, 0, 6).
			crank.finishTransform = Stage.Child(crank.gameObject, "Finish", 6, 0, 0).transform;
			crank.mAnimation = Stage.Clips(Stage.Child(crank.gameObject, "Gate").AddComponent<Animation>(), "Take 001");
		});
		AnimationState gate = crank.mAnimation["Take 001"];
		s.Tap("Transporter_BTN");
		EngineHost.Run(1);
		Tap(new Vector3(0, 1, 6));
		// followState 4 is reached when the crank starts being driven, and its AudioSource has
		// played once by then.
		Assert.True(EngineHost.RunUntil(() => crank.followState == 4, 4));
		Assert.Equal(1, EngineHost.TimesPlayed(crank.GetComponent<AudioSource>()));
		EngineHost.Run(1);
		Assert.Equal(0.6f, gate.speed, 3);
		Assert.True(EngineHost.RunUntil(() => crank.followState == 5, 4));
		Assert.True(Flat(crank.transform.position, new Vector3(6, 0, 6)) < 0.2f);
		// At the end, followState 5, the gate clip is more than 0.9 through.
		Assert.True(gate.normalizedTime > 0.9f);
		EngineHost.Run(0.2f);
		Assert.Equal(2, s.Maya.transportersArray.length);
		Assert.Equal(-1.2f, gate.speed, 3);
		Assert.True(EngineHost.RunUntil(() => crank.followState == 0, 2));
		Assert.True(Flat(crank.transform.position, new Vector3(0, 0, 6)) < 0.2f);
		// After it runs back alone to followState 0, the gate clip is back at normalizedTime 0.
		Assert.Equal(0, gate.normalizedTime);
		NoErrors();
	}

	[Fact]
	public void TheLeverSwingsThePlatformWithTheAntsOnItAndHandsThemToMaya()
	{
		movePlatform lever = null;
		FollowerController[] riders = new FollowerController[2];
		s = StageRig.Load(st =>
		{
			// Both riders stand on the deck floor, inside x and z from 2 to 6.
			riders[0] = st.AddWorker(new Vector3(4, 0, 5));
			riders[1] = st.AddWarrior(new Vector3(5, 0, 3));
			lever = Platform();
		});
		// left and right are the single mask bits of the two door layers the swing switches
		// between.
		int left = 1 << NavMesh.GetNavMeshLayerFromName("Door05"), right = 1 << NavMesh.GetNavMeshLayerFromName("Door06");
		NavMeshAgent agent = riders[0].GetComponent<NavMeshAgent>();
		EngineHost.Run(0.5f);
		// Before the swing, only the Door06 bit of the two is walkable.
		Assert.Equal(right, agent.walkableMask & (left | right));

		// A tap on the lever by Maya: she pulls it, the deck swings with the ants on it.
		Tap(new Vector3(1, 0.5f, 0.8f));
		EngineHost.Run(0.1f);
		Assert.Equal(0, lever.state);
		// 0.1 s after the tap the lever is in state 0, and both riders are marked inPlatform and
		// parented to the deck.
		Assert.All(riders, a => Assert.True(a.inPlatform && a.transform.parent == lever.platAnimation.transform));
		Assert.True(lever.platAnimation.IsPlaying("platform01_right"));
		Assert.True(EngineHost.RunUntil(() => lever.state == -1, 2));
		EngineHost.Run(0.5f);
		// After the swing, only Door05 of the two is walkable, and the riders are unparented and
		// following again.
		Assert.Equal(left, agent.walkableMask & (left | right));
		Assert.All(riders, a => Assert.True(!a.inPlatform && a.transform.parent == null && a.shouldFollow));
		Assert.Equal(new[] { 1, 1 }, new[] { s.Maya.workersArray.length, s.Maya.warriorsArray.length });
		NoErrors();
	}

	[Fact]
	public void TheBridgeShowsAPartForEachObjectPlacedAndOpensAtItsMinimum()
	{
		FollowerObjectTransportNavMeshObstacle[] seeds = new FollowerObjectTransportNavMeshObstacle[2];
		ConstructBridge bridge = null;
		FollowerController ant = null;
		int door = 1 << NavMesh.GetNavMeshLayerFromName("Door10");
		s = StageRig.Load(st =>
		{
			ant = st.AddTransporter(new Vector3(-1, 0, 2));
			st.AddTransporter(new Vector3(1, 0, 2));
			// This transporter starts without the Door10 bit; the bridge is expected to add it
			// once two objects are placed.
			ant.GetComponent<NavMeshAgent>().walkableMask = ~door;
			// Two kind 4 seeds, each needing one carrier, at (-2, 0, 7) and (2, 0, 7).
			for (int i = 0; i < 2; i++) seeds[i] = Carried<FollowerObjectTransportNavMeshObstacle>(new Vector3(i * 4 - 2, 0, 7), 1, 4);
			GameObject go = new GameObject("Bridge");
			bridge = go.AddComponent<ConstructBridge>();
			bridge.mUpdateText = Counter(go);
			bridge.mRenders = new[] { Stage.Child(go, "Part0"), Stage.Child(go, "Part1"), Stage.Child(go, "Part2") };
			foreach (GameObject part in bridge.mRenders) part.AddComponent<Renderer>();
			bridge.mPlaceableObject = Place(new Vector3(5, 0, -4), 4);
			// The bridge needs two deliveries to open; mNavLayer 10 goes with the "Door10" bit
			// read above.
			bridge.minNumTransport = 2;
			bridge.mNavObject = go;
			bridge.mNavLayer = 10;
		});
		// All three parts start hidden.
		Assert.All(bridge.mRenders, part => Assert.False(part.active));
		s.Tap("Transporter_BTN");
		EngineHost.Run(1);
		foreach (FollowerObjectTransport seed in seeds)
		{
			Tap(seed.transform.position + Vector3.up);
			EngineHost.Run(0.5f);
		}
		EngineHost.Run(5);
		for (int i = 0; i < 2; i++)
		{
			Tap(bridge.mPlaceableObject.transform.position);
			// For i = 0, the first delivery makes numTransport 1. Part 0 is still hidden at that
			// moment, and one second later it shows while part 1 stays hidden; sc1 has played, and
			// the door bit is still clear.
			Assert.True(EngineHost.RunUntil(() => bridge.numTransport == i + 1, 10));
			Assert.False(bridge.mRenders[i].active);
			EngineHost.Run(1);
			Assert.Equal(new[] { true, i == 1, false }, bridge.mRenders.Select(part => part.active));
			Assert.Equal(1, Played("sc" + (i + 1)));
			// For i = 1, parts 0 and 1 show, part 2 never does, sc2 plays, and the Door10 bit is
			// set because the minimum of 2 is reached.
			Assert.Equal(i == 1, (ant.GetComponent<NavMeshAgent>().walkableMask & door) != 0);
		}
		NoErrors();
	}

	// Past the eleven count sounds (sc0..sc10) a carrier still joins.
	[Fact]
	public void EveryKindOfObjectTakesATwelfthCarrier()
	{
		FollowerObjectTransport[] o = null;
		FollowerControllerTransporter[] t = new FollowerControllerTransporter[12];
		s = StageRig.Load(st =>
		{
			// Twelve transporters in a row, at x from -6 to 5.
			for (int i = 0; i < 12; i++) t[i] = st.AddTransporter(new Vector3(i - 6, 0, 2));
			// Each object needs 15 carriers, so none of the twelve is enough to lift it; the
			// crank's start and finish are both its own transform.
			FollowerObjectTransportNavMeshHandle crank = Carried<FollowerObjectTransportNavMeshHandle>(new Vector3(0, 0, 20), 15, 5);
			crank.startTransform = crank.finishTransform = crank.transform;
			crank.mAnimation = Stage.Clips(Stage.Child(crank.gameObject, "Gate").AddComponent<Animation>(), "Take 001");
			FollowerObjectTransport plain = Carried<FollowerObjectTransport>(new Vector3(-8, 0, 20), 15, 1);
			plain.gameObject.AddComponent<Rigidbody>();
			o = new[] { Carried<FollowerObjectTransportNavMesh>(new Vector3(8, 0, 20), 15, 1), Carried<FollowerObjectTransportNavMeshObstacle>(new Vector3(4, 0, 20), 15, 2), Mirror(new Vector3(-4, 0, 20)), crank, plain };
		});
		// The plain kind's Start leaves its player unset; its subclasses find it.
		typeof(FollowerObjectTransport).GetField("toFollow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(o[4], s.Player.transform);
		// The mirror builder sets a minimum of 1, so it is raised to 15 like the others.
		o[2].minNumTransporters = 15;
		// Each transporter is added to each object directly through addTransporter, bypassing
		// taps, so every object counts twelve.
		foreach (FollowerObjectTransport x in o) foreach (FollowerControllerTransporter a in t) x.addTransporter(a);
		Assert.All(o, x => Assert.Equal(12, x.numTransporters));
		// Half a second of running must log no error with twelve carriers on each object.
		EngineHost.Run(0.5f);
		NoErrors();
	}

	// An object standing idle at the edge of a platform when the lever is pulled: it is driven to the
	// platform's middle before it rides.
	[Fact]
	public void AnIdleObjectAtAPlatformsEdgeIsDrivenToItsMiddleBeforeItRides()
	{
		Transform deck = null;
		movePlatform lever = null;
		FollowerObjectTransport[] o = null;
		s = StageRig.Load(st =>
		{
			lever = Platform();
			deck = lever.platAnimation.transform;
			// The mirror at (5.7, 0, 5.7) and the seed at (2.3, 0, 5.7) lie near the deck floor's
			// edges, which run from 2 to 6.
			o = new FollowerObjectTransport[] { Mirror(new Vector3(5.7f, 0, 5.7f)), Carried<FollowerObjectTransportNavMeshObstacle>(new Vector3(2.3f, 0, 5.7f), 2, 2) };
		});
		EngineHost.Run(0.5f);
		Tap(new Vector3(1, 0.5f, 0.8f));
		Assert.True(EngineHost.RunUntil(() => lever.state == 0, 2));
		// Once the lever starts the swing, both objects ride parented to the deck, within 1 of its
		// centre in the ground plane.
		Assert.All(o, x => Assert.True(x.inPlatform && x.transform.parent == deck && Flat(x.transform.position, deck.position) < 1));
		NoErrors();
	}
}
