using UnityEngine;

/// <summary>
/// Plain data holder with no MonoBehaviour, so instances are created with new and live only as long
/// as whatever holds them.
/// </summary>
public class PlayerSettings {
	public GameObject playerSetup; // Character model parts.
	public bool isTitan; // Is this player a titan?
	public int playerNum; // Player number.
	public int teamNum; // The player's team.
	public int controllerNum; // The player's controller.
	public int hairNum; // The character's hairstyle.
	public int beardNum; // The character's facial hairstyle.
	public int mouthNum; // The character's facial expression.
	public int skinColorNum; // The character's skin color.
	public int hairColorNum; // The character's hair color.
	public int beardColorNum; // The character's facial hair color.
	public int headArmorNum; // The character's head armor.
	public int torsoArmorNum; // The character's torso armor.
	public int armsArmorNum; // The character's arm armor.
	public int legsArmorNum; // The character's leg armor.
	public int weaponRNum; // The character's right weapon.
	public int weaponLNum; // The character's left weapon.
	public int weaponTNum; // The character's teabag weapon.
	public bool weaponRFlip; // The weapon's orientation.
	public bool weaponLFlip; // The weapon's orientation.
	public bool weaponTFlip; // The weapon's orientation.
	/// <summary>
	/// Defaults to true; only code that clears it can make a character fixed in the game.
	/// </summary>
	public bool canRemove = true; // Can this character be removed from the game?
	/// <summary>
	/// Starts at 1 rather than 0, so a fresh instance already has a size value set.
	/// </summary>
	public int sizeNum = 1; // The character model's size.
}
