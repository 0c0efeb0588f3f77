// Part of the stand-in for the Unity scenes and prefabs (see Scenes.cs): the kept BattleSettings,
// ArmoryController and TournamentController with every prefab asset they and the fighters need (the
// fighter, the setup panel, cape, hair, beards, mouths, weapons, armour, pants, effects, damage text,
// wall crack, rubble, stages, number sprites), and the Battle and Tournament scenes.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	// Prefab assets the battle scene needs; made again by each boot.
	static GameObject fighterPrefab, rubblePrefab, crackPrefab;
	static GameObject[] stagePrefabs;

	static readonly string[] limbNames = { "shoulder_r", "shoulder_l", "arm_r", "arm_l", "thigh_r", "thigh_l", "foot_r", "foot_l" };

	// Boot scene: the item holders and every prefab.
	static void startupItems() {
		// effects the fighters, weapons and walls spawn
		// (no SparkEffect: no hit pushes with "spark")
		GameObject blood = effect("BloodEffect", 0.6f, 0.4f), block = effect("BlockEffect", 0.4f, 0.5f),
			spray = effect("SprayEffect", 1.5f, 0.3f), explosion = effect("ExplosionEffect", 0.8f, 1.5f),
			muzzle = effect("MuzzleEffect", 0.2f, 0.3f);
		rubblePrefab = effect("RubbleEffect", 1f, 0.5f);
		GameObject crack = obj("WallCrack");
		sprite(crack, 1.2f, 0.6f).sortingLayerName = "Wall";
		crack.AddComponent<SpriteControl>();
		crackPrefab = EngineHost.MakePrefab(crack);
		GameObject damageText = obj("DamageText");
		damageText.AddComponent<TextMesh>();
		damageText.AddComponent<MeshRenderer>().sortingLayerName = "UI";
		damageText.AddComponent<DamageNumControl>();
		EngineHost.MakePrefab(damageText);
		GameObject reloadCircle = obj("ReloadCircle");
		reloadCircle.AddComponent<Image>().fillAmount = 0;
		EngineHost.MakePrefab(reloadCircle);
		GameObject cape = capePrefab();

		// the fighter and the setup panel with its preview fighter
		fighterPrefab = EngineHost.MakePrefab(fighter(false, blood, block, spray, damageText, cape, explosion));
		GameObject panel = setupPanel(fighter(true, blood, block, spray, damageText, cape, explosion));

		ArmoryControl armory = obj("ArmoryController").AddComponent<ArmoryControl>();
		// Hair, beards and mouths: index 0 of hair and beards is "none"; every mouth is real.
		armory.hair = new GameObject[6];
		armory.beards = new GameObject[5];
		armory.mouths = new GameObject[4];
		for (int i = 1; i < armory.hair.Length; i++) {
			armory.hair[i] = headItem("Hair" + i, "hair", 0, 0.45f + 0.03f * i, 1.1f, 0.2f + 0.1f * i);
		}
		for (int i = 1; i < armory.beards.Length; i++) {
			armory.beards[i] = headItem("Beard" + i, "beard", 0, -0.35f - 0.05f * i, 0.6f + 0.1f * i, 0.2f + 0.08f * i);
		}
		for (int i = 0; i < armory.mouths.Length; i++) {
			armory.mouths[i] = headItem("Mouth" + i, "mouth", 0.1f, -0.25f, 0.2f + 0.05f * i, 0.08f + 0.02f * i);
		}

		// Armour: ten sets (0 = none), one piece per slot, with the slot's size and anchor on its limb.
		string[] sets = { "", "Leather", "Chain", "Bronze", "Iron", "Spiked", "Wooden", "Steel", "Padded", "Golden" };
		string[] setMaterials = { "", "leather", "metal", "metal", "metal", "metal", "wood", "metal", "leather", "metal" };
		var slots = new (string type, string label, float w, float h, float x, float y)[] {
			("head", "Helmet", 1.1f, 0.7f, 0, 0.2f), ("torso", "Chestplate", 1.1f, 1.3f, 0, 0.1f),
			("shoulder_r", "PauldronR", 0.45f, 0.5f, 0, 0.15f), ("shoulder_l", "PauldronL", 0.45f, 0.5f, 0, 0.15f),
			("arm_r", "BracerR", 0.4f, 0.5f, 0, -0.1f), ("arm_l", "BracerL", 0.4f, 0.5f, 0, -0.1f),
			("thigh_r", "CuisseR", 0.45f, 0.6f, 0, 0.05f), ("thigh_l", "CuisseL", 0.45f, 0.6f, 0, 0.05f),
			("foot_r", "BootR", 0.4f, 0.5f, 0.05f, -0.2f), ("foot_l", "BootL", 0.4f, 0.5f, 0.05f, -0.2f) };
		GameObject[][] pieces = new GameObject[slots.Length][];
		for (int s = 0; s < slots.Length; s++) {
			pieces[s] = new GameObject[sets.Length];
			for (int i = 1; i < sets.Length; i++) {
				var slot = slots[s];
				// the big pieces are heavier and tougher; the numbers vary along the sets
				int big = s < 2 ? 2 : 1;
				pieces[s][i] = armorPiece(sets[i] + slot.label, slot.type, slot.w, slot.h, new Vector2(slot.x, slot.y),
					big * (1 + (i * 3 + s) % 4), big * (10 + (i * 13) % 25), (i * 7) % 12, setMaterials[i], s == 0 && i % 3 == 0);
			}
		}
		armory.headArmors = pieces[0];
		armory.torsoArmors = pieces[1];
		armory.shoulderRArmors = pieces[2];
		armory.shoulderLArmors = pieces[3];
		armory.armRArmors = pieces[4];
		armory.armLArmors = pieces[5];
		armory.thighRArmors = pieces[6];
		armory.thighLArmors = pieces[7];
		armory.footRArmors = pieces[8];
		armory.footLArmors = pieces[9];
		armory.pants = new GameObject[sets.Length];
		for (int i = 1; i < sets.Length; i++) {
			armory.pants[i] = headItem(sets[i] + "Pants", "pants", 0, -0.7f, 1f, 0.4f + 0.03f * i);
		}

		// Weapons: the one-handed list is the same for both hands (L copies, some right-hand only);
		// each ranged one fires its own projectile.
		string[] oneHanded = { "", "Sword", "Axe", "Mace", "Pistol", "Dagger", "Crossbow", "Hammer", "Club", "Spear", "Blaster", "Sickle" };
		string[] twoHanded = { "", "Greatsword", "Wizard_Staff", "Halberd", "Warhammer", "Longbow", "Scythe", "Pike", "Musket",
			"Battleaxe", "Maul", "Glaive", "Cannon", "Quarterstaff" };
		int[] rangedR = { 4, 6, 10 }, rangedT = { 2, 5, 8, 12 }; // some among the default unlocks
		armory.weaponsR = new GameObject[oneHanded.Length];
		armory.weaponsL = new GameObject[oneHanded.Length];
		armory.weaponsT = new GameObject[twoHanded.Length];
		for (int i = 1; i < oneHanded.Length; i++) {
			bool ranged = System.Array.IndexOf(rangedR, i) >= 0;
			armory.weaponsR[i] = weapon(oneHanded[i] + "R", WeaponControl.WieldHand.RightHand, i, ranged, muzzle, reloadCircle);
			armory.weaponsL[i] = weapon(oneHanded[i] + "L", WeaponControl.WieldHand.LeftHand, i, ranged, muzzle, reloadCircle);
		}
		for (int i = 1; i < twoHanded.Length; i++) {
			bool ranged = System.Array.IndexOf(rangedT, i) >= 0;
			armory.weaponsT[i] = weapon(twoHanded[i], WeaponControl.WieldHand.TwoHand, i, ranged, muzzle, reloadCircle);
		}

		// BattleSettings: the setup panel, the number sprites and the colour lists.
		BattleSettingsControl bs = obj("BattleSettings").AddComponent<BattleSettingsControl>();
		bs.PlayerSetup = panel;
		bs.levelNumbers = new Sprite[10];
		for (int i = 0; i < 10; i++) {
			bs.levelNumbers[i] = number(i, 0.5f + (i * 7 % 10) * 0.04f, 0.8f); // each digit its own width
		}
		bs.menuNumbers = new Sprite[100];
		for (int i = 0; i < 100; i++) {
			bs.menuNumbers[i] = number(i, 0.3f * i.ToString().Length + (i % 10) * 0.01f, 0.5f);
		}
		bs.skinColors = new Color[6];
		for (int i = 0; i < bs.skinColors.Length; i++) {
			bs.skinColors[i] = new Color(1f - 0.13f * i, 0.85f - 0.12f * i, 0.7f - 0.1f * i);
		}
		bs.hairColors = new Color[8];
		for (int i = 0; i < bs.hairColors.Length; i++) {
			bs.hairColors[i] = new Color(0.1f + 0.12f * i, 0.08f + 0.07f * (i % 4), 0.05f + 0.1f * (i % 3));
		}

		TournamentControl tc = obj("TournamentController").AddComponent<TournamentControl>();
		tc.glowColor = new Color(1, 0.9f, 0.4f);

		// Stages: five backgrounds with props (tag "prop"); the last one has a raised floor.
		stagePrefabs = new GameObject[5];
		for (int i = 0; i < stagePrefabs.Length; i++) {
			GameObject stage = obj("Stage" + (i + 1));
			sprite(obj("Background", stage), 40, 22).sortingLayerName = "Background";
			for (int j = 0; j <= i; j++) {
				GameObject prop = obj("Prop" + j, stage, -15 + 30f * j / (i + 1), (j % 2 == 0 ? -9 : 8));
				prop.tag = "prop";
				sprite(prop, 1.5f + j % 3, 1);
				prop.AddComponent<BoxCollider2D>();
			}
			if (i == 4) {
				GameObject floor = obj("Floor", stage, 0, -9);
				floor.tag = "prop";
				sprite(floor, 30, 2);
				floor.AddComponent<BoxCollider2D>();
			}
			stagePrefabs[i] = EngineHost.MakePrefab(stage);
		}
	}

	// A digit or number sprite: a blank of that width, named by its number.
	static Sprite number(int n, float width, float height) {
		Sprite s = Sprite.Create(width, height);
		s.name = n.ToString();
		return s;
	}

	// An effect: a particle system that plays for its duration, removed by ParticleControl when done.
	static GameObject effect(string name, float duration, float size) {
		GameObject go = obj(name);
		ParticleSystem ps = go.AddComponent<ParticleSystem>();
		ps.duration = duration;
		ps.startSize = size;
		go.AddComponent<ParticleControl>().ps = ps;
		return EngineHost.MakePrefab(go);
	}

	// A sprite child named "outline" on the Outline sorting layer, a little larger than its part.
	static GameObject outline(GameObject parent, float w, float h) {
		GameObject go = obj("outline", parent);
		sprite(go, w + 0.1f, h + 0.1f).sortingLayerName = "Outline";
		return go;
	}

	// An item that sits on the head or torso (hair, beard, mouth, pants): root tagged, sprite child of
	// the same name with its outline.
	static GameObject headItem(string name, string tag, float x, float y, float w, float h) {
		GameObject go = obj(name);
		go.tag = tag;
		GameObject look = obj(tag, go, x, y);
		sprite(look, w, h).sortingLayerName = "Player";
		outline(look, w, h);
		return EngineHost.MakePrefab(go);
	}

	// A physical part: sprite, outline, rigidbody and collider on the Player layer.
	static GameObject physical(string name, GameObject parent, float x, float y, float w, float h, float mass, string tag) {
		GameObject go = obj(name, parent, x, y);
		go.tag = tag;
		go.layer = LayerMask.NameToLayer("Player");
		sprite(go, w, h).sortingLayerName = "Player";
		outline(go, w, h);
		go.AddComponent<Rigidbody2D>().mass = mass;
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	static HingeJoint2D hinge(GameObject go, GameObject to, Vector2 anchor, float min, float max) {
		HingeJoint2D hj = go.AddComponent<HingeJoint2D>();
		hj.connectedBody = to.GetComponent<Rigidbody2D>();
		hj.anchor = anchor;
		// the connected anchor is the same point seen from the other part
		Vector3 offset = go.transform.localPosition - to.transform.localPosition;
		hj.connectedAnchor = new Vector2(offset.x + anchor.x, offset.y + anchor.y);
		hj.limits = new JointAngleLimits2D { min = min, max = max };
		return hj;
	}

	// A spring from a part to the torso, on one side (-1 left, 1 right), keeping the pose.
	static SpringJoint2D spring(GameObject go, GameObject torso, float side, float distance) {
		SpringJoint2D sj = go.AddComponent<SpringJoint2D>();
		sj.connectedBody = torso.GetComponent<Rigidbody2D>();
		sj.connectedAnchor = new Vector2(side * 0.4f, 0.6f);
		sj.distance = distance;
		return sj;
	}

	// The fighter: torso, head and eight limbs as direct children with the names, tags, joints and
	// scripts the game finds. The battle one carries a switched-off AIControl; the preview has none.
	static GameObject fighter(bool onSetupMenu, GameObject blood, GameObject block, GameObject spray, GameObject damageText,
		GameObject cape, GameObject explosion) {
		GameObject root = obj("Player");
		PlayerControl pc = root.AddComponent<PlayerControl>();
		pc.onSetupMenu = onSetupMenu;
		pc.BloodEffect = blood;
		pc.BlockEffect = block;
		pc.SprayEffect = spray;
		pc.DamageText = damageText;
		pc.Cape = cape;
		pc.explosionEffect = explosion;
		if (!onSetupMenu) {
			root.AddComponent<AIControl>().enabled = false; // switched on for controller 0
		}

		GameObject torso = physical("torso", root, 0, 0, 1, 1.6f, 3, "torso");
		torso.GetComponent<Rigidbody2D>().isKinematic = true; // released when the start icons have faded
		obj("pushPoint", torso, 0, 0.5f);
		obj("capePoint", torso, 0, 0.6f).AddComponent<Rigidbody2D>().isKinematic = true;
		TorsoControl torsoControl = torso.AddComponent<TorsoControl>();
		torsoControl.player = root;
		torsoControl.outline = torso.transform.Find("outline").gameObject;
		torsoControl.maxHealth = 100;
		torsoControl.material = "flesh";

		GameObject head = physical("head", root, 0, 1.35f, 1, 1, 1.5f, "head");
		hinge(head, torso, new Vector2(0, -0.5f), -30, 30);
		HeadControl hc = head.AddComponent<HeadControl>();
		hc.player = root;
		hc.outline = head.transform.Find("outline").gameObject;
		hc.eyesOpen = obj("eyesOpen", head, 0.15f, 0.1f);
		sprite(hc.eyesOpen, 0.4f, 0.15f);
		hc.eyesClosed = obj("eyesClosed", head, 0.15f, 0.1f);
		sprite(hc.eyesClosed, 0.4f, 0.05f);
		hc.eyesClosed.SetActive(false);
		GameObject brows = obj("eyebrows", head, 0.15f, 0.25f);
		brows.tag = "eyebrows";
		sprite(brows, 0.45f, 0.08f);
		hc.springJL = spring(head, torso, -1, 1.4f);
		hc.springJR = spring(head, torso, 1, 1.4f);
		hc.maxHealth = 60;
		hc.material = "flesh";

		// Limbs: shoulders and thighs hang on the torso, arms and feet on them; each upper limb names
		// its lower one as connectedTarget (the lower ones get their armour there at runtime).
		GameObject[] limbs = new GameObject[limbNames.Length];
		for (int i = 0; i < limbNames.Length; i++) {
			float side = i % 2 == 0 ? 1 : -1;
			bool arm = i < 4, lower = i % 4 >= 2;
			float x = side * (arm ? 0.35f : 0.25f), y = (arm ? 0.35f : -1.15f) - (lower ? 0.8f : 0);
			GameObject go = limbs[i] = physical(limbNames[i], root, x, y, arm ? 0.3f : 0.35f, 0.8f, lower ? 0.8f : 1.2f, "limb");
			hinge(go, lower ? limbs[i - 2] : torso, new Vector2(0, 0.35f), arm ? -150 + 20 * i : -60, arm ? 150 - 10 * i : 90 - 5 * i);
			LimbControl lc = go.AddComponent<LimbControl>();
			lc.player = root;
			lc.outline = go.transform.Find("outline").gameObject;
			lc.springJL = spring(go, torso, -1, 1 + 0.3f * (i / 2));
			lc.springJR = spring(go, torso, 1, 1 + 0.3f * (i / 2));
			lc.maxHealth = arm ? 30 : 40;
			lc.damage = 5;
			lc.material = "flesh";
			if (lower) {
				limbs[i - 2].GetComponent<LimbControl>().connectedTarget = go;
				// elbow or knee (its outline is the joint outline); arms also have a thumb
				string s = limbNames[i].Substring(limbNames[i].Length - 2);
				GameObject joint = obj((arm ? "elbow" : "knee") + s, go, 0, 0.35f);
				sprite(joint, 0.35f, 0.35f).sortingLayerName = "Player";
				lc.jointOutline = outline(joint, 0.35f, 0.35f);
				if (arm) {
					GameObject thumb = obj("thumb" + s, go, 0.05f, -0.4f);
					SpriteRenderer sr = sprite(thumb, 0.15f, 0.2f);
					sr.sortingLayerName = "Player";
					sr.sortingOrder = 9;
					outline(thumb, 0.15f, 0.2f);
				}
			}
		}

		// the wall-push warning, shown by PlayerControl, moves with the torso and points at the centre
		GameObject icon = obj("WallPushIcon", torso);
		sprite(icon, 1, 1).sortingLayerName = "UI";
		icon.transform.localScale = new Vector3(0.7f, 0.7f, 1);
		icon.SetActive(false);
		pc.wallPushIcon = icon.GetComponent<SpriteRenderer>();
		return root;
	}

	// The cape: three hanging segments, the first ("joint_A") hooked to the torso's capePoint; each
	// segment has an inner (team colour) and an outer_outline sprite.
	static GameObject capePrefab() {
		GameObject root = obj("Cape");
		CapeControl cc = root.AddComponent<CapeControl>();
		string[] segments = { "joint_A", "joint_B", "joint_C" };
		cc.innerCape = new GameObject[segments.Length];
		GameObject last = null;
		for (int i = 0; i < segments.Length; i++) {
			GameObject seg = obj(segments[i], root, 0, -0.6f * i);
			seg.layer = LayerMask.NameToLayer("Effect");
			seg.AddComponent<Rigidbody2D>().mass = 0.2f;
			HingeJoint2D hj = seg.AddComponent<HingeJoint2D>();
			hj.anchor = new Vector2(0, 0.3f);
			if (last != null) {
				hj.connectedBody = last.GetComponent<Rigidbody2D>();
				hj.connectedAnchor = new Vector2(0, -0.3f);
			}
			cc.innerCape[i] = obj("inner", seg);
			sprite(cc.innerCape[i], 0.9f - 0.1f * i, 0.6f).sortingLayerName = "Player";
			sprite(obj("outer_outline", seg), 1.05f - 0.1f * i, 0.7f).sortingLayerName = "Outline";
			last = seg;
		}
		cc.teamColors = new[] { new Color(0.85f, 0.15f, 0.15f), new Color(0.15f, 0.35f, 0.9f), new Color(0.2f, 0.75f, 0.25f),
			new Color(0.95f, 0.8f, 0.15f), new Color(0.6f, 0.6f, 0.6f) }; // teams 0-3, 4 = tournament
		return EngineHost.MakePrefab(root);
	}

	// An armour piece: fixed to the limb named by its type at the anchor, tagged "armor". Left arm
	// pieces carry a thumb (with outline) that draws over the hand.
	static GameObject armorPiece(string name, string type, float w, float h, Vector2 anchor, float mass, int health, int damage,
		string material, bool hideHair) {
		GameObject go = physical(name, null, 0, 0, w, h, mass, "armor");
		go.AddComponent<FixedJoint2D>().connectedAnchor = anchor;
		ArmorControl ac = go.AddComponent<ArmorControl>();
		ac.outline = go.transform.Find("outline").gameObject;
		ac.armorType = type;
		ac.maxHealth = health;
		ac.damage = damage;
		ac.material = material;
		ac.hideHair = hideHair;
		if (type == "arm_l") {
			GameObject thumb = obj("thumb", go, 0.05f, -0.3f);
			sprite(thumb, 0.18f, 0.22f).sortingLayerName = "Player";
			outline(thumb, 0.18f, 0.22f);
		} else if (type == "torso" && damage % 2 == 1) {
			GameObject front = obj("front", go, 0, -0.4f); // a belt in front
			sprite(front, w, 0.25f).sortingLayerName = "Player";
			outline(front, w, 0.25f);
		}
		return EngineHost.MakePrefab(go);
	}

	// A weapon of list index i: two hand hinges (right first, both off until wielded), its numbers
	// varied by index; ranged ones get a projectile, a muzzle point, a reload circle and a cooldown.
	static GameObject weapon(string name, WeaponControl.WieldHand hand, int i, bool ranged, GameObject muzzle, GameObject reloadCircle) {
		bool two = hand == WeaponControl.WieldHand.TwoHand;
		float length = (two ? 2.2f : 1.3f) + (i % 4) * 0.3f;
		GameObject go = physical(name, null, 0, 0, two ? 0.35f : 0.25f, length, 1 + (i * 5) % 7, "weapon");
		WeaponControl wc = go.AddComponent<WeaponControl>();
		wc.outline = go.transform.Find("outline").gameObject;
		wc.weaponHjR = go.AddComponent<HingeJoint2D>();
		wc.weaponHjL = go.AddComponent<HingeJoint2D>();
		foreach (HingeJoint2D hj in new[] { wc.weaponHjR, wc.weaponHjL }) {
			hj.enabled = false;
			hj.connectedAnchor = new Vector2(0.05f, -0.4f); // the hand at the arm's end
		}
		wc.weaponHjR.anchor = new Vector2(two ? 0.1f : 0, -length / 2 + 0.3f);
		wc.weaponHjL.anchor = new Vector2(two ? -0.1f : 0, -length / 2 + (two ? 0.8f : 0.3f));
		wc.wieldHand = hand;
		wc.spawnOffset = new Vector2(hand == WeaponControl.WieldHand.RightHand ? 0.55f : two ? 0.2f : -0.55f, -0.9f);
		wc.flippable = two ? i % 3 == 1 : i % 4 == 1;
		wc.rightHandOnly = hand == WeaponControl.WieldHand.LeftHand && i % 4 == 2;
		wc.damage = (ranged ? 4 : 10) + (i * 7) % (two ? 30 : 20);
		wc.material = i % 3 == 2 ? "wood" : "metal";
		if (ranged) {
			GameObject shot = obj(name + "Shot");
			shot.tag = "projectile";
			shot.layer = LayerMask.NameToLayer("Player");
			sprite(shot, 0.5f, 0.15f).sortingLayerName = "Player";
			shot.AddComponent<Rigidbody2D>().mass = 0.1f;
			shot.AddComponent<BoxCollider2D>();
			ProjectileControl proj = shot.AddComponent<ProjectileControl>();
			proj.damage = 8 + (i * 5) % 20;
			proj.speed = 20 + (i * 3) % 15;
			wc.projectile = EngineHost.MakePrefab(shot);
			wc.projPos = obj("projPos", go, 0, length / 2);
			wc.ReloadCircle = reloadCircle;
			wc.fireEffect = muzzle;
			wc.fireCooldown = 1 + (i % 3) * 0.5f;
			wc.fireRecoil = 200 + 20 * i;
		} else {
			sprite(obj("weaponTrail", go), 0.6f, length).sortingLayerName = "Player";
		}
		return EngineHost.MakePrefab(go);
	}

	// The setup panel (BattleSettingsControl.PlayerSetup): the preview fighter, the titan mark, the main
	// menu, the customize menu and one menu per item kind, each a direct child of the root.
	static GameObject setupPanel(GameObject preview) {
		GameObject root = obj("PlayerSetup");
		preview.transform.SetParent(root.transform);
		preview.transform.localPosition = new Vector3(-0.8f, 0.3f, 0);
		GameObject titan = obj("Titan", root, -0.8f, 2.6f);
		sprite(titan, 1.2f, 0.6f);
		titan.SetActive(false);

		GameObject main = obj("MainMenu", root);
		ButtonControl capeButton = button(main, "CapeButton", "capeButton", "Change team", false, false, 1.8f, 1.5f);
		sprite(obj("Outline", capeButton.gameObject), 2.1f, 1.1f).sortingLayerName = "Outline";
		sprite(obj("CapeColor", capeButton.gameObject), 0.6f, 0.6f);
		controllerButton(main, false);
		ButtonControl equipment = button(main, "EquipmentButton", "equipmentButton", "Equipment", false, false, 1.8f, -0.5f);
		button(main, "RemoveButton", "removePlayerButton", "Remove player", false, false, 1.8f, -1.5f);
		GameObject size = button(main, "SizeButton", "sizeButton", "Titan size", false, false, 1.8f, -2.5f).gameObject;
		foreach (string s in new[] { "3", "6", "9" }) {
			sprite(obj(s, size), 0.4f, 0.6f).gameObject.SetActive(s == "3");
		}
		size.SetActive(false);

		GameObject customize = obj("CustomizeMenu", root);
		equipment.gotoMenu = customize;
		button(customize, "RandomButton", "randomButton", "Random", false, false, -3, -2);
		button(customize, "BackButton", "backButton", "Back", false, false, -3, -3).gotoMenu = main;
		controllerButton(customize, true);
		// the item menus, each opened by its button in the customize menu
		var menus = new (string menu, string function, string label)[] {
			("HairMenu", "hairButton", "Hair"), ("BeardMenu", "beardButton", "Beard"), ("MouthMenu", "mouthButton", "Mouth"),
			("BodyMenu", "bodyButton", "Skin colour"), ("ArmorHeadMenu", "armorHeadButton", "Helmet"),
			("ArmorTorsoMenu", "armorTorsoButton", "Chest armour"), ("ArmorArmsMenu", "armorArmsButton", "Arm armour"),
			("ArmorLegsMenu", "armorLegsButton", "Leg armour"), ("WeaponRMenu", "weaponRButton", "Right hand weapon"),
			("WeaponLMenu", "weaponLButton", "Left hand weapon"), ("WeaponTMenu", "weaponTButton", "Two-handed weapon"),
			("SaveMenu", "saveButton", "Save character"), ("LoadMenu", "loadButton", "Load character") };
		for (int i = 0; i < menus.Length; i++) {
			string m = menus[i].menu;
			GameObject menu = obj(m, root);
			string opener = char.ToUpper(menus[i].function[0]) + menus[i].function.Substring(1);
			button(customize, opener, menus[i].function, menus[i].label, false, false, 1.2f + 2.2f * (i % 2), 3 - (i / 2)).gotoMenu = menu;
			button(menu, "BackButton", "backButton", "Back", false, false, 1.8f, -2.8f).gotoMenu = customize;
			if (m == "SaveMenu" || m == "LoadMenu") {
				string kind = m.Substring(0, 4), label = kind == "Save" ? "Save to slot " : "Load from slot ";
				for (int slot = 1; slot <= 3; slot++) {
					button(menu, kind + "Slot" + slot, kind.ToLower() + "SlotButton", label + slot, false, false, 1.8f, 2.2f - 1.2f * slot).gotoMenu = customize;
				}
			} else {
				if (m != "BodyMenu") {
					button(menu, "PreviousButton", "previousButton", "Previous", false, false, 0.8f, 1);
					button(menu, "NextButton", "nextButton", "Next", false, false, 2.8f, 1);
				}
				if (m == "HairMenu" || m == "BeardMenu" || m == "BodyMenu") {
					string what = m == "BodyMenu" ? "skin" : m == "HairMenu" ? "hair" : "beard";
					button(menu, "PreviousColorButton", "previousColorButton", "Previous " + what + " colour", false, false, 0.8f, 0);
					button(menu, "NextColorButton", "nextColorButton", "Next " + what + " colour", false, false, 2.8f, 0);
				}
				if (m.StartsWith("Armor") || m.StartsWith("Weapon")) {
					// the stats panel: a number sprite per stat, Ranged a group of its own
					GameObject stats = obj("Stats", menu, 1.8f, -0.6f);
					string[] names = m.StartsWith("Armor") ? new[] { "Mass", "Health", "Melee" } : new[] { "Mass", "Melee", "Ranged" };
					for (int k = 0; k < names.Length; k++) {
						GameObject stat = obj(names[k], stats, -1 + k, 0);
						sprite(stat, 0.4f, 0.4f);
						sprite(obj("Number", stat, 0, -0.5f), 0.3f, 0.5f);
					}
					stats.SetActive(false);
				}
				if (m.StartsWith("Weapon")) {
					GameObject flip = button(menu, "WeaponFlipButton", "weaponFlipButton", "Flip weapon", false, false, 1.8f, -1.8f).gameObject;
					sprite(obj("On", flip), 0.4f, 0.4f).gameObject.SetActive(false);
					sprite(obj("Off", flip), 0.4f, 0.4f);
					flip.SetActive(false);
				}
			}
			menu.SetActive(false);
		}
		customize.SetActive(false);
		return EngineHost.MakePrefab(root);
	}

	// A controller button with a mark per controller "0" (AI) to "6"; the code shows the right one
	// (the customize one, solo only, starts on keyboard 1).
	static void controllerButton(GameObject menu, bool customize) {
		GameObject go = button(menu, "ControllerButton", "controllerButton", "Change controller", false, false,
			customize ? -3 : 1.8f, customize ? -1 : 0.5f).gameObject;
		for (int c = 0; c <= 6; c++) {
			sprite(obj(c.ToString(), go), 0.5f + 0.05f * c, 0.5f).gameObject.SetActive(customize && c == 1);
		}
	}

	// The Battle scene.
	static void battle() {
		// GameController first: its Awake spawns the fighters that CameraControl's Awake reads.
		GameControl game = obj("GameController").AddComponent<GameControl>();
		game.Player = fighterPrefab;
		camera("CameraController", null).gameObject.AddComponent<CameraControl>();

		// Walls (order top, bottom, left, right), scaled with the stage; each with its wood grain.
		GameObject walls = obj("Walls");
		WallControl wc = obj("WallController").AddComponent<WallControl>();
		string[] wallNames = { "WallTop", "WallBottom", "WallLeft", "WallRight" };
		wc.walls = new GameObject[4];
		wc.outerWalls = new GameObject[4];
		GameObject stages = obj("Stages");
		for (int i = 0; i < 4; i++) {
			bool horizontal = i < 2;
			float sign = i % 2 == 0 ? 1 : -1; // top and left are the first of their pair
			float x = horizontal ? 0 : -sign * 21, y = horizontal ? sign * 12 : 0;
			GameObject wall = wc.walls[i] = obj(wallNames[i], walls, x, y);
			wall.layer = LayerMask.NameToLayer("Wall");
			sprite(wall, horizontal ? 44 : 2, horizontal ? 2 : 26).sortingLayerName = "Wall";
			wall.AddComponent<BoxCollider2D>();
			obj("WoodGrain", wall).AddComponent<MeshRenderer>();
			wc.outerWalls[i] = obj("Outer" + wallNames[i], stages, x * 1.5f, y * 1.5f);
			wc.outerWalls[i].AddComponent<MeshRenderer>();
		}
		wc.RubbleEffect = rubblePrefab;
		wc.WallCrack = crackPrefab;
		StageSetupControl ssc = stages.AddComponent<StageSetupControl>();
		ssc.walls = walls;
		ssc.stages = stagePrefabs;

		obj("ReloadCanvas");
		obj("Players");
		obj("Capes");

		// The start icons under one parent: the fight sign, or "Level" and its one or two digits.
		GameObject start = obj("StartIcons");
		string[] startNames = { "Fight", "Level", "LevelDigit", "LevelDigit2" };
		game.startIcons = new SpriteRenderer[4];
		for (int i = 0; i < 4; i++) {
			game.startIcons[i] = sprite(obj(startNames[i], start, i == 0 ? 0 : -2.5f + 2 * i, 0), i == 0 ? 6 : i == 1 ? 4 : 0.8f, i == 0 ? 2 : 1.2f);
			game.startIcons[i].sortingLayerName = "UI";
			game.startIcons[i].gameObject.SetActive(i == 0);
		}

		// Winner icons by winner code (0 tie, 1 solo win, 2 solo loss, 3-6 teams 0-3), the result
		// button [7], the key panel [8]; the confetti for the last solo level.
		GameObject winner = obj("WinnerIcon", null, 0, 3);
		string[] iconNames = { "Tie", "SoloWin", "SoloLoss", "Team1Win", "Team2Win", "Team3Win", "Team4Win" };
		game.winnerIcons = new GameObject[9];
		for (int i = 0; i < iconNames.Length; i++) {
			game.winnerIcons[i] = obj(iconNames[i], winner);
			sprite(game.winnerIcons[i], 10, 2.5f).sortingLayerName = "UI";
		}
		game.winnerIcons[7] = button(winner, "ResultButton", "rematchButton", "Continue", true, false, 0, -4).gameObject;
		GameObject keyUnlock = game.winnerIcons[8] = keyPanel(winner, 0, -2);
		obj("KeyEffect", keyUnlock.transform.Find("Key").gameObject).AddComponent<ParticleSystem>().playOnAwake = false;
		game.keyProgressFill = keyUnlock.transform.Find("ProgressBar/ProgressBarFill");
		for (int i = 0; i < game.winnerIcons.Length; i++) {
			game.winnerIcons[i].SetActive(false);
		}
		obj("ConfettiEffect", winner).AddComponent<ParticleSystem>().playOnAwake = false;

		// The pause menu: Menu and Settings pages.
		GameObject pause = game.pauseMenu = obj("PauseMenu");
		sprite(pause, 40, 24).color = new Color(0, 0, 0, 0.5f);
		GameObject page = obj("Menu", pause);
		button(page, "ResumeButton", "resumeButton", "Resume", false, false, 0, 3);
		button(page, "SettingsButton", "pauseSettingsButton", "Settings", false, false, 0, 1.5f);
		button(page, "RestartButton", "restartBattleButton", "Back to setup", true, false, 0, 0);
		button(page, "MenuButton", "menuFromBattleButton", "Quit to menu", true, false, 0, -1.5f);
		GameObject settings = obj("Settings", pause);
		button(settings, "BackButton", "pauseMenuButton", "Back", false, false, 0, -3);
		checkboxes(settings, -4, 4, 1);
		settings.SetActive(false);
		pause.SetActive(false);

		cursorController();
	}

	// The Tournament scene: the glows on the next pair, its buttons and confetti; the fighters' panels
	// are added by BattleSettings, which TournamentControl places.
	static void tournament() {
		obj("Players");
		GameObject glow = obj("Glow");
		// unseen until TournamentControl pulses them
		sprite(obj("A", glow), 5, 6).color = Color.clear;
		sprite(obj("B", glow), 5, 6).color = Color.clear;
		GameObject buttons = obj("Buttons");
		button(buttons, "MenuButton", "menuFromBattleButton", "Quit tournament", true, true, -13, -8);
		button(buttons, "BattleButton", "battleButton", "Battle!", true, false, 13, -8);
		obj("ConfettiEffect", obj("Effects")).AddComponent<ParticleSystem>().playOnAwake = false;
		cursorController();
	}
}
