/*
 * Runs one unlock chest in the armory menu. clickChest opens it when keys remain. pickItem asks
 * the armory for a random locked item of chestType, places inert display copies with their stats,
 * and openChest spends a key, saves and raises the unlock counters held by _steamControl. Clicking
 * an open chest closes it and destroys the copies. Opening a chest closes open chests of other
 * types. After each click the collider stays off until Update runs down clickTimer.
 * updateUnlockCount draws and centres the "unlocked / total" digits and turns the group gold once
 * everything of that type is unlocked.
 */
using UnityEngine;

public class ChestControl : MonoBehaviour {
    /// <summary>
    /// Chooses the armory lists. "headArmors", "torsoArmors", "armArmors", "legArmors" and
    /// "weaponsLR" are matched by name, and any other value uses the weaponsT list in pickItem.
    /// </summary>
    public string chestType;
    public GameObject glow;
    public ParticleSystem sparks;
    public GameObject chest;
    public GameObject stats;
    public Color goldColor;
    public SpriteRenderer[] curNums; //0 is ones digit, 1 is tens
    public SpriteRenderer[] totalNums; //0 is tens digit, 1 is ones
    /// <summary>
    /// Read by sibling chests in closeAllOtherChests, so it must track whether the glow and stats
    /// are showing.
    /// </summary>
    public bool isOpen;

    private SteamControl _steamControl;
    private SfxControl _sfxControl;
    private ArmoryControl _armoryControl;
    private BattleSettingsControl _bsControl;

    private float dTime;
    /// <summary>
    /// Button label captured in Start so both close paths can restore it after openChest renames
    /// the button.
    /// </summary>
    private string chestText;

    /// <summary>
    /// Seconds left before the collider is switched back on. Zero means clicks are already allowed.
    /// </summary>
    private float clickTimer;
    private float clickCooldown = 0.5f;
    /// <summary>
    /// Display copies of the last picked item. There is one slot for head, torso and weapon items
    /// and four for arm and leg sets, and they are destroyed on close.
    /// </summary>
    private GameObject[] newItems;

    /// <summary>
    /// Used both as the copies' scale and as the multiplier on their placement offsets.
    /// </summary>
    private float itemScale = 1.3f;

    private void Start() {
        _steamControl = GameObject.Find("SteamController").GetComponent<SteamControl>();
        _sfxControl = GameObject.Find("SfxController").GetComponent<SfxControl>();
        _armoryControl = GameObject.Find("ArmoryController").GetComponent<ArmoryControl>();
        _bsControl = GameObject.Find("BattleSettings").GetComponent<BattleSettingsControl>();
        chestText = GetComponent<ButtonControl>().buttonName;
        // Draws the counter as soon as the armory lookup is available.
        updateUnlockCount();
    }

    private void Update() {
        dTime = Time.deltaTime;
        //If opened, rotate glow
        if (isOpen) {
            // Glow spins at 120 degrees per second.
            glow.transform.Rotate(0f,0f,120f*dTime);
            if (glow.transform.localScale.x < 1f) {
                // Grows 2.4 per second, so from the zero scale set in clickChest it reaches full
                // size in about 1/2.4 ≈ 0.42 s, then snaps to exactly 1.
                glow.transform.localScale += new Vector3(2.4f, 2.4f, 0f)*dTime;
                if (glow.transform.localScale.x > 1f)
                    glow.transform.localScale = Vector3.one;
            }
        }

        //If clicked, setup wait timer
        if (clickTimer > 0f) {
            clickTimer -= dTime;
            if (clickTimer < 0f) {
                clickTimer = 0f;
                // Re-enables clicking. clickChest turned the collider off.
                GetComponent<BoxCollider2D>().enabled = true;
            }
        }

    }

