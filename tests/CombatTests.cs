using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests {
	const string P1 = "Players/Player(Clone)#1", P2 = "Players/Player(Clone)#2";
	static readonly int debris = LayerMask.NameToLayer("Debris");

	// A team battle. By default the third and fourth fighters are removed, the first (team 0) takes
	// a right-hand weapon that fires, and the second (team 1) a right-hand weapon and no helmet.
	static GameControl battle(params string[] setup) {
		TestGame.boot();
		Random.InitState(3);
		TestGame.toSetup("TeamModeButton");
		if (setup.Length > 0) {
			TestGame.run(setup);
		} else {
			TestGame.run("click Players/PlayerSetup(Clone)#4/MainMenu/RemoveButton", "click Players/PlayerSetup(Clone)#3/MainMenu/RemoveButton");
			ArmoryControl armory = TestGame.find<ArmoryControl>("ArmoryController");
			TestGame.pick(1, "WeaponR", p => p.weaponRNum > 0 && armory.weaponsR[p.weaponRNum].GetComponent<WeaponControl>().projectile != null);
			TestGame.pick(2, "WeaponR", p => p.weaponRNum > 0);
			TestGame.pick(2, "ArmorHead", p => p.headArmorNum == 0);
		}
		TestGame.run("click Buttons/StageSelectButton", "frames 60", "click BattleButton", "frames 100");
		return TestGame.find<GameControl>("GameController");
	}

	static Transform part(GameControl game, int player, string name) {
		return game.getPlayerAtPos(player).transform.Find(name);
	}

	static WeaponControl weapon(GameControl game, int player) {
		return game.getPlayerAtPos(player).GetComponent<PlayerControl>().weaponHjR.GetComponent<WeaponControl>();
	}

	static int health(Transform part) {
		return TestGame.field<int>(part.GetComponent<Target>(), "curHealth");
	}

	// The first fighter's weapon hits the second fighter's part until the part is down.
	static void hitUntilDown(GameControl game, Transform part) {
		for (int i = 0; i < 30 && health(part) > 0; i++) {
			TestGame.run("hit " + P1 + "/" + weapon(game, 0).name + " " + P2 + "/" + part.name, "frames 1");
		}
	}

	[Fact]
	public void aWeaponHitLowersTheEnemyPartsHealthAndShowsTheDamageNumber() {
		GameControl game = battle();
		Transform head = part(game, 1, "head");
		WeaponControl hitter = weapon(game, 0);

		TestGame.run("hit " + P2 + "/head " + P1 + "/" + hitter.name, "frames 10");
		Assert.Equal(head.GetComponent<HeadControl>().maxHealth - hitter.damage, health(head));
		// the number floats away from the hitter, who stands on the left
		GameObject number = GameObject.Find("DamageText(Clone)");
		Assert.Equal(hitter.damage.ToString(), number.GetComponent<TextMesh>().text);
		Assert.True(number.transform.position.x > head.position.x);
	}

	[Fact]
	public void aSameTeamHitChangesNothing() {
		// four fighters; the third changes to the fourth's team
		GameControl game = battle("click Players/PlayerSetup(Clone)#3/MainMenu/CapeButton");
		GameObject fourth = game.getPlayerAtPos(3);
		Assert.Equal(game.getPlayerAtPos(2).GetComponent<PlayerControl>().getTeamNum(), fourth.GetComponent<PlayerControl>().getTeamNum());
		ArmorControl helmet = fourth.GetComponentsInChildren<ArmorControl>().First(a => a.armorType == "head");

		TestGame.run("hit Players/Player(Clone)#3/" + weapon(game, 2).name + " Players/Player(Clone)#4/" + helmet.name, "frames 1");
		Assert.Equal(helmet.maxHealth, health(helmet.transform));
		Assert.Null(GameObject.Find("DamageText(Clone)"));
	}

	[Fact]
	public void enoughHitsCutALimbAndDropItsWeapon() {
		GameControl game = battle();
		Transform arm = part(game, 1, "arm_r");
		Transform bracer = game.getPlayerAtPos(1).GetComponentsInChildren<ArmorControl>().First(a => a.armorType == "arm_r").transform;
		WeaponControl held = weapon(game, 1);

		// the bracer takes the hits until it breaks and falls off, then the arm is cut
		hitUntilDown(game, bracer);
		TestGame.run("frames 60");
		Assert.False(bracer.GetComponent<FixedJoint2D>().enabled);
		Assert.Equal(debris, bracer.gameObject.layer);
		hitUntilDown(game, arm);
		TestGame.run("frames 60");
		Assert.False(arm.GetComponent<HingeJoint2D>().enabled);
		Assert.Equal(debris, arm.gameObject.layer);
		Assert.False(held.weaponHjR.enabled);
		Assert.Equal(debris, held.gameObject.layer);
		Assert.Equal(-1, game.getWinnerCode());
	}

	[Fact]
	public void aHeadKillEndsATwoFighterBattleWithTheRightWinner() {
		GameControl game = battle();
		hitUntilDown(game, part(game, 1, "head"));
		TestGame.run("frames 1");
		Assert.Same(game.getPlayerAtPos(0), game.getPlayerAtPos(1).GetComponent<PlayerControl>().getKilledByPlayer());
		Assert.Equal(3, game.getWinnerCode()); // team 0 won
		Assert.True(GameObject.Find("WinnerIcon/Team1Win").activeSelf);
	}

	[Fact]
	public void aProjectileHitDamagesTheEnemyAndAWallHitRemovesIt() {
		GameControl game = battle();
		Transform head = part(game, 1, "head");
		TestGame.run("button Keyboard1-Fire");
		string name = weapon(game, 0).projectile.name + "(Clone)";
		Transform shot = part(game, 0, name);
		int damage = shot.GetComponent<ProjectileControl>().damage;

		TestGame.run("hit " + P1 + "/" + name + " " + P2 + "/head", "frames 1");
		Assert.Equal(head.GetComponent<HeadControl>().maxHealth - damage, health(head));
		Assert.Equal(debris, shot.gameObject.layer);
		// flying on as debris, it breaks on the wall: rubble, no wall sound
		TestGame.run("hit " + P1 + "/" + name + " Walls/WallRight", "frames 1");
		Assert.True(shot == null);
		Assert.NotNull(GameObject.Find("RubbleEffect(Clone)"));
		Assert.False(TestGame.find<SfxControl>("SfxController").propSfx[3].isPlaying);
	}

	[Fact]
	public void theFifteenthCrackFadesTheFirst() {
		GameControl game = battle();
		WallControl walls = TestGame.find<WallControl>("WallController");
		SpriteControl first = null;
		// one crack per 0.4 s: a hit every 25 frames makes one each time
		for (int i = 0; i < 15; i++) {
			TestGame.run("frames 25", "hit " + P1 + "/torso Walls/WallRight 20 0");
			first = first ?? walls.wallCracks[0];
		}
		Assert.Equal(14, walls.wallCracks.Count);
		Assert.True(first.fading);
		Assert.DoesNotContain(first, walls.wallCracks);
		// SpriteControl fades it out over 1.2 s, then removes it
		TestGame.run("frames 40");
		Assert.True(first != null);
		TestGame.run("frames 32");
		Assert.True(first == null);
	}
}
