/*
 * Checks the mesh effects on UI text, the typewriter's pace, a particle effect during pause and
 * the cape colours, mostly by reading the vertex lists that Text builds. Each character gives six
 * vertices. Each text effect multiplies the count by its number of copies and keeps the original
 * text in the last block. The effect meshes are compared with a plain mesh rebuilt after the
 * effect is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 16: the text and sprite effects, and the capes.
public class EffectsTests {
	[Fact]
	public void betterOutlineMakesEightCopiesWithTheOriginalLast() {
		TestGame.boot();
		TestGame.run("click Buttons/TutorialButton", "frames 1");
		Text page = TestGame.find<Text>("TutorialController/Tutorial/Page1");
		// The mesh is read first with BetterOutline on; after disabling it, marking the vertices
		// dirty and running a frame, it is read again without the outline.
		List<UIVertex> outlined = page.builtMesh;
		page.GetComponent<BetterOutline>().enabled = false;
		page.SetVerticesDirty();
		TestGame.run("frames 1");
		List<UIVertex> original = page.builtMesh;

		int n = original.Count;
		Assert.Equal(6 * page.text.Length, n);
		// There are nine blocks of n vertices: eight outline copies, then the original text, which
		// starts at 8n.
		Assert.Equal(9 * n, outlined.Count);
		Assert.Equal(original, outlined.GetRange(8 * n, n));
		// the first copy is diagonal at 0.707 of the distance 2, the fifth straight, both in the effect colour
		Assert.Equal(original[0].position + new Vector3(-1.414f, -1.414f, 0), outlined[0].position);
		Assert.Equal(original[0].position + new Vector3(-2, 0, 0), outlined[4 * n].position);
		Assert.Equal((Color32)new Color(0, 0, 0, 0.5f), outlined[4 * n].color);
	}

	[Fact]
	public void tojOutlineAndSoftShadowAddTheirCopiesBehindTheText() {
		TestGame.boot();
		// Credits and then the tutorial are opened, and the checks that follow read text from
		// both.
		TestGame.run("click Buttons/CreditsButton", "click Buttons/TutorialButton", "frames 1");
		Text number = TestGame.find<Text>("TutorialController/Tutorial/PageNumber");
		// PageNumber's mesh holds five copies of six vertices per character.
		Assert.Equal(5 * 6 * number.text.Length, number.builtMesh.Count);

		// nine blurred shadows at a quarter of the alpha, then the text
		Text title = TestGame.find<Text>("CreditsController/Credits/Title");
		int n = 6 * title.text.Length;
		Assert.Equal(10 * n, title.builtMesh.Count);
		Assert.Equal((Color32)new Color(0, 0, 0, 0.125f), title.builtMesh[0].color);
		// The white text is the last of the ten blocks, starting at 9n.
		Assert.Equal((Color32)Color.white, title.builtMesh[9 * n].color);
	}

	[Fact]
	public void typewriterShowsTenCharactersASecondThenRestarts() {
		TestGame.boot();
		// At ten characters a second, 63 frames show ten characters, which is 60 vertices.
		TestGame.run("click Buttons/CreditsButton", "frames 63");
		Text credits = TestGame.find<Text>("CreditsController/Credits/CreditsText");
		Assert.Equal(10 * 6, credits.builtMesh.Count);

		TestGame.run("frames 330"); // past the end of the text at 6.2 s
		// Fewer than ten characters again means typing has begun anew from the start of the text.
		Assert.True(credits.builtMesh.Count < 10 * 6);
	}

	[Fact]
	public void finishedEffectStaysWhilePausedAndGoesAfterResuming() {
		TestGame.boot();
		TestGame.toBattle();
		// The torso hitting the left wall spawns a RubbleEffect; the loop runs frames until it
		// stops playing.
		TestGame.run("hit Players/Player(Clone)/torso Walls/WallLeft -20 0");
		ParticleSystem rubble = TestGame.find<ParticleSystem>("RubbleEffect(Clone)");
		while (rubble.isPlaying) {
			TestGame.run("frames 1");
		}
		// While the game is paused, the finished effect is still present after 30 frames; one
		// frame after unpausing it has been destroyed.
		TestGame.run("button Pause", "frames 30");
		Assert.True(GameControl.paused);
		Assert.True(rubble != null);

		TestGame.run("button Pause", "frames 1");
		Assert.True(rubble == null);
	}

	[Fact]
	public void capeShowsItsTeamColourAndTurnsRedWhenItsFighterIsKilled() {
		// A fixed seed makes the random choices in setup the same on each run.
		Random.InitState(5);
		TestGame.boot();
		TestGame.toSetup("TeamModeButton");
		// The click moves the first fighter to team 1; its cape and the button's colour swatch
		// must both show team 1's colour.
		TestGame.run("click Players/PlayerSetup(Clone)/MainMenu/CapeButton");
		CapeControl setupCape = TestGame.find<CapeControl>("Players/PlayerSetup(Clone)/Cape(Clone)");
		Color team1 = setupCape.getCapeColor(1);
		Assert.Equal(team1, setupCape.innerCape[0].GetComponent<SpriteRenderer>().color);
		Assert.Equal(team1, TestGame.find<SpriteRenderer>("Players/PlayerSetup(Clone)/MainMenu/CapeButton/CapeColor").color);

		TestGame.run("click Buttons/StageSelectButton", "frames 60", "click BattleButton", "frames 60");
		PlayerControl fighter = TestGame.find<PlayerControl>("Players/Player(Clone)");
		// The private cape field of the spawned fighter holds the cape made for the battle.
		GameObject cape = TestGame.field<GameObject>(fighter, "cape");
		Assert.Equal(team1, cape.GetComponent<CapeControl>().innerCape[0].GetComponent<SpriteRenderer>().color);
		// the enemy's hardest-hitting part strikes the fighter's torso until it dies
		string enemy = null, part = null;
		int best = 0, n = 0, player = LayerMask.NameToLayer("Player");
		foreach (Transform other in GameObject.Find("Players").transform) {
			n++;
			foreach (Transform t in other) {
				Target target = t.GetComponent<Target>();
				// Only Player-layer parts of fighters not on team 1 count, and the highest
				// getDamage wins; n counts the children of Players so the path gets its #n suffix.
				if (other.GetComponent<PlayerControl>().getTeamNum() != 1 && target != null && t.gameObject.layer == player && target.getDamage() > best) {
					best = target.getDamage();
					enemy = "Players/Player(Clone)#" + n;
					part = t.name;
				}
			}
		}
		// Up to 40 hits are made, stopping once the fighter has a recorded killer.
		for (int i = 0; i < 40 && fighter.getKilledByPlayer() == null; i++) {
			TestGame.run("hit Players/Player(Clone)#1/torso " + enemy + "/" + part, "frames 1");
		}
		TestGame.run("frames 1");
		// After one more frame the outer outline of joint_B must be pure red.
		Assert.Equal(new Color(1, 0, 0), cape.transform.Find("joint_B/outer_outline").GetComponent<SpriteRenderer>().color);
	}
}