    /// <summary>
    /// Returns the armory's pick for chestType. Only a value above 0 leads to copies, stats and
    /// component stripping. newItems is rebuilt on every call.
    /// </summary>
    int pickItem() {
        int pickedLockedItem = -1;
        pickedLockedItem = _armoryControl.pickRandomLockedItem(chestType);
        newItems = new GameObject[1];
        if (pickedLockedItem > 0) {
            if (chestType == "headArmors") {
                newItems[0] = Instantiate(_armoryControl.headArmors[pickedLockedItem], transform.position, transform.rotation) as GameObject;
            }
            else if (chestType == "torsoArmors") {
                newItems[0] = Instantiate(_armoryControl.torsoArmors[pickedLockedItem], transform.position, transform.rotation) as GameObject;
            }
            else if (chestType == "armArmors") {
                // Arm sets need four pieces: right arm, left arm, right shoulder, left shoulder,
                // filled in that order.
                newItems = new GameObject[4];
                newItems[0] = Instantiate(_armoryControl.armRArmors[pickedLockedItem], transform.position, transform.rotation) as GameObject;
            }
            else if (chestType == "legArmors") {
                // Leg sets use right foot, left foot, right thigh, left thigh.
                newItems = new GameObject[4];
                newItems[0] = Instantiate(_armoryControl.footRArmors[pickedLockedItem], transform.position, transform.rotation) as GameObject;
            }
            else if (chestType == "weaponsLR") {
                // One-handed weapons are shown with the right-hand prefab.
                newItems[0] = Instantiate(_armoryControl.weaponsR[pickedLockedItem], transform.position, transform.rotation) as GameObject;
            }
            else {
                newItems[0] = Instantiate(_armoryControl.weaponsT[pickedLockedItem], transform.position, transform.rotation) as GameObject;
            }

            //Stats
            if (chestType == "weaponsLR" || chestType == "weaponsT") {
                // Stat digits are sprites indexed by value, so each value must be below
                // menuNumbers.Length. Mass is truncated, so 2.7 shows as 2.
                stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = _bsControl.menuNumbers[(int)newItems[0].GetComponent<Rigidbody2D>().mass];
                stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = _bsControl.menuNumbers[newItems[0].GetComponent<WeaponControl>().damage];
                // With a ranged stat, Mass and Melee shift left to x = -1 and 0. Without one, they
                // sit centred at ±0.5.
                if (newItems[0].GetComponent<WeaponControl>().projectile != null) {
                    stats.transform.Find("Ranged").gameObject.SetActive(true);
                    stats.transform.Find("Ranged/Number").GetComponent<SpriteRenderer>().sprite = _bsControl.menuNumbers[newItems[0].GetComponent<WeaponControl>().projectile.GetComponent<ProjectileControl>().damage];
                    stats.transform.Find("Mass").localPosition = new Vector3(-1f, 1.4f, 0f);
                    stats.transform.Find("Melee").localPosition = new Vector3(0f, 1.4f, 0f);
                } else {
                    stats.transform.Find("Ranged").gameObject.SetActive(false);
                    stats.transform.Find("Mass").localPosition = new Vector3(-0.5f, 1.4f, 0f);
                    stats.transform.Find("Melee").localPosition = new Vector3(0.5f, 1.4f, 0f);
                }
            } else {
                // For armor, only the first piece's stats are shown.
                stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = _bsControl.menuNumbers[(int)newItems[0].GetComponent<Rigidbody2D>().mass];
                stats.transform.Find("Health/Number").GetComponent<SpriteRenderer>().sprite = _bsControl.menuNumbers[newItems[0].GetComponent<ArmorControl>().maxHealth];
                stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = _bsControl.menuNumbers[newItems[0].GetComponent<ArmorControl>().damage];
            }
            
            //Place additional parts for armors too
            if (chestType == "armArmors" || chestType == "legArmors") {
                Vector2 pos;
                if (chestType == "armArmors") {
                    newItems[1] = Instantiate(_armoryControl.armLArmors[pickedLockedItem], transform.position, transform.rotation) as GameObject;
                    newItems[2] = Instantiate(_armoryControl.shoulderRArmors[pickedLockedItem], transform.position, transform.rotation) as GameObject;
                    newItems[3] = Instantiate(_armoryControl.shoulderLArmors[pickedLockedItem], transform.position, transform.rotation) as GameObject;
                    pos = newItems[0].GetComponent<FixedJoint2D>().connectedAnchor;
                    // Each arm offset is the piece's joint anchor plus a fixed shift, all scaled.
                    // Example: an anchor of (0.1, 0.2) gives (-0.5, -0.14) × 1.3 = (-0.65,
                    // -0.182).
                    newItems[0].transform.position += new Vector3(-0.03f - 0.57f + pos.x, -0.0f - 0.34f + pos.y, 0f) * itemScale;
                    
                    pos = newItems[1].GetComponent<FixedJoint2D>().connectedAnchor;
                    newItems[1].transform.position += new Vector3(0.03f + 0.57f + pos.x, -0.0f - 0.34f + pos.y, 0f) * itemScale;

                    pos = newItems[2].GetComponent<FixedJoint2D>().connectedAnchor;
                    // Shoulders use fixed mirrored offsets of ±0.6, not their anchors.
                    newItems[2].transform.position += new Vector3(-0.6f, 0.34f, 0f) * itemScale;
                    
                    pos = newItems[3].GetComponent<FixedJoint2D>().connectedAnchor;
                    newItems[3].transform.position += new Vector3(0.6f, 0.34f, 0f) * itemScale;
                }
                else {
                    newItems[1] = Instantiate(_armoryControl.footLArmors[pickedLockedItem], transform.position, transform.rotation) as GameObject;
                    newItems[2] = Instantiate(_armoryControl.thighRArmors[pickedLockedItem], transform.position, transform.rotation) as GameObject;
                    newItems[3] = Instantiate(_armoryControl.thighLArmors[pickedLockedItem], transform.position, transform.rotation) as GameObject;
                    pos = newItems[0].GetComponent<FixedJoint2D>().connectedAnchor;
                    // Feet use the same anchor-plus-shift scheme, with the left foot set 0.1
                    // higher than the right.
                    newItems[0].transform.position += new Vector3(-0.01f - 0.22f + pos.x, -0.0f - 0.345f + pos.y - 0.05f, 0f) * itemScale;
                    
                    pos = newItems[1].GetComponent<FixedJoint2D>().connectedAnchor;
                    newItems[1].transform.position += new Vector3(0.01f + 0.36f + pos.x, -0.0f - 0.345f + pos.y + 0.05f, 0f) * itemScale;

                    pos = newItems[2].GetComponent<FixedJoint2D>().connectedAnchor;
                    newItems[2].transform.position += new Vector3(-0.3f, 0.295f, 0f) * itemScale;
                    
                    pos = newItems[3].GetComponent<FixedJoint2D>().connectedAnchor;
                    newItems[3].transform.position += new Vector3(0.3f, 0.395f, 0f) * itemScale;
                }
            }

            // Runs after the stats are read, because the stats come from the Rigidbody2D and
            // controller components removed here.
            removeItemComponents();
        }

        return pickedLockedItem;
    }

