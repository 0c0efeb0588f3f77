using UnityEngine;

public class ArmorControl : MonoBehaviour, Target {
	public GameObject limb;
	public GameObject outline;
	public string armorType;
	public string material;
	public bool hideHair;
	public int maxHealth;
	public int damage;
	
	private Collider2D coll;
	private Rigidbody2D rb;
	private SpriteRenderer outlineSpRend;

	//components
	private GameObject player;
	private PlayerControl _playerControl;
	private SfxControl _sfxControl;

	//helper variables
	private float cutCountMax = 0.08f;
	private int curHealth;
	private bool wasCut;
	private float cutCount;
	private bool collReset;
	private GameObject ignoreTarget;

	//initialise components, set up the armor joint and ignore collisions with the own body
	void Start(){
		coll = GetComponent<Collider2D>();
		curHealth = maxHealth;
		rb = GetComponent<Rigidbody2D>();
		outlineSpRend = outline.GetComponent<SpriteRenderer>();

		player = transform.parent.gameObject;
		_playerControl = player.GetComponent<PlayerControl>();
		if (GameObject.Find("SfxController")!=null)
			_sfxControl = GameObject.Find("SfxController").GetComponent<SfxControl>();
		
		if (_playerControl.onSetupMenu){
			toggleCollider(false);
		}
		toggleIgnoreCollisions(true);
		setupArmorJoint();

		//left arm armor draws its thumb above the limb's thumb; head armor may hide the hair
		if(armorType=="arm_l"){if(transform.Find("thumb")!=null){transform.Find("thumb").GetComponent<SpriteRenderer>().sortingOrder=limb.transform.Find("thumb_l").GetComponent<SpriteRenderer>().sortingOrder+1;limb.transform.Find("thumb_l").GetComponent<SpriteRenderer>().enabled=false;}}
		else if(armorType=="head"&&hideHair){foreach(Transform child in (transform.parent.Find("head"))){if(child.tag=="hair"){child.Find("hair").gameObject.GetComponent<SpriteRenderer>().enabled=false;child.Find("hair/outline").gameObject.GetComponent<SpriteRenderer>().enabled=false;}}}
	}

	//cuts the armor off shortly after its health runs out, then restores collisions once it is clear of the body
	void Update(){
		float deltaTime=Time.deltaTime;
		if(!GameControl.paused){
			// A health of exactly zero starts the cut timer; hits clamp health to zero, so any
			// lethal hit lands here once, and wasCut keeps the timer from restarting.
			if(curHealth==0&&!wasCut){cutCount=cutCountMax;wasCut=true;}
			if(wasCut){
				// The ignore target is picked lazily on the first cut frame, so it reflects the
				// joint state at the moment of cutting.
				if(ignoreTarget==null){setIgnoreTarget();}
				if(cutCount>0){
					cutCount-=deltaTime;
					// The armor is handed to cutArmor only after cutCountMax (0.08 s) of unpaused
					// time, letting the killing hit's push apply first.
					if(cutCount<=0){
						_playerControl.cutArmor(rb);
						// The limb was moved to the Effect layer while armored; it goes back to
						// Player so it can take hits again.
						limb.layer=LayerMask.NameToLayer("Player");
						if(armorType=="arm_l"){if(transform.Find("thumb")!=null){limb.transform.Find("thumb_l").GetComponent<SpriteRenderer>().enabled = true;}}
						else if(armorType=="head"){foreach(Transform child in (transform.parent.Find("head"))){if(child.tag=="hair"){child.Find("hair").gameObject.GetComponent<SpriteRenderer>().enabled=true;child.Find("hair/outline").gameObject.GetComponent<SpriteRenderer>().enabled=true;}}}
					}
				}
				else if(!collReset){
					//once the cut armor no longer overlaps other parts of its player, collisions are restored
					Bounds bounds=getBounds();Collider2D[] results;
					int intersectCount=0;
					// Every collider inside the armor's sprite bounds, including front and back
					// parts, is tested, not just its own collider.
					results=Physics2D.OverlapAreaAll(bounds.min,bounds.max);
					for(int i=0;i<results.Length;i++){
						if((results[i].transform.parent!=null)
							&&(transform.parent==results[i].transform.parent)
							&&(gameObject.name!=results[i].gameObject.name)
							&&(results[i].gameObject.name!=ignoreTarget.name)){intersectCount++;}
					}
					// Collisions with the own body come back only once nothing from the same
					// player overlaps, so the cut piece is not pushed out of the body.
					if(intersectCount==0){toggleIgnoreCollisions(false);collReset=true;}
				}
			}
		}
	}//-update

