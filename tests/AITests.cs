using UnityEngine;
using Xunit;

public class AITests {
	static int enemy(GameObject fighter) {
		return TestGame.field<int>(fighter.GetComponent<AIControl>(), "enemyNum");
	}

	[Fact]
	public void aiFighterPushesItsTorsoTowardsItsEnemyWithinASecondOfTheStart() {
		GameObject[] players = TestGame.battle(2).getPlayers();
		Assert.False(players[0].GetComponent<AIControl>().enabled); // the keyboard player
		Assert.True(players[1].GetComponent<AIControl>().enabled);
		Rigidbody2D torso = players[1].transform.Find("torso").GetComponent<Rigidbody2D>();
		TestGame.run("frames 80"); // released
		bool towards = false;
		for (int i = 0; i < 60 && !towards; i++) {
			TestGame.run("frames 1");
			towards = torso.velocity.x < 0; // the enemy is on the left
		}
		Assert.True(towards);
		Assert.Equal(0, enemy(players[1]));
	}

	[Fact]
	public void aiFiresItsRangedWeaponWhenFacingItsEnemy() {
		// the two stand level, the AI fighter's weapon pointing across at the other
		GameObject[] players = TestGame.battle(2, 2).getPlayers();
		TestGame.run("frames 80");
		Assert.NotNull(players[1].GetComponentInChildren<ProjectileControl>());
	}

	[Fact]
	public void afterAHitFromAnotherFighterItTargetsThatFighter() {
		GameObject[] players = TestGame.battle().getPlayers();
		TestGame.run("frames 80");
		int by = enemy(players[1]) == 2 ? 4 : 3; // an enemy it does not target
		// a blow that lands turns it on the hitter half the time, when it next chooses an action
		AIControl ai = players[1].GetComponent<AIControl>();
		for (int i = 0; i < 600 && enemy(players[1]) != by - 1; i++) {
			TestGame.run(TestGame.field<bool>(ai, "enemyHit") ? "frames 1" : TestGame.hit(2, by, TestGame.headOrHelmet(players[1])), "frames 1");
		}
		Assert.Equal(by - 1, enemy(players[1]));
	}

	[Fact]
	public void afterItsEnemyDiesItTargetsTheOneLeft() {
		GameObject[] players = TestGame.battle(1).getPlayers();
		TestGame.run("frames 80");
		int target = enemy(players[1]), other = target == 0 ? 2 : 0;
		TestGame.strike(target + 1, other + 1);
		TestGame.run("frames 2");
		Assert.Equal(other, enemy(players[1]));
	}

	[Fact]
	public void itsAIIsOffOnceItIsKilled() {
		GameObject[] players = TestGame.battle(2).getPlayers();
		TestGame.run("frames 80");
		TestGame.strike(2, 1);
		Assert.False(players[1].GetComponent<AIControl>().enabled);
	}
}