    /// <summary>
    /// Turns every copy into a still display piece. Weapons lose WeaponControl and two hinge joints
    /// and hide their trail. Armor loses ArmorControl and its FixedJoint2D. Every copy loses its
    /// collider and body, is scaled to itemScale and is parented to the chest.
    /// </summary>
    private void removeItemComponents() {
        for (int i = 0; i < newItems.Length; i++) {
            if (newItems[i] != null) { //just in case we have leftover weapons
                if (newItems[i].GetComponent<WeaponControl>() != null) {
                    WeaponControl newWeaponControl = newItems[i].GetComponent<WeaponControl>();
                    Transform weaponTrail;
                    Destroy(newWeaponControl);
                    // Weapon prefabs must carry at least two HingeJoint2D components for these
                    // indexes.
                    HingeJoint2D[] weaponHinges = newItems[i].GetComponents<HingeJoint2D>();
                    Destroy(weaponHinges[0]);
                    Destroy(weaponHinges[1]);
                    weaponTrail = newItems[i].transform.Find("weaponTrail");
                    if (weaponTrail != null) {
                        weaponTrail.gameObject.SetActive(false);
                    }
                } else {
                    Destroy(newItems[i].GetComponent<ArmorControl>());
                    Destroy(newItems[i].GetComponent<FixedJoint2D>());
                }
                Destroy(newItems[i].GetComponent<Collider2D>());
                Destroy(newItems[i].GetComponent<Rigidbody2D>());
                newItems[i].transform.localScale = new Vector3(itemScale, itemScale, 1f);
                // Parenting makes the copies move with the chest.
                newItems[i].transform.parent = this.transform;
            }
        }
    }

