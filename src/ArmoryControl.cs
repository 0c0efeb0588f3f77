/*
 * Keeps the key count, key progress and per-category unlock flags across scenes, and stores them
 * in stats.dat in the persistent data path. Start keeps the object alive across scene loads and
 * calls loadStats, which sizes each unlock array from its prefab array and fills it from the file
 * or from defaults. updateKeyProgress with isBattle true adds a level reward after snapshotting
 * the old values, so updateKeyCount with isBattle true can show the count from before the reward.
 * The query and unlock methods find a category's flags by name through reflection.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ArmoryControl : MonoBehaviour {
	public GameObject[] hair;
	public GameObject[] beards;
	public GameObject[] mouths;
	public GameObject[] weaponsR;
	public GameObject[] weaponsL;
	public GameObject[] weaponsT;
	public GameObject[] headArmors;
	public GameObject[] torsoArmors;
	public GameObject[] shoulderRArmors;
	public GameObject[] shoulderLArmors;
	public GameObject[] armRArmors;
	public GameObject[] armLArmors;
	public GameObject[] thighRArmors;
	public GameObject[] thighLArmors;
	public GameObject[] pants;
	public GameObject[] footRArmors;
	public GameObject[] footLArmors;
	public bool[] headArmorsUnlocked;
	public bool[] torsoArmorsUnlocked;
	/// <summary>
	/// Shared by both arm slots and sized from armRArmors; legArmorsUnlocked is likewise sized from
	/// footRArmors.
	/// </summary>
	public bool[] armArmorsUnlocked;
	public bool[] legArmorsUnlocked;
	public bool[] weaponsLRUnlocked;
	public bool[] weaponsTUnlocked;
	public int keyCount;
	public float keyProgress;
	/// <summary>
	/// Snapshot of keyCount taken before each key update; the battle display shows this value
	/// rather than the new count.
	/// </summary>
	public int oldKeyCount;
	public float oldKeyProgress;
	//scene specific variables
	private SfxControl _sfxControl;
	private BattleSettingsControl _bsControl;
	private SpriteRenderer[] keyNums;
	private float progressBarMaxSize = 38;
	// start and save/load stats functions; key rewards per level are in levelRewards

	void Start(){
		// Keeps this object across scene loads, which is what lets OnLevelWasLoaded react to the
		// Setup scene.
		DontDestroyOnLoad(this.gameObject);
		_sfxControl = GameObject.Find("SfxController").GetComponent<SfxControl>();
		_bsControl= GameObject.Find("BattleSettings").GetComponent<BattleSettingsControl>();
		keyNums = new SpriteRenderer[2];
		loadStats(); // loads the saved unlocks and key data
	}//-start

	void OnLevelWasLoaded () {
		if (SceneManager.GetActiveScene().name=="Setup"){
			// Solo mode redraws the key count and progress bar with no change; other modes hide
			// the chest display entirely.
			if (_bsControl.gameMode == "solo"){
				updateKeyCount(false, 0);
				updateKeyProgress(false, 0);
			}else{
				GameObject.Find("Chests").SetActive(false);
			}
		}
	}//-lvlLd

	// counts the unlocked items of a type, skipping index 0
	public int getUnlockedCount (string itemType){
		bool[] item;int unlockedCount = 0;
		// Reflection needs a public field named itemType plus "Unlocked", so "headArmors" reads
		// headArmorsUnlocked; a name with no such field makes GetField return null and the cast
		// throws.
		item = (bool[])GetType().GetField(itemType+"Unlocked").GetValue(this);

		for (int i = 1; i < item.Length; i++){
			if (item[i]) {
				unlockedCount ++;
			}
		}

		return unlockedCount;
	}//-gUlCnt

	// total count of items of a type, skipping index 0
	public int getTotalCount (string itemType){
		bool[] item;
		item = (bool[])GetType().GetField(itemType+"Unlocked").GetValue(this);
		// Index 0 is excluded, so an array of length 10 reports 9 items.
		return item.Length-1;
	}//gtCnt

	// unlocks a random locked item of a type and returns its index, -1 if all are unlocked
	public int pickRandomLockedItem(string itemType){
		bool[] items;
		List<int> itemsLocked=new List<int>();
		int itemIndex=-1;
		
		items = (bool[])GetType().GetField(itemType+"Unlocked").GetValue(this);

		for (int i=1;i<items.Length;i++){
			if (!items[i]){itemsLocked.Add(i);}
		}
		
		if (itemsLocked.Count > 0){
			itemIndex = itemsLocked[Random.Range(0, itemsLocked.Count)];
			// Sets the flag in place, since the field's array is returned by reference; the change
			// reaches the file only when saveStats runs.
			items[itemIndex] = true;
		}
		return itemIndex;
	}//-rndLkd

	// keycount update for solo mode; allows max 99 keys and limits display to 2 numbers
	public void updateKeyCount (bool isBattle, int change = 0){
		GameObject keyVal;
		float letterBuffer = 0.1f;
		int curKey;

		if (isBattle){
			keyVal = GameObject.Find("WinnerIcon/KeyUnlock/Key/KeyNums");
			curKey = oldKeyCount;
			if (change > 0){
				ParticleSystem effect = keyVal.transform.parent.GetComponentInChildren<ParticleSystem>();
				effect.Clear();
				effect.Play();
				_sfxControl.playOtherSfx(6);
			}
		}else{
			keyVal = GameObject.Find("Chests/KeyUnlock/Key/KeyNums");
			// Only the Setup path changes keyCount; the battle path just shows oldKeyCount and
			// plays the effect and sound when change is positive.
			keyCount += change;
			if (keyCount > 99){
				keyCount = 99;
			}
			curKey = keyCount;
		}
		keyNums[0] = keyVal.transform.Find("NumA").GetComponent<SpriteRenderer>();
		keyNums[1] = keyVal.transform.Find("NumB").GetComponent<SpriteRenderer>();
		
		keyVal.transform.localPosition = new Vector3(1.28f, 0.15f, 0f);	
		// Two digits are placed side by side: for 23, NumA shows levelNumbers[2] shifted left by
		// its half-width plus the 0.1 buffer, NumB shows levelNumbers[3] shifted right, and both
		// move by half the width difference so the pair stays centred.
		if (curKey >= 10){
			keyNums[0].sprite = _bsControl.levelNumbers[curKey/10];
			keyNums[1].sprite = _bsControl.levelNumbers[curKey%10];

			float numOffsetX = keyNums[0].sprite.bounds.extents.x;
			float numOffsetX2 = keyNums[1].sprite.bounds.extents.x;
			float halfX = ((numOffsetX - numOffsetX2)/2);

			Vector3 tempPos = Vector3.zero;
			tempPos.x -= numOffsetX + letterBuffer;
			tempPos.x += halfX;
			keyNums[0].transform.localPosition = tempPos;

			keyNums[1].gameObject.SetActive(true);
			tempPos = Vector3.zero;
			tempPos.x += numOffsetX2 + letterBuffer;
			tempPos.x += halfX;
			keyNums[1].transform.localPosition = tempPos;

			keyVal.transform.localPosition = new Vector3(1.25f, 0.15f, 0f);
		}else{
			keyNums[1].gameObject.SetActive(false);
			keyNums[0].transform.localPosition = Vector3.zero;
			keyNums[0].sprite = _bsControl.levelNumbers[curKey];
		}
	}//-keyUpdate

	public void updateKeyProgress (bool isBattle, int levelNum){
		oldKeyCount = keyCount;
		oldKeyProgress = keyProgress;

		if (isBattle){ //key update
			// Example: progress 0.80 plus levelRewards[4] of 0.90 gives 1.70, adding one key and
			// leaving 0.70 progress; rounding to two decimals keeps float error from shaving a key
			// off.
			float tempKey = keyProgress+levelRewards[levelNum];
			tempKey *= 100; tempKey = Mathf.Round(tempKey);tempKey /= 100; //rounds to two decimals
			keyCount += (int)tempKey; keyProgress = tempKey % 1;
			if (keyCount > 99){keyCount = 99;}
		}else{//progress bar update
			Transform progressFill = GameObject.Find("Chests/KeyUnlock/ProgressBar/ProgressBarFill").transform;
			Vector3 newSize = progressFill.localScale;
			// Progress is a fraction below 1, so the fill scales up to progressBarMaxSize of 38.
			newSize.x = keyProgress*progressBarMaxSize;
			progressFill.localScale=newSize;					
		}
	}
	/// <summary>
	/// Indexed by levelNum, so valid levels run from 0 to 10.
	/// </summary>
	float[] levelRewards = {0,0.30f,0.50f,0.70f,0.90f,1.20f,1.40f,1.60f,1.80f,2.00f,5.00f};
	// save stats into a file
	public void saveStats(){
	    string data = statsToString();
		// FileMode.Create truncates any existing file; BinaryWriter.Write stores the string with a
		// length prefix, which ReadString in loadStats expects.
		FileStream file = File.Open(Application.persistentDataPath +"/stats.dat", FileMode.Create);
		BinaryWriter writer = new BinaryWriter(file);
		data = ed(data);
		writer.Write(data);
		writer.Flush();
		file.Close();
	}//-save

	// load stats, or save default stats
	public void loadStats(){
		string filePath = Application.persistentDataPath + "/stats.dat";
		string data;
		BinaryReader reader;
		FileStream file = null;

		// The arrays are rebuilt before reading, so entries missing from the file stay false and
		// inspector values are discarded.
		headArmorsUnlocked = new bool[headArmors.Length];
		torsoArmorsUnlocked = new bool[torsoArmors.Length];
		armArmorsUnlocked = new bool[armRArmors.Length];
		legArmorsUnlocked = new bool[footRArmors.Length];
		weaponsLRUnlocked = new bool[weaponsR.Length];
		weaponsTUnlocked = new bool[weaponsT.Length];

		if (File.Exists(filePath)){
			try{
				file = File.Open(filePath, FileMode.Open);
				reader = new BinaryReader(file);
				data = reader.ReadString();
				data = ed(data);
				stringToStats(data);
				file.Close();
			}catch (System.Exception e){
				print(e.Message);
				if (file != null) {
					file.Close();
				}
				loadDefaultStats();
			}
		}else{
			loadDefaultStats();
		}
		oldKeyCount = keyCount;
		oldKeyProgress = keyProgress;
	}//-load

	// unlocks the starter items, defaults at 5 keys with 0 progress
	private void loadDefaultStats(){
		keyCount = 5; keyProgress = 0;
		// Requires each armor array to be at least 9 long, weaponsR at least 10 and weaponsT at
		// least 12.
		headArmorsUnlocked[0] = true;torsoArmorsUnlocked[0] = true;armArmorsUnlocked[0] = true;legArmorsUnlocked[0] = true;
		headArmorsUnlocked[1] = true;torsoArmorsUnlocked[1] = true;armArmorsUnlocked[1] = true;legArmorsUnlocked[1] = true;
		headArmorsUnlocked[6] = true;torsoArmorsUnlocked[6] = true;armArmorsUnlocked[6] = true;legArmorsUnlocked[6] = true;
		headArmorsUnlocked[8] = true;torsoArmorsUnlocked[8] = true;armArmorsUnlocked[8] = true;legArmorsUnlocked[8] = true;
		weaponsLRUnlocked[0] = true;weaponsLRUnlocked[1] = true;weaponsLRUnlocked[6] = true;weaponsLRUnlocked[8] = true;weaponsLRUnlocked[9] = true;
		weaponsTUnlocked[0] = true;weaponsTUnlocked[1] = true;weaponsTUnlocked[2] = true;weaponsTUnlocked[8] = true;weaponsTUnlocked[11] = true;
	    saveStats();
	}//-ldDefStats

	private string statsToString(){
		int c=2;
		string curStats=string.Empty;
		// Each value becomes a character offset from 65; progress is stored as hundredths plus 66,
		// so 0.70 becomes 136.
		curStats+=(char)(keyCount+65);
		curStats+=(char)((int)Mathf.Round(keyProgress*100)+65+1);

		// Each flag is stored as 65 plus a counter starting at 2 plus the bit, so an unlocked
		// index 0 gives 68 and a locked one 67; a comma ends each category.
		for(int i=0;i<headArmorsUnlocked.Length;i++){curStats+=(char)((headArmorsUnlocked[i]==true?1:0)+65+c);c++;}
		curStats+=',';c=2;
		for(int i=0;i<torsoArmorsUnlocked.Length;i++){curStats+=(char)((torsoArmorsUnlocked[i]==true?1:0)+65+c);c++;}
		curStats+=',';c=2;
		for(int i=0;i<armArmorsUnlocked.Length;i++){curStats+=(char)((armArmorsUnlocked[i]==true?1:0)+65+c);c++;}
		curStats+=',';c=2;
		for(int i=0;i<legArmorsUnlocked.Length;i++){curStats+=(char)((legArmorsUnlocked[i]==true?1:0)+65+c);c++;}
		curStats+=',';c=2;
		for(int i=0;i<weaponsLRUnlocked.Length;i++){curStats+=(char)((weaponsLRUnlocked[i]==true?1:0)+65+c);c++;}
		curStats+=',';c=2;
		for(int i=0;i<weaponsTUnlocked.Length;i++){curStats+=(char)((weaponsTUnlocked[i]==true?1:0)+65+c);c++;}
		curStats+=',';

		return curStats;
	}//-stSTR

	private void stringToStats(string s){
		int c=2;
		int sPos=2;
		keyCount=s[0]-65;
		keyProgress=((float)(s[1]-66))/100;
		
		sPos=2;
		// The bit is recovered by subtracting the same running offset; if a category ends early at
		// its comma, the remaining flags are set false without moving past the comma.
		for(int i=0;i<headArmorsUnlocked.Length;i++){if(s[sPos]!=','){headArmorsUnlocked[i]=((s[sPos]-(65+c))>0?true:false);sPos++;c++;}else{headArmorsUnlocked[i]=false;}}
		sPos++;c=2;
		for(int i=0;i<torsoArmorsUnlocked.Length;i++){if(s[sPos]!=','){torsoArmorsUnlocked[i]=((s[sPos]-(65+c))>0?true:false);sPos++;c++;}else{torsoArmorsUnlocked[i]=false;}}
		sPos++;c=2;
		for(int i=0;i<armArmorsUnlocked.Length;i++){if(s[sPos]!=','){armArmorsUnlocked[i]=((s[sPos]-(65+c))>0?true:false);sPos++;c++;}else{armArmorsUnlocked[i]=false;}}
		sPos++;c=2;
		for(int i=0;i<legArmorsUnlocked.Length;i++){if(s[sPos]!=','){legArmorsUnlocked[i]=((s[sPos]-(65+c))>0?true:false);sPos++;c++;}else{legArmorsUnlocked[i]=false;}}
		sPos++;c=2;
		for(int i=0;i<weaponsLRUnlocked.Length;i++){if(s[sPos]!=','){weaponsLRUnlocked[i]=((s[sPos]-(65+c))>0?true:false);sPos++;c++;}else{weaponsLRUnlocked[i]=false;}}
		sPos++;c=2;
		for(int i=0;i<weaponsTUnlocked.Length;i++){if(s[sPos]!=','){weaponsTUnlocked[i]=((s[sPos]-(65+c))>0?true:false);sPos++;c++;}else{weaponsTUnlocked[i]=false;}}
	}

	private string ed(string s) {
		StringBuilder inSb = new StringBuilder(s);
		StringBuilder outSb = new StringBuilder(s.Length);
		char c;
	for (int i = 0; i < s.Length; i++) {
		// XOR with a fixed value is its own inverse, so the same call is applied before writing
		// and after reading.
		c = inSb[i];c = (char)(c ^ 129);outSb.Append(c);
	}return outSb.ToString();}
}