	//handles hits from weapons, projectiles, walls and props
	void OnCollisionEnter2D(Collision2D target){
		int dmg=0;bool pushDone=false;
		//only counts hits while not already hit, from objects that are no debris or effects, and while the armor is intact
		if (!_playerControl.getWasHit()			&&
			this.gameObject.layer!=LayerMask.NameToLayer("Debris")	&&
			target.gameObject.layer!=LayerMask.NameToLayer("Effect")&&
			target.gameObject.layer!=LayerMask.NameToLayer("Debris")&&
			curHealth>0){

			// Projectiles may lack a Target component, so the tag check lets them through as well.
			if(target.gameObject.GetComponent<Target>() is Target||target.gameObject.tag=="projectile"){
				int teamNum;
				// A projectile that hits is moved to Debris so it cannot register a second hit.
				if (target.gameObject.tag=="projectile"){teamNum=(target.transform.GetComponent<ProjectileControl>()).getPlayerControl().getTeamNum();target.gameObject.layer=LayerMask.NameToLayer("Debris");}
				else{teamNum=(target.transform.parent.GetComponent<PlayerControl>()).getTeamNum();}

				if (_playerControl.getTeamNum()!=teamNum){//ignores hits from the own team
					_playerControl.setWasHit(true);
					//a hit by an enemy head or torso only pushes
					if(target.gameObject.tag.Equals("head")||target.gameObject.tag.Equals("torso")){
						// Head and torso hits set pushDone only to skip the damage push below; dmg
						// stays 0 and health is untouched.
						_playerControl.pushRigidbody(rb,target.rigidbody,target.contacts[0].point,target.contacts[0].normal,"none");pushDone=true;} //only do 0 damage and no debris
					else if (target.gameObject.tag=="projectile"){ProjectileControl projectile=target.gameObject.GetComponent<ProjectileControl>();dmg=projectile.getDamage();curHealth-=dmg;}
					else{Target curTarget=target.gameObject.GetComponent<Target>();dmg=curTarget.getDamage();curHealth-=dmg;}

					if(!pushDone){
						// A zero-damage hit is shown as a block; any positive damage uses the
						// blood effect.
						if(dmg==0){_playerControl.pushRigidbody(rb,target.rigidbody,target.contacts[0].point,target.contacts[0].normal,"block");}
						else{_playerControl.pushRigidbody(rb,target.rigidbody,target.contacts[0].point,target.contacts[0].normal,"blood");}
					}
					
					if (curHealth<=0){
						// Health is clamped to zero because Update starts the cut only on exactly
						// zero.
						curHealth=0;
						// The broken left arm armor lifts its thumb to sorting order 10 so it
						// draws over the body while falling.
						if(armorType=="arm_l"){if(transform.Find("thumb")!=null){transform.Find("thumb").GetComponent<SpriteRenderer>().sortingOrder=10;}}
					}

					setOutlineColor();
					if(_sfxControl!=null){_sfxControl.playHitSfx(rb,target.rigidbody);}
					_playerControl.createDamageText(rb,target.rigidbody,dmg);
				}
			}//end if collided with projectile or damageable armor
		}//end if collision is valid

		// Wall and prop handling runs for every collision, even ones rejected as hits above.
		if (target.gameObject.layer==LayerMask.NameToLayer("Wall")){
			if (curHealth>0){_playerControl.setWallHitAI();}
			if (target.gameObject.name=="WallTop"){
				// Rubble spawns only when the impact speed into that wall exceeds 15; the sign of
				// relativeVelocity differs per wall side.
				if (target.relativeVelocity.y>15){GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target,transform.lossyScale.x);}}
			else if (target.gameObject.name=="WallBottom"){
				if (target.relativeVelocity.y<-15){GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target,transform.lossyScale.x);}}
			else if (target.gameObject.name=="WallLeft"){
				if (target.relativeVelocity.x<-15){GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target,transform.lossyScale.x);}}
			else if (target.gameObject.name=="WallRight"){
				if (target.relativeVelocity.x>15){GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target,transform.lossyScale.x);}}
		}else if (target.gameObject.tag=="prop"){if (curHealth>0){_playerControl.setWallHitAI();}}
	}//-col2d

	//collision control against the own player's colliders
	void toggleIgnoreCollisions(bool ignore){ Collider2D[] colliders = player.GetComponentsInChildren<Collider2D>();
		for(int i=0;i<colliders.Length;i++){
			// Skipping the armor's own collider avoids asking physics to ignore a collider against
			// itself.
			if(!coll.Equals(colliders[i])){Physics2D.IgnoreCollision(coll,colliders[i],ignore);}
			if(colliders[i].gameObject==ignoreTarget){
				// The ignore target stays ignored even when collisions with the rest of the body
				// are restored.
				Physics2D.IgnoreCollision(coll,colliders[i]);
			}
		}
	}//-toggleIgnoreCollisions

	//attaches the armor to its limb with a fixed joint
	void setupArmorJoint(){
		FixedJoint2D armorJoint=GetComponent<FixedJoint2D>();
		limb=player.transform.Find(armorType).gameObject;
		armorJoint.connectedBody=limb.GetComponent<Rigidbody2D>(); //fixed joint to limb
		// The covered limb goes to the Effect layer, which hit checks skip, so the armor takes
		// hits in its place.
		limb.layer=LayerMask.NameToLayer("Effect");
		if(limb.name.Equals("arm_l")||limb.name.Equals("arm_r")||
		   limb.name.Equals("foot_l")||limb.name.Equals("foot_r")){limb.GetComponent<LimbControl>().connectedTarget=this.gameObject;}
		// Odd team numbers face the other way, so the anchor is mirrored on x; the setup menu
		// keeps the unflipped side.
		if(_playerControl.getTeamNum()%2==1&&!_playerControl.onSetupMenu){armorJoint.connectedAnchor=new Vector2(armorJoint.connectedAnchor.x*-1,armorJoint.connectedAnchor.y);} // the anchor flips from left position to right position for second team
		// The anchor is scaled by lossyScale.x and rotated with the limb; for example, anchor
		// (0.2, 0) at scale 2 sits 0.4 units along the limb's x axis.
		transform.position=limb.transform.position+(transform.lossyScale.x*(limb.transform.rotation*armorJoint.connectedAnchor)); // the place for the anchor
	}//-spaj

	Bounds getBounds(){
		Bounds bounds=GetComponent<SpriteRenderer>().bounds;
		Transform front=transform.Find("front");
		Transform back=transform.Find("back");
		if (front!=null){bounds.Encapsulate(front.GetComponent<SpriteRenderer>().bounds);}
		if (back!=null){bounds.Encapsulate(back.GetComponent<SpriteRenderer>().bounds);}
		return bounds;
	}

	//tints the outlines red as the armor loses health
	void setOutlineColor(bool kill=false){
		// skew is the health fraction; with 30 of 60 health the outline becomes (1, 0.5, 0.5), and
		// at zero it is pure red.
		float skew;if(kill){skew=0;}else{skew=((float)curHealth)/((float)maxHealth);}
		outlineSpRend.color=new Color(1,skew,skew);
		if(transform.Find("front")!=null&&transform.Find("front").Find("outline")!=null){transform.Find("front").Find("outline").GetComponent<SpriteRenderer>().color=new Color(1,skew,skew);}
		if(transform.Find("back")!=null&&transform.Find("back").Find("outline")!=null){transform.Find("back").Find("outline").GetComponent<SpriteRenderer>().color=new Color(1,skew,skew);}
		if(transform.Find("thumb")!=null){transform.Find("thumb").Find("outline").GetComponent<SpriteRenderer>().color=new Color(1,skew,skew);}
	}//-setOC

	//arm and foot armor ignores the part its limb is hinged to; other armor, or one whose joints are off, ignores itself
	void setIgnoreTarget(){
		if(armorType=="arm_l"||armorType=="arm_r"||armorType=="foot_l"||armorType=="foot_r")
		{if(GetComponent<FixedJoint2D>().enabled&&GetComponent<FixedJoint2D>().connectedBody.GetComponent<HingeJoint2D>().enabled)
			{ignoreTarget=GetComponent<FixedJoint2D>().connectedBody.GetComponent<HingeJoint2D>().connectedBody.gameObject;}}
		else{ignoreTarget=gameObject;}
		if(ignoreTarget==null){ignoreTarget=gameObject;}
	}

	//cuts the armor
	public void kill(bool undoColl=true){
		setOutlineColor(true);
		wasCut=true;
		// Passing false skips the later collision restore, so the piece keeps ignoring its body.
		if(!undoColl){collReset=true;}
		gameObject.layer=LayerMask.NameToLayer("Debris");
		if(armorType=="arm_l"){if(transform.Find("thumb")!=null){transform.Find("thumb").GetComponent<SpriteRenderer>().sortingOrder=10;}}
	}//-kill

	//Target interface methods
	public void stopVelocity(){rb.velocity=new Vector2(0,0);rb.angularVelocity=0;}
	public void toggleCollider(bool newState){coll.enabled=newState;}
	public Collider2D getColl(){return coll;}
	/// <summary>
	/// This returns maxHealth, not the current health.
	/// </summary>
	public int getHealth(){return maxHealth;}
	/// <summary>
	/// Setting health also refills it, so a piece set mid-fight starts full.
	/// </summary>
	public void setHealth(int newHealth){maxHealth=newHealth;curHealth=maxHealth;}
	public int getDamage(){return damage;}
	public string getMaterial(){return material;}
}//-ArmorControll