    /// <summary>
    /// When the pick returns 0 or less, no key is spent and the chest runs its close path instead.
    /// </summary>
    private void openChest() {
        int chosenItem = pickItem();
        if (chosenItem > 0) {
            // Other chests are closed before this one's glow and stats are shown.
            closeAllOtherChests();
            glow.SetActive(true);
            sparks.Clear();
            sparks.Play();
            _sfxControl.playOtherSfx(4);

            chest.SetActive(false);
            stats.SetActive(true);
            isOpen = true;
            // Blocks clicks for 0.5 s after opening.
            clickTimer = clickCooldown;

            // The label changes while open. closeChest and closeChestFromOther put chestText back.
            GetComponent<ButtonControl>().buttonName = "Open another chest";
            updateUnlockCount();
            // Called once for each successful opening, with -1.
            _armoryControl.updateKeyCount(false, -1);

            // Saving follows the key and unlock updates, so both are included.
            _armoryControl.saveStats();
            
            //***Check for Steamworks achievements***

            //####Unlocked All Items####
            int newUnlocked = _armoryControl.getUnlockedCount(chestType);
            if (chestType == "headArmors") {
                if (newUnlocked > _steamControl.getHeadUnlocked())
                    _steamControl.updateHeadUnlocked(newUnlocked);
            }
            else if (chestType == "torsoArmors") {
                if (newUnlocked > _steamControl.getTorsoUnlocked())
                    _steamControl.updateTorsoUnlocked(newUnlocked);

            }
            else if (chestType == "armArmors") {
                if (newUnlocked > _steamControl.getArmUnlocked())
                    _steamControl.updateArmUnlocked(newUnlocked);

            }
            else if (chestType == "legArmors") {
                if (newUnlocked > _steamControl.getLegUnlocked())
                    _steamControl.updateLegUnlocked(newUnlocked);

            }
            else if (chestType == "weaponsLR") {
                if (newUnlocked > _steamControl.getOneHandedUnlocked())
                    _steamControl.updateOneHandedUnlocked(newUnlocked);

            }
            else {
                if (newUnlocked > _steamControl.getTwoHandedUnlocked())
                    _steamControl.updateTwoHandedUnlocked(newUnlocked);
            }

        } else {
            closeChest();
        }
        
    }

    /// <summary>
    /// Returns the chest to its closed look, plays a sound and blocks clicks for 0.25 s. It
    /// destroys every copy from the last opening.
    /// </summary>
    private void closeChest() {
        glow.SetActive(false);
        _sfxControl.playOtherSfx(5);

        chest.SetActive(true);
        stats.SetActive(false);
        isOpen = false;
        clickTimer = clickCooldown / 2f;
        GetComponent<ButtonControl>().buttonName = chestText;

        if (newItems != null) {
            for (int i = 0; i < newItems.Length; i++) {
                Destroy(newItems[i]);
            }
        }
    }

    private void closeAllOtherChests() {
        // Searches every chest under the same parent. Chests with the same chestType, including
        // this one, are skipped.
        ChestControl[] chests = transform.parent.GetComponentsInChildren<ChestControl>();
        for (int i = 0; i < chests.Length; i++) {
            if (chests[i].chestType != chestType && chests[i].isOpen) {
                // This close path plays no sound, so only the clicked chest is heard.
                chests[i].closeChestFromOther();
            }
        }
    }

    public void clickChest() {
        glow.transform.localScale = new Vector3(0f, 0f, 1f); //Doing this cause something was bleeding over
        GetComponent<BoxCollider2D>().enabled = false; //Sort of cool way to disable double clicks

        // Opening needs a closed chest and at least one key. Every other case, including any click
        // on an open chest, takes the close path.
        if (!isOpen && _armoryControl.keyCount > 0) {
            openChest();

        } else {
            // The key indicator flashes only on a closed chest with no keys left when at least one
            // item of this type is already unlocked.
            if (!isOpen && _armoryControl.keyCount == 0 && _armoryControl.getUnlockedCount(chestType) > 0) {
                transform.parent.Find("KeyUnlock").GetComponent<KeyNumFlash>().flash();
            }
            closeChest();
        }
    }

    /// <summary>
    /// Same reset as closeChest, minus the sound.
    /// </summary>
    public void closeChestFromOther() {
        glow.SetActive(false);
        chest.SetActive(true);
        stats.SetActive(false);
        isOpen = false;
        clickTimer = clickCooldown / 2f;
        GetComponent<ButtonControl>().buttonName = chestText;

        if (newItems != null) {
            for (int i = 0; i < newItems.Length; i++) {
                Destroy(newItems[i]);
            }
        }
    }

