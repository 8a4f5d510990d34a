/*
 * Runs the enemy, item and character spawning and the win and lose checks for one mission scene,
 * and exposes itself as a static singleton. Start waits for BeginUpdate, then reads the mission's
 * spawn records, counts enemies and trash per map part, picks which spawns carry drops, and queues
 * every record. Update takes one queued entry at a time once its gen_condition expression holds
 * against GameContextModel, and it evaluates the mission's win and lose triggers. EnemyDead and
 * TrashOpened mark parts cleared, which opens that part's door. The handleDoors coroutine then
 * waits for the door to be used and advances currentPartIndex.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class AIContext : MonoBehaviour {

	public string MissionID;

	public RunLevel runLevel;

	public bool UseCurrent;

	public bool TestEnemy;

	public bool IsTut;

	public TestEnemyID testEnemyID;

	public List<SpawnInfoModel> spawnInfos;

	public MissionInfoModel MissionInfo;

	public GameContextModel GameContext;

	public GameObject MonsterPrefab;

	public GameObject MonsterHpPrefab;

	public GameObject MonsterHUDPrefab;

	public GameObject Hero;

	public GameObject ProtectedItem;

	public GameObject Bear;

	public int MonsterNumLimit = 10;

	public List<GameObject> Monsters;

	/// <summary>
	/// Set in Awake, so Instance is null until this component has woken.
	/// </summary>
	private static AIContext instance;

	/// <summary>
	/// One flag per map part, indexed by part number minus one. The part's door opens once both
	/// this list and CurrentTrashOpened are true at that index.
	/// </summary>
	public List<bool> CurrentEnemyDead = new List<bool>();

	public List<bool> CurrentTrashOpened = new List<bool>();

	public DelegateSomebodyDead SomebodyDead;

	public int MaxPart;

	public int TrashCount;

	int enemyNumber;

	int trashNumber;

	int realTrashNumber;

	private List<GenEnemyInfo> genEnemyInfos = new List<GenEnemyInfo>();

	private List<GenItemInfo> genItemInfos = new List<GenItemInfo>();

	private List<GenCharInfo> genCharInfos = new List<GenCharInfo>();

	/// <summary>
	/// Starts below zero so the first throttled enemy check in Update passes at once.
	/// </summary>
	private float lastTime = -1.0f;

	/// <summary>
	/// Enemy spawns per second. At 2.0, Update dequeues at most one enemy every 0.5 seconds.
	/// </summary>
	public float GenFrequency = 2.0f;

	public int currentGroupIndex;

	public int currentPartIndex;

	public int AllEnemyCount;

	public List<int> PartEnemyCount;

	public int LastEnemyCount;

	public int PartCount;

	public List<MapDoor> MapDoors;

	public List<int> dropCollections;

	public List<int> dropBoxes;

	public bool BeginUpdate;

	public List<int> PartTrashCount;

	public int CurrentBucks;

	public int CurrentXp;

	public TaskInfoModel Task1;

	public TaskInfoModel Task2;

	public TaskInfoModel Task3;

	public bool TaskResult1;

	public bool TaskResult2;

	public bool TaskResult3;

	public bool BeginGame;

	public bool FinishGame;

	public bool HeroDead;

	public bool RobotDead;

	public string drop_box;

	/// <summary>
	/// Seconds left before the result window appears once a win or lose trigger holds. Update
	/// counts it down faster for some outcomes and resets it to 3 when neither trigger holds.
	/// </summary>
	float delay = 3.0f;

	private bool started;

	/// <summary>
	/// Caches the split form of each comma-separated spawn_id, so getSpwanId splits a given string
	/// only once.
	/// </summary>
	private Dictionary<string, string[]> stringCache = new Dictionary<string, string[]>();

	public void Run(System.Collections.IEnumerator ie)
	{
		StartCoroutine (ie);
	}

	public void StopALlRun()
	{
		StopAllCoroutines ();
	}

	public delegate void DelegateSomebodyDead();

	public static AIContext Instance
	{
		get
		{
			return instance; 
		}
	}

	/// <summary>
	/// Scans Monsters linearly, skips go itself, and returns the nearest one. Returns null when no
	/// other monster exists.
	/// </summary>
	public GameObject GetClosedEnemy(GameObject go)
	{
		var distance = float.MaxValue;
		GameObject result = null;

		for (int i = 0; i < Monsters.Count; i++) {
			var e = Monsters [i];
			if (e == go) {
				continue;
			}
			var enemyDistance = Mathf.Abs((e.transform.position - go.transform.position).magnitude);
			if (enemyDistance < distance) {
				distance = enemyDistance;
				result = e;
			}
		}

		return result;
	}

	/// <summary>
	/// Uses the same scan as GetClosedEnemy but returns the distance, which stays float.MaxValue
	/// when there is no other monster.
	/// </summary>
	public float GetClosedEnemyDistnace(GameObject go)
	{
		var distance = float.MaxValue;
		GameObject result = null;
		
		for (int i = 0; i < Monsters.Count; i++) {
			var e = Monsters[i];
			if (e == go) {
				continue;
			}
			var enemyDistance = Mathf.Abs((e.transform.position - go.transform.position).magnitude);
			if (enemyDistance < distance) {
				distance = enemyDistance;
				result = e;
			}
		}
		
		return distance;
	}

	/// <summary>
	/// Returns every monster other than go that lies strictly closer than distance, in Monsters
	/// order.
	/// </summary>
	public List<GameObject> GetClosedEnemiesByDistnace(GameObject go, float distance)
	{
		return Monsters.Where(e => e != go && (e.transform.position - go.transform.position).magnitude < distance).ToList();
	}


	/// <summary>
	/// Group and part indices are 1-based throughout. Code that reads the per-part lists subtracts
	/// one.
	/// </summary>
	void Awake()
	{
		instance = this; 
		currentGroupIndex = 1;
		currentPartIndex = 1; 

		GameContext = GameContextModel.Instance;
	}

	/// <summary>
	/// Draws a number in [0,1) and walks the rates, subtracting each rate in turn. For example,
	/// with rates 0.3 and 0.5 and a draw of 0.6, the first check fails and leaves 0.3, which is
	/// below 0.5, so boxes[1] is returned. If the draw is at or above the sum of the rates, the
	/// result is null and Start then drops no box.
	/// </summary>
	public string WeightedRandomBox(List<string> boxes, List<float> rates)
	{
		int total = 1;
		float random = UnityEngine.Random.Range(0f, total);
		for (int i = 0; i < rates.Count; i++)
		{
			if (random < rates[i])
			{
				return boxes[i];
			}

			random = random - rates[i];
		}
		
		return null;
	}

	/// <summary>
	/// Runs as a coroutine and waits frame by frame until BeginUpdate is set, so mission data is
	/// read only after something outside this method allows it.
	/// </summary>
	IEnumerator Start ()
	{
		Input.multiTouchEnabled = true;
		while (!BeginUpdate) { 
			yield return null;
		}

		MissionInfo = StaticDataManager.Instance.MissionInfo.Data.Where(e => e.ID == MissionID).FirstOrDefault();

		// The mission's tasks string must name at least three task IDs, and each ID must exist,
		// because First throws otherwise.
		var taskids = StringHelper.GetSplitList (MissionInfo.tasks, ",");
		Task1 = StaticDataManager.Instance.TaskInfo.Data.Where (e => e.ID == taskids [0]).First ();
		Task2 = StaticDataManager.Instance.TaskInfo.Data.Where (e => e.ID == taskids [1]).First ();
		Task3 = StaticDataManager.Instance.TaskInfo.Data.Where (e => e.ID == taskids [2]).First ();

		// Compiles the three task conditions through ExpressionCacheManager here, before gameplay
		// begins.
		ExpressionCacheManager.Compile<Func<GameContextModel, bool>>(Task1.condition);
		ExpressionCacheManager.Compile<Func<GameContextModel, bool>>(Task2.condition);
		ExpressionCacheManager.Compile<Func<GameContextModel, bool>>(Task3.condition);


		spawnInfos = StaticDataManager.Instance.SpawnInfo.Data.Where(e => e.MissionInfo_ID == MissionID).ToList();

		// The Low run level never uses the tutorial. Otherwise the tutorial applies only while
		// both tutorial-finished flags are false.
		if (runLevel == RunLevel.Low) {
			IsTut = false;
		} else {
			if (!GameContextModel.Instance.tut_main_is_finish && !GameContextModel.Instance.tut_all_is_finish) {
				IsTut = true;
			} else {
				IsTut = false;
			}
		}

		// Overrides the spawn record SpawnInfo_124. It becomes two enemies in the tutorial and
		// five in MissionInfo_01. The record must be present in those cases.
		if (IsTut) {
			var sim = spawnInfos.Where(e => e.ID == "SpawnInfo_124").First();
			sim.enemy_count = 2;
		} else {
			if (MissionID == "MissionInfo_01") {
				var sim = spawnInfos.Where(e => e.ID == "SpawnInfo_124").First();
				sim.enemy_count = 5;
			}
		}

		// Replaces the gen conditions of the first three enemy records. The tutorial ties them to
		// tutorial steps, and MissionInfo_01 releases the first two at once and the third after
		// three kills in group 1. At least three enemy records are required.
		if (IsTut) {
			var es = spawnInfos.Where(e => e.type == SpawnType.Enemy.ToString()).ToList();
			es[0].gen_condition = "Tut_IsLeft";
			es[1].gen_condition = "Tut_IsChangeGun";
			es[2].gen_condition = "Tut_IsSupport";
		} else {
			if (MissionID == "MissionInfo_01") {
				var es = spawnInfos.Where(e => e.type == SpawnType.Enemy.ToString()).ToList();
				es[0].gen_condition = "og_time_used>=-1";
				es[1].gen_condition = "og_time_used>=-1";
				es[2].gen_condition = "group_n_killed[1]>=3";
			}
		}

		var AllEnemyCount = spawnInfos.Where(e => e.type == SpawnType.Enemy.ToString()).Select(e => e.enemy_count).Sum();
		var maxPart = spawnInfos.Where(e => e.type == SpawnType.Enemy.ToString()).Select(e => e.part_index).Max();

		List<int> partEnemyCount = new List<int>();

		// Part indices are assumed to run from 1 to maxPart. For example, part indices {1,2} with
		// enemy counts 3, 2 and 4 (the first two in part 1) give the list [5,4].
		for (int i = 1; i <= maxPart; i++) {
			partEnemyCount.Add(spawnInfos.Where(e => e.type == SpawnType.Enemy.ToString()).Where(e => e.part_index == i).Select(e => e.enemy_count).Sum());
		}

		List<int> PartTrashCount = new List<int>();
		
		for (int i = 1; i <= maxPart; i++) {
			PartTrashCount.Add(spawnInfos.Where(e => e.tag == SpawnTag.Trash.ToString() || e.tag == SpawnTag.Trash_Real.ToString()).Where(e => e.part_index == i).Select(e => e.enemy_count).Sum());
			CurrentEnemyDead.Add(false);
			// A part with no trash starts as already opened, so its door waits only on its
			// enemies.
			CurrentTrashOpened.Add(PartTrashCount[i - 1] == 0 ? true : false);
		}
		
		this.AllEnemyCount = AllEnemyCount;
		this.PartEnemyCount = partEnemyCount;
		this.LastEnemyCount = AllEnemyCount;
		this.PartCount = partEnemyCount.Count;
		this.PartTrashCount = PartTrashCount;
		this.MaxPart = maxPart;

		TrashCount = spawnInfos.Where(e => e.tag == SpawnTag.Trash.ToString() || e.tag == SpawnTag.Trash_Real.ToString()).Select(e => e.enemy_count).Sum();

		StartCoroutine(handleDoors());

		int collections = MissionInfo.drop_count;
		int boxes = 0;

		boxes = 1;

		// Parses drop_rate entries as floats that line up with the drop_box entries.
		drop_box = WeightedRandomBox(StringHelper.GetSplitList(MissionInfo.drop_box, ","), StringHelper.GetSplitList(MissionInfo.drop_rate, ",").Select(e => float.Parse(e)).ToList());

		if (string.IsNullOrEmpty(drop_box)) {
			boxes = 0;
		}

		// The tutorial always drops exactly one Crate_01, whatever the weighted pick returned.
		if (IsTut) {
			boxes = 1;
			drop_box = "Crate_01";
		}

		int trashRealSum = spawnInfos.Where(e => e.tag == SpawnTag.Trash_Real.ToString()).Select(e => e.enemy_count).Sum();

		// dropCollections holds 1-based positions among real-trash spawns, and dropBoxes holds
		// 1-based positions among enemy spawns. Update compares them with realTrashNumber and
		// enemyNumber to decide which spawned objects drop something.
		dropCollections = randNums (1, trashRealSum, collections);
		dropBoxes = randNums (1, AllEnemyCount, boxes);

		// Records the starting hero and protected-item HP in GameContextModel.
		if (Hero) {
			GameContextModel.Instance.og_hero_hp = Hero.GetCachedComponent<BattleAgent>().BaseData.Hp;
		}

		if (ProtectedItem) {
			GameContextModel.Instance.og_protectItem_hp = ProtectedItem.GetCachedComponent<BattleAgent>().BaseData.Hp;
		}

		StaticDataManager.Instance.Impact.Data.ForEach(e => {

			ExpressionCacheManager.Compile<Func<ImpactContext, int>>(e.exp);

		});

		// Set before queueing. Since nothing after it yields, Update cannot run while the queues
		// are half-filled.
		started = true;

		// Queues records in spawnInfos order. That order decides spawn order, because Update only
		// ever takes the head of each queue.
		for (int i = 0; i < spawnInfos.Count; i++) {
			var sim = spawnInfos[i];
			if (SpawnType.Enemy.ToString() == sim.type) {
				GenMonster(sim.EnemyInfo_ID, sim.group_id, sim.enemy_count, MissionInfo, sim.tag == SpawnTag.Patrol.ToString(), sim);
			} else if (SpawnType.Item.ToString() == sim.type) {
				GenItem(sim.EnemyInfo_ID, MissionInfo, sim);
			} else if (SpawnType.Char.ToString() == sim.type) {
				GenChar(sim.EnemyInfo_ID, MissionInfo, sim);
			}
		}

	}

	/// <summary>
	/// Picks n distinct values from min..max by partial Fisher–Yates. Each pick overwrites the
	/// chosen slot with the last live candidate and shrinks the live range. For example, with 1..5
	/// and a first index of 2, 3 is picked and slot 2 becomes 5. n must not exceed max-min+1. A max
	/// of 0 yields an empty list.
	/// </summary>
	List<int> randNums(int min, int max, int n)
	{
		if (max == 0) return new List<int>();
		List<int> candidates = new List<int>();
		List<int> picks = new List<int>();
		int count;
		for (count = min; count <= max; count++)
		{
			candidates.Add(count);
		}
	
		count = candidates.Count;
		while (n-- > 0)
		{
			int idx = UnityEngine.Random.Range(0, count);
			picks.Add(candidates[idx]);
			candidates[idx] = candidates[count - 1];
			count--;
		}
	
		return picks;
	}

	/// <summary>
	/// Compiles the condition through ExpressionCacheManager and evaluates it against the current
	/// GameContextModel.
	/// </summary>
	public bool compile(string code)
	{
		var func = ExpressionCacheManager.Compile<Func<GameContextModel, bool>> (code);

		return func (GameContextModel.Instance);
	}

	// Update is called once per frame
	void Update ()
	{
		if (!this.BeginUpdate || !started) {
			return;
		}

		// In the tutorial, the hero's HP is kept at 100 or above every frame.
		if (IsTut) {
			if (Hero.GetCachedComponent<BattleAgent> ().BaseData.Hp < 100) {
				Hero.GetCachedComponent<BattleAgent> ().BaseData.Hp = 100;
			}
		}

		if (Time.time > lastTime + 1f / GenFrequency) {
			lastTime = Time.time;

			var isGen = false;

			// On the Low run level or when testing an enemy, a new enemy spawns only when no
			// monster is alive. Otherwise the throttle alone limits spawns.
			if (runLevel == RunLevel.Low || TestEnemy) {
				if (this.Monsters.Count < 1) {
					isGen = true;
				} else {
					isGen = false;
				}
			} else {
				isGen = true;
			}

			if (genEnemyInfos.Count > 0 ){
				// Only the queue head is tested, so a head whose condition is false holds back
				// every enemy queued behind it.
				if (isGen && compile(genEnemyInfos.First().SpawnInfo.gen_condition)) {
					var gei = genEnemyInfos.First();
					genEnemyInfos.Remove(gei);
					enemyNumber++;
					EnemyInfoModel ei = gei.enemyInfo;
					
					if (TestEnemy) {
						ei = StaticDataManager.Instance.EnemyInfo.Data.Where(e => e.ID == testEnemyID.ToString()).First();
					}
					
					// The Low run level swaps Bomb and Throw enemy types for Normal_Slow_Fast_01.
					if (runLevel == RunLevel.Low) {
						if (ei.type == "Bomb" || ei.type == "Throw") {
							ei = StaticDataManager.Instance.EnemyInfo.Data.Where(e => e.ID == TestEnemyID.Normal_Slow_Fast_01.ToString()).First();
						}
					}
					
					var enemy = _Spawner.Spawn(MonsterPrefab, gei.SpawnerPoint.position, Quaternion.identity);
					
					var modelPath = StringHelper.GetSplitList(ei.model_path, ",");
					// model_path may list several models separated by commas. One is chosen at
					// random for each spawn.
					var path = modelPath[UnityEngine.Random.Range(0, modelPath.Count)];
					var animModel = _Spawner.Spawn(path, gei.SpawnerPoint.position, Quaternion.identity);

					enemy.transform.SetPositionY(0);
					
					enemy.GetCachedComponent<EnemyManager>().IsWander = gei.isWander;
					// The AI component is added on every spawn. EnemyDead destroys it again before
					// the enemy object is recycled.
					enemy.AddComponent(ei.AI);

					animModel.transform.parent = enemy.transform;
					animModel.name = ei.name;

					animModel.transform.parent = enemy.transform;
					animModel.transform.localPosition = Vector3.zero;
					animModel.transform.localRotation = Quaternion.identity;

					var em = enemy.GetCachedComponent<EnemyManager>();

					
					em.EnemyRes = _Spawner.Spawn("ResModelPrefab/" + ei.action, Vector3.zero, Quaternion.identity).GetCachedComponent<EnemyResModel>();
					em.EnemyRes.name = ei.action;
					em.EnemyRes.transform.parent = enemy.transform;
					em.name = "Action";
					em.EnemyRes.transform.localPosition = Vector3.zero;
					em.EnemyRes.transform.localRotation = Quaternion.identity;

					var bd = enemy.GetCachedComponent<BattleAgent>();
					var anim = enemy.GetCachedComponent<EnemyAnimationManager>();
					var res = em.EnemyRes;

					anim.AnimationComponent = animModel.GetCachedComponent<Animation>();
					anim.Idle = res.idle;
					anim.Walk = res.walk;
					anim.Run = res.run;
					anim.Attacks = res.attacks;
					anim.Die = res.die;
					anim.Shakes = res.shakes;
					anim.SkillAnims = res.skillAnims;
					
					enemy.GetCachedComponent<DynamicNavMeshAgent>().stoppingDistance = res.stopping_distance;

					// Uses the nav mesh data of the MapPart whose Index matches the spawn record's
					// part, found as a child named _NavMeshData_ followed by the part's name.
					var mapPart = FindObjectsOfType(typeof(MapPart)).Select(e => e as MapPart).Where(e => e.Index == gei.SpawnInfo.part_index).First().gameObject;
					enemy.GetCachedComponent<DynamicNavMeshAgent>().navMeshData = mapPart.FindChildFirstLevel("_NavMeshData_" + mapPart.name).GetCachedComponent<NavMeshData>();

					bd.BaseData.Hp = bd.BaseData.HpLimit = ei.hp;
					bd.BaseData.dmg = ei.atk;

					bd.BaseData.dmg_range = 0.1f;
					
					var hp = _Spawner.Spawn(MonsterHpPrefab, Vector3.zero, Quaternion.identity);
					var hud = _Spawner.Spawn(MonsterHUDPrefab, Vector3.zero, Quaternion.identity);
					hp.transform.parent = GameObject.Find("UIRoot/MonsterUI").transform;
					hud.transform.parent = GameObject.Find("UIRoot/HUD").transform;

					hud.transform.localScale = Vector3.one;

					hud.GetCachedComponent<UIFollowTarget>().gameCamera = Camera.main;
					hud.GetCachedComponent<UIFollowTarget>().uiCamera = UICamera.mainCamera;
					hud.GetCachedComponent<UIFollowTarget>().target = enemy.GetCachedComponent<_Health>().HeadAncher.transform;

					enemy.GetCachedComponent<_Health>().HUDText = hud;
					enemy.GetCachedComponent<_Health>().Hp = hp;
					enemy.GetCachedComponent<_Health>().WhiteHp = hp.FindChild("WhiteHp");

					enemy.name = "Enemy_" + enemyNumber;
					enemy.GetCachedComponent<EnemyManager>().EnemyInfo = ei;
					enemy.GetCachedComponent<EnemyManager>().GroupIndex = gei.groupIndex;
					enemy.GetCachedComponent<EnemyManager>().TPose = animModel;
					enemy.GetCachedComponent<EnemyManager>().UpperBody = animModel.FindChild("Bip001 Spine1");
					enemy.GetCachedComponent<EnemyManager>().SpawnerPoint = gei.SpawnerPoint.gameObject;
					
					if (MissionInfo != null) {
						// enemyNumber counts enemy spawns from 1, so this matches the positions
						// chosen by randNums in Start.
						if (dropBoxes.Contains (enemyNumber)) {
							var dropManager = enemy.AddComponent<DropManager>();
							dropManager.dropPointType = DropPointType.BoxPoint;
							dropManager.itemInfo = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == drop_box).First();
						}
					}

					var atkPoint1 = enemy.FindChild("AttackPoint");
					var atkPoint2 = enemy.FindChild("AtkPoint2");

					// When both points exist, AtkPoint2 is moved under AttackPoint with a zeroed
					// local transform, so the two coincide.
					if (atkPoint1 && atkPoint2) {
						atkPoint2.transform.parent = atkPoint1.transform;
						atkPoint2.transform.localPosition = Vector3.zero;
						atkPoint2.transform.localScale = Vector3.one;
						atkPoint2.transform.localEulerAngles = Vector3.zero;
					}

					// Called directly so the animation manager starts with the Animation component
					// and clips that were just assigned.
					enemy.GetComponent<EnemyAnimationManager> ().Start ();

					Monsters.Add(enemy);
					GameContextModel.Instance.og_enemy_count = Monsters.Count;
				}
				
			}
		}
			
		// Item and character queues are checked every frame without the throttle. At most one
		// entry from each is spawned per frame, and only when its head's condition holds.
		if (genItemInfos.Count > 0) {
			var gii = genItemInfos.First();
			if (compile(gii.SpawnInfo.gen_condition)) {
				if (gii.SpawnInfo.tag == SpawnTag.Trash.ToString() || gii.SpawnInfo.tag == SpawnTag.Trash_Real.ToString()) {
					var item = _Spawner.Spawn(gii.itemInfo.model, gii.SpawnerPoint.position, Quaternion.identity);
					item.transform.SetPositionY(0);
					item.transform.Rotate(Vector3.up, UnityEngine.Random.Range(0, 360));
					item.FindChild("Magnifier").transform.eulerAngles = new Vector3(90, 180, 0);
					trashNumber++;
					// Trash indices follow spawn order from 0. TrashOpened reads trash_n_opened in
					// contiguous per-part slices, so this relies on trash being spawned part by
					// part.
					item.GetCachedComponent<TrashManager>().Index = trashNumber - 1;
					item.GetCachedComponent<TrashManager>().SpwanInfo = gii.SpawnInfo;
					item.GetCachedComponent<TrashManager>().ItemInfo = gii.itemInfo;
					// realTrashNumber counts only Trash_Real items from 1, matching the
					// dropCollections positions.
					if (gii.SpawnInfo.tag == SpawnTag.Trash_Real.ToString()) {
						realTrashNumber++;
						if (dropCollections.Contains(realTrashNumber)) {
							item.GetCachedComponent<TrashManager>().DPT = DropPointType.CollectionPoint;
							item.GetCachedComponent<TrashManager>().GenItemInfo = StaticDataManager.Instance.ItemInfo.Data.Where(e1 => e1.ID == MissionInfo.drop_collection).First();
						}
					}

				} else if (gii.SpawnInfo.tag == SpawnTag.Test_Gun_Box.ToString()) {
					// Test gun boxes, and any other item tag, are spawned only on the Low run
					// level. Otherwise the entry is still removed from the queue, without spawning
					// anything.
					if (runLevel == RunLevel.Low) {
						var item = _Spawner.Spawn(gii.itemInfo.model, gii.SpawnerPoint.position, Quaternion.identity);
						item.transform.SetPositionY(0);
						item.GetCachedComponent<TestBoxManager>().ItemInfo = gii.itemInfo;
					}
				} else {
					if (runLevel == RunLevel.Low) {
						var item = _Spawner.Spawn(gii.itemInfo.model, gii.SpawnerPoint.position, Quaternion.identity);
						item.transform.SetPositionY(0);
					}
				}

				genItemInfos.Remove(gii);
			}
		}

		if (genCharInfos.Count > 0) {
			var gci = genCharInfos.First();
			if (compile(gci.SpawnInfo.gen_condition)) {
				// Characters are spawned at the origin. The queued SpawnerPoint is not used here
				// and may be null.
				var model = _Spawner.Spawn(gci.CharInfo.model_path, Vector3.zero, Quaternion.identity);
				model.transform.SetPositionY(0);

				if (gci.SpawnInfo.tag == SpawnTag.ProtectedItem.ToString()) {
					ProtectedItem = model;

					var hp = _Spawner.Spawn(MonsterHpPrefab, Vector3.zero, Quaternion.identity);
					hp.transform.parent = GameObject.Find("UIRoot/MonsterUI").transform;
					hp.UISprite().color = Color.green;

					ProtectedItem.GetCachedComponent<_Health>().Hp = hp;
					ProtectedItem.GetCachedComponent<_Health>().WhiteHp = hp.FindChild("WhiteHp");

					var robot = ProtectedItem.GetCachedComponent<RobotManager>();
					robot.Path = gci.SpawnInfo.spawn_id;

					// The protected item's HP and HP limit are copied from the hero at the moment
					// it spawns.
					ProtectedItem.GetCachedComponent<BattleAgent>().BaseData.Hp = Hero.GetCachedComponent<BattleAgent>().BaseData.Hp * 1;
					ProtectedItem.GetCachedComponent<BattleAgent>().BaseData.HpLimit = Hero.GetCachedComponent<BattleAgent>().BaseData.HpLimit * 1;

					ProtectedItem.GetCachedComponent<RobotManager>().speed = float.Parse(gci.CharInfo.speed);
				}

				genCharInfos.Remove(gci);
			}
		}

		if (MissionInfo != null) {
			// Win is checked before lose, so if both hold, win takes precedence. A win counts
			// delay down at double speed (about 1.5 s). A loss counts at normal speed (3 s), or at
			// triple speed in Defense missions (1 s). The result window also waits for
			// CameraFieldOfViewManager.Finish, and disabling this component stops further updates.
			if (compile(MissionInfo.win_trigger)) {
				FinishGame = true;
				delay -= Time.deltaTime * 2;
				if (delay <= 0 && CameraFieldOfViewManager.Finish) {
					SoundManager.Instance.StopAll();
					GameContextModel.Instance.og_result = true;
					UFAction ua = new UFAction ("Action_ShowWindow");
					ua.AddProp ("currentShow", "UI_failandsuccess01").PriorityHigh().Dispatch ();
					enabled = false;
				}
			} else if (compile(MissionInfo.lose_trigger)) {
				FinishGame = true;
				delay -= Time.deltaTime;
				if (MissionInfo.type == MissionType.Defense.ToString()) {
					delay -= Time.deltaTime * 2;
				}

				if (delay <= 0 && CameraFieldOfViewManager.Finish) {
					SoundManager.Instance.StopAll();
					GameContextModel.Instance.og_result = false;
					UFAction ua = new UFAction ("Action_ShowWindow");
					ua.AddProp ("currentShow", "UI_failandsuccess01").PriorityHigh().Dispatch ();
					enabled = false;
				}
			} else {
				delay = 3.0f;
			}
		}

		// A part counts as cleared when both its enemies and its trash are done. Setting
		// door_n_opened lets handleDoors open the matching door.
		if (CurrentEnemyDead [currentPartIndex - 1] && CurrentTrashOpened [currentPartIndex - 1]) {
			GameContextModel.Instance.door_n_opened[currentPartIndex - 1] = true;
		}
	}

	/// <summary>
	/// Queues count entries. Each one draws its own enemy ID from the comma list in enemyInfoID.
	/// With a multi-point spawn_id, each entry also draws its own spawn point. Otherwise all
	/// entries share one point.
	/// </summary>
	public void GenMonster(string enemyInfoID, int groupIndex, int count, MissionInfoModel missionInfo, bool isWander, SpawnInfoModel sim)
	{
		var part = FindObjectsOfType (typeof(MapPart)).Select (e => e as MapPart).Where (e => e.Index == sim.part_index).First ().gameObject;
		var isMulti = sim.spawn_id.Contains (",");

		var point = part.FindChild (getSpwanId (sim.spawn_id));

		var ids = enemyInfoID.Split (',');

		for (int i = 0; i < count; i++) {
			var id = ids [UnityEngine.Random.Range (0, ids.Count ())];

			var genEnemyInfo = new GenEnemyInfo ();
			genEnemyInfo.enemyInfo = StaticDataManager.Instance.EnemyInfo.Data.Where (e => e.ID == id).First ();
			genEnemyInfo.groupIndex = groupIndex;
			genEnemyInfo.count = count;
			var spawnId = getSpwanId (sim.spawn_id);
			genEnemyInfo.SpawnerPoint = isMulti ? part.FindChild (spawnId).transform : point.transform;
			genEnemyInfo.MissionInfo = missionInfo;
			genEnemyInfo.isWander = isWander;
			genEnemyInfo.SpawnInfo = sim;
			genEnemyInfos.Add (genEnemyInfo);
		}
	}

	/// <summary>
	/// A comma list returns one random element, split once and cached in stringCache. A plain
	/// string is returned unchanged.
	/// </summary>
	private string getSpwanId(string ids)
	{
		if (ids.Contains (",")) {
			if (stringCache.ContainsKey(ids)) {
				return stringCache [ids][UnityEngine.Random.Range (0, stringCache [ids].Length)];
			} else {
				var id = ids.Split (',');
				stringCache [ids] = id;
				return stringCache [ids] [UnityEngine.Random.Range (0, stringCache [ids].Length)];
			}
		} else {
			return ids;
		}
	}

	/// <summary>
	/// Queues a single item entry. The MapPart for the record's part and the named spawn point must
	/// exist, because this method uses both without a check.
	/// </summary>
	public void GenItem(string itemInfoID, MissionInfoModel missionInfo, SpawnInfoModel sim)
	{
		var part = FindObjectsOfType(typeof(MapPart)).Select(e => e as MapPart).Where(e => e.Index == sim.part_index).First().gameObject;
		var point = part.FindChild(getSpwanId(sim.spawn_id));

		var genItemInfo = new GenItemInfo();
		genItemInfo.itemInfo = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == itemInfoID).First();
		genItemInfo.SpawnerPoint = point.transform;
		genItemInfo.MissionInfo = missionInfo;
		genItemInfo.SpawnInfo = sim;
		genItemInfos.Add(genItemInfo);
	}

	/// <summary>
	/// Unlike GenItem, a missing spawn point is allowed here and leaves SpawnerPoint null.
	/// </summary>
	public void GenChar(string charInfoID, MissionInfoModel missionInfo, SpawnInfoModel sim)
	{
		var part = FindObjectsOfType(typeof(MapPart)).Select(e => e as MapPart).Where(e => e.Index == sim.part_index).First().gameObject;

		var point = part.FindChild(getSpwanId(sim.spawn_id));
		var genCharInfo = new GenCharInfo();
		genCharInfo.CharInfo = StaticDataManager.Instance.CharInfo.Data.Where(e => e.ID == charInfoID).First();
		genCharInfo.SpawnerPoint = point ? point.transform : null;
		genCharInfo.MissionInfo = missionInfo;
		genCharInfo.SpawnInfo = sim;
		genCharInfos.Add(genCharInfo);
	}

	/// <summary>
	/// Polls door_n_opened forever. For an opened door that is not yet used, it opens the door,
	/// shows the gate message, plays the sound, and then blocks until the door is used. After that
	/// it advances currentPartIndex and sets door_n_closed. Indices without a matching door just
	/// yield a frame.
	/// </summary>
	IEnumerator handleDoors()
	{
		while (true) {
			for (int i = 0; i < GameContextModel.Instance.door_n_opened.Length; i++) {
				if (GameContextModel.Instance.door_n_opened[i] && MapDoors.Count > i && !MapDoors[i].Used) {
					MapDoors[i].IsOpen = true;

					var gateisopened = _Spawner.Spawn("UIPart/gatemsg");
					gateisopened.transform.parent = GameObject.Find("UIRoot/Other").transform;

					SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_dooropen);

					while (!MapDoors[i].Used) {
						yield return null;
					}
					currentPartIndex += 1;
					GameContextModel.Instance.door_n_closed[i] = true;
				} else {
					yield return null;
				}
			}
		}
	}

	/// <summary>
	/// Adds the enemy's money and XP rewards to CurrentBucks and CurrentXp and updates the kill
	/// counters.
	/// </summary>
	public void EnemyDead(GameObject enemy)
	{
		CurrentBucks += enemy.GetCachedComponent<EnemyManager> ().EnemyInfo.money;
		CurrentXp += enemy.GetCachedComponent<EnemyManager> ().EnemyInfo.exp;
		Monsters.Remove (enemy);
		GameContextModel.Instance.og_enemy_count = Monsters.Count;
		LastEnemyCount--;

		// Detects when the front part's enemies are all dead. For example, with parts [3,4] and
		// AllEnemyCount 7: after 3 deaths LastEnemyCount is 4 and 7−4 equals 3, so AllEnemyCount
		// becomes 4 and the list becomes [4]. After 4 more deaths, 4−0 equals 4, which finishes
		// the second part.
		if (PartEnemyCount.Count > 0) {
			if (this.AllEnemyCount - LastEnemyCount == PartEnemyCount [0]) {
				AllEnemyCount -= PartEnemyCount [0];
				PartEnemyCount.RemoveAt (0);
				CurrentEnemyDead [currentPartIndex - 1] = true;
			}
		}

		_Health health = enemy.GetCachedComponent<_Health> ();
		var aliveGroupIndexes = Monsters.Select (x => x.GetCachedComponent<EnemyManager> ().GroupIndex);
		GameContextModel.Instance.group_n_killed [enemy.GetCachedComponent<EnemyManager> ().GroupIndex - 1]++;
		// Only monsters currently in the scene are checked. When none of them belongs to
		// currentGroupIndex, that group is marked fully killed and the index moves to the next
		// group.
		if (aliveGroupIndexes.Where (x => x == currentGroupIndex).Count () == 0) {
			GameContextModel.Instance.group_n_all_killed [currentGroupIndex - 1] = true;
			currentGroupIndex++;
		}

		if (LastEnemyCount == 0) {
			GameContextModel.Instance.group_all_killed = true;
		}

		GameContextModel.Instance.og_enemy_killed++;

		var hpBar = health.Hp;
		var hudText = health.HUDText;
		
		if (hpBar) {
			_Spawner.Recovery(hpBar);
		}
		
		if (hudText) {
			_Spawner.Recovery(hudText);
		}

		// The pieces are returned to _Spawner separately. The model is unparented first so it is
		// not recycled along with the enemy. The per-spawn AI component is destroyed immediately,
		// so the pooled object is bare when it is reused.
		_Spawner.Recovery (enemy.GetCachedComponent<EnemyManager> ().EnemyRes.gameObject);
		enemy.GetCachedComponent<ThingIndicator> ().DestroyIndicator ();
		enemy.GetCachedComponent<EnemyManager> ().TPose.transform.parent = null;
		DestroyImmediate (enemy.GetComponent (enemy.GetCachedComponent<EnemyManager> ().EnemyInfo.AI));
		_Spawner.Recovery (enemy.GetCachedComponent<EnemyManager> ().TPose);
		_Spawner.Recovery (enemy);

		GameContextModel.Instance.st_enemy_killed_total += 1;
		GameContextModel.Instance.CheckAchievement();

		if (SomebodyDead != null) {
			SomebodyDead ();
		}

		// currentGroupIndex has already advanced here, so a value of 2 means group 1 has just been
		// cleared.
		if (IsTut) {
			if (currentGroupIndex == 2) {
				GameContextModel.Instance.Tut_Group1Dead = true;
			} else if (currentGroupIndex == 3) {
				GameContextModel.Instance.Tut_Group2Dead = true;
			} else if (currentGroupIndex == 4) {
				GameContextModel.Instance.Tut_Group3Dead = true;
			}
		}
	}

	/// <summary>
	/// Finds the slice of trash_n_opened that belongs to the current part and marks the part opened
	/// when no entry in that slice is false. For example, with PartTrashCount [2,3,1], TrashCount 6
	/// and MaxPart 3, part 2 reads indices 2 to 4, and part 3 begins at 5 and takes the remaining
	/// 1.
	/// </summary>
	public void TrashOpened(GameObject trash)
	{
		var begin = 0;
		var count = 0;

		if (currentPartIndex != 1 && currentPartIndex != MaxPart) {
			begin = PartTrashCount.Take (currentPartIndex - 1).Sum ();
			count = PartTrashCount [currentPartIndex - 1];
		} else if (currentPartIndex == 1 && currentPartIndex == MaxPart) {
			begin = 0;
			count =  TrashCount;
		} else if (currentPartIndex == 1 && currentPartIndex != MaxPart) {
			begin = 0;
			count = PartTrashCount [currentPartIndex - 1];
		} else if (currentPartIndex != 1 && currentPartIndex == MaxPart){
			begin = PartTrashCount.Take (currentPartIndex - 1).Sum ();
			count = TrashCount - begin;
		}

		CurrentTrashOpened [currentPartIndex - 1] = GameContextModel.Instance.trash_n_opened.Skip(begin).Take(count).Where(e => e == false).Count() == 0;
	}
}
