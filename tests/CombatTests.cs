using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests {
	const string P1 = "Players/Player(Clone)#1", P2 = "Players/Player(Clone)#2";
	static readonly int debris = LayerMask.NameToLayer("Debris");

	// A team battle; the seed gives the first fighter (team 0) a CrossbowR and a SwordL, the second
	// (team 1) a SpearR. By default the third and fourth fighters are removed and the second one
	// takes off its helmet, so its head can be hit.
	static GameControl battle(params string[] setup) {
		TestGame.boot();
		Random.InitState(3);
		TestGame.run("click Buttons/ModeButton", "frames 60", "click Buttons/TeamModeButton", "frames 60");
		TestGame.run(setup.Length > 0 ? setup : new[] {
			"click Players/PlayerSetup(Clone)#4/MainMenu/RemoveButton", "click Players/PlayerSetup(Clone)#3/MainMenu/RemoveButton",
			"click Players/PlayerSetup(Clone)#2/MainMenu/EquipmentButton", "click Players/PlayerSetup(Clone)#2/CustomizeMenu/ArmorHeadButton",
			"click Players/PlayerSetup(Clone)#2/ArmorHeadMenu/PreviousButton", "click Players/PlayerSetup(Clone)#2/ArmorHeadMenu/PreviousButton" });
		TestGame.run("click Buttons/StageSelectButton", "frames 60", "click BattleButton", "frames 100");
		return TestGame.find<GameControl>("GameController");
	}

	static Transform part(GameControl game, int player, string name) {
		return game.getPlayerAtPos(player).transform.Find(name);
	}

	static int health(Transform part) {
		return TestGame.field<int>(part.GetComponent<Target>(), "curHealth");
	}

	[Fact]
	public void aWeaponHitLowersTheEnemyPartsHealthAndShowsTheDamageNumber() {
		GameControl game = battle();
		Transform head = part(game, 1, "head");
		int damage = part(game, 0, "SwordL(Clone)").GetComponent<WeaponControl>().damage;

		TestGame.run("hit " + P2 + "/head " + P1 + "/SwordL(Clone)", "frames 10");
		Assert.Equal(head.GetComponent<HeadControl>().maxHealth - damage, health(head));
		// the number floats away from the hitter, who stands on the left
		GameObject number = GameObject.Find("DamageText(Clone)");
		Assert.Equal(damage.ToString(), number.GetComponent<TextMesh>().text);
		Assert.True(number.transform.position.x > head.position.x);
	}

	[Fact]
	public void aSameTeamHitChangesNothing() {
		// four fighters; the third changes to the fourth's team
		GameControl game = battle("click Players/PlayerSetup(Clone)#3/MainMenu/CapeButton");
		GameObject third = game.getPlayerAtPos(2), fourth = game.getPlayerAtPos(3);
		Assert.Equal(third.GetComponent<PlayerControl>().getTeamNum(), fourth.GetComponent<PlayerControl>().getTeamNum());
		ArmorControl helmet = fourth.GetComponentsInChildren<ArmorControl>().First(a => a.armorType == "head");

		TestGame.run("hit Players/Player(Clone)#3/" + third.GetComponent<PlayerControl>().weaponHjR.name + " Players/Player(Clone)#4/" + helmet.name, "frames 1");
		Assert.Equal(helmet.maxHealth, health(helmet.transform));
		Assert.Null(GameObject.Find("DamageText(Clone)"));
	}

	[Fact]
	public void enoughHitsCutALimbAndDropItsWeapon() {
		GameControl game = battle();
		Transform arm = part(game, 1, "arm_r"), bracer = part(game, 1, "WoodenBracerR(Clone)"), spear = part(game, 1, "SpearR(Clone)");

		// the bracer breaks at the first hit and falls off, then two hits cut the arm
		TestGame.run("hit " + P1 + "/SwordL(Clone) " + P2 + "/WoodenBracerR(Clone)", "frames 60");
		Assert.False(bracer.GetComponent<FixedJoint2D>().enabled);
		Assert.Equal(debris, bracer.gameObject.layer);
		TestGame.run("hit " + P1 + "/SwordL(Clone) " + P2 + "/arm_r", "frames 1", "hit " + P1 + "/SwordL(Clone) " + P2 + "/arm_r", "frames 60");
		Assert.False(arm.GetComponent<HingeJoint2D>().enabled);
		Assert.Equal(debris, arm.gameObject.layer);
		Assert.False(spear.GetComponent<WeaponControl>().weaponHjR.enabled);
		Assert.Equal(debris, spear.gameObject.layer);
		Assert.Equal(-1, game.getWinnerCode());
	}

	[Fact]
	public void aHeadKillEndsATwoFighterBattleWithTheRightWinner() {
		GameControl game = battle();
		for (int i = 0; i < 4; i++) {
			TestGame.run("hit " + P1 + "/SwordL(Clone) " + P2 + "/head", "frames 1");
		}
		Assert.Equal(0, health(part(game, 1, "head")));
		Assert.Same(game.getPlayerAtPos(0), game.getPlayerAtPos(1).GetComponent<PlayerControl>().getKilledByPlayer());
		Assert.Equal(3, game.getWinnerCode()); // team 0 won
		Assert.True(GameObject.Find("WinnerIcon/Team1Win").activeSelf);
	}

	[Fact]
	public void aProjectileHitDamagesTheEnemyAndAWallHitRemovesIt() {
		GameControl game = battle();
		Transform head = part(game, 1, "head");
		TestGame.run("button Keyboard1-Fire");
		Transform shot = part(game, 0, "CrossbowRShot(Clone)");
		int damage = shot.GetComponent<ProjectileControl>().damage;

		TestGame.run("hit " + P1 + "/CrossbowRShot(Clone) " + P2 + "/head", "frames 1");
		Assert.Equal(head.GetComponent<HeadControl>().maxHealth - damage, health(head));
		Assert.Equal(debris, shot.gameObject.layer);
		// flying on as debris, it breaks on the wall: rubble, no wall sound
		TestGame.run("hit " + P1 + "/CrossbowRShot(Clone) Walls/WallRight", "frames 1");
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
		TestGame.run("frames 80");
		Assert.True(first == null);
	}
}