    /// <summary>
    /// Right-aligns the unlocked digits against x = -0.5 and left-aligns the total digits from x =
    /// 0.5. It then shifts their shared grandparent so the pair is centred. Both counts must stay
    /// below 100, and one-digit values must index levelNumbers directly.
    /// </summary>
    public void updateUnlockCount() {
        float secondDigitBuffer = 0.05f;
        int unlockedCount = _armoryControl.getUnlockedCount(chestType);
        int totalCount = _armoryControl.getTotalCount(chestType);

        float onesExtents = 0f;
        float tensExtents = 0f;
        float totalFirstExtents = 0f;
        float totalSecondExtents = 0f;
        

        //Reset parent first to avoid crazy offset calcs
        curNums[0].transform.parent.parent.localPosition = Vector3.up*(-2.45f);

        if (unlockedCount >= 10) {
            // Example: 12 gives (int)(12/10f) = 1 for the tens digit and 12 % 10 = 2 for the ones
            // digit.
            curNums[1].sprite = _bsControl.levelNumbers[(int)(unlockedCount/10f)];
            curNums[0].sprite = _bsControl.levelNumbers[unlockedCount%10];
            onesExtents = curNums[0].sprite.bounds.extents.x*totalNums[0].transform.localScale.x;
            tensExtents = curNums[1].sprite.bounds.extents.x*totalNums[1].transform.localScale.x;
            Vector3 newPos = new Vector3(-0.5f, 0, 0);
            newPos.x -= onesExtents;
            curNums[0].transform.localPosition = newPos;
            curNums[1].gameObject.SetActive(true);
            newPos = curNums[0].transform.localPosition;
            // Moves the tens digit left of the ones digit by both half-widths plus 0.05, leaving a
            // 0.05 gap between their edges.
            newPos.x -= (onesExtents + tensExtents + secondDigitBuffer);
            curNums[1].transform.localPosition = newPos;
        } else {
            curNums[0].sprite = _bsControl.levelNumbers[unlockedCount];
            curNums[1].gameObject.SetActive(false);
            onesExtents = curNums[0].sprite.bounds.extents.x*totalNums[0].transform.localScale.x;
            Vector3 newPos = new Vector3(-0.5f, 0, 0);
            newPos.x -= onesExtents;
            curNums[0].transform.localPosition = newPos;
        }

        // Total digits grow rightward from 0.5: tens first, then ones, with the same 0.05 gap.
        if (totalCount >= 10) {
            totalNums[0].sprite = _bsControl.levelNumbers[(int)(totalCount/10f)];
            totalNums[1].sprite = _bsControl.levelNumbers[totalCount%10];
            totalFirstExtents = totalNums[0].sprite.bounds.extents.x*totalNums[0].transform.localScale.x;
            totalSecondExtents = totalNums[1].sprite.bounds.extents.x*totalNums[1].transform.localScale.x;
            Vector3 newPos = new Vector3(0.5f, 0, 0);
            newPos.x += totalFirstExtents;
            totalNums[0].transform.localPosition = newPos;
            totalNums[1].gameObject.SetActive(true);
            newPos = totalNums[0].transform.localPosition;
            newPos.x += totalFirstExtents + totalSecondExtents + secondDigitBuffer;
            totalNums[1].transform.localPosition = newPos;
        } else {
            totalNums[0].sprite = _bsControl.levelNumbers[totalCount];
            totalNums[1].gameObject.SetActive(false);
            totalFirstExtents = totalNums[0].sprite.bounds.extents.x*totalNums[0].transform.localScale.x;
            Vector3 newPos = new Vector3(0.5f, 0, 0);
            newPos.x += totalFirstExtents;
            totalNums[0].transform.localPosition = newPos;
        }

        // The group's left and right edges come from the digits' centres and half-widths. Example:
        // minX = -1.2 and maxX = 1.0 give diffOffset = -0.1, so the group moves to x = 0.1.
        float minX = Mathf.Min(curNums[0].transform.localPosition.x-onesExtents, curNums[1].transform.localPosition.x-tensExtents);
        float maxX = Mathf.Max(totalNums[0].transform.localPosition.x+totalFirstExtents, totalNums[1].transform.localPosition.x+totalSecondExtents);
        float diffOffset = (minX + maxX)/2;
        curNums[0].transform.parent.parent.localPosition = new Vector3(-diffOffset, -2.45f, 0f);

        // Every sprite under the group, including the digits, turns gold. This method never sets
        // any other color on them.
        if (unlockedCount == totalCount) {
            SpriteRenderer[] srs = curNums[0].transform.parent.parent.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in srs) {
                sr.color = goldColor;
            }
        }
    }
}
