/*
 * Random armory items spawn above the view, are stripped of gameplay components and tumble down
 * under the container until destroyed; a new one spawns once the last has dropped below a set
 * height or is gone.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Trailer : MonoBehaviour {

	public Transform container;
	public MeshRenderer menuRend;
	private ArmoryControl _armoryControl;
	private GameObject newItem;
	private Vector3 spawnPos;
	private Transform weaponTrail;
	private Rigidbody2D rb;
	private GameObject lastSpawn;

	
	void Start () {
		_armoryControl = GameObject.Find("ArmoryController").GetComponent<ArmoryControl>();
		menuRend.sortingLayerName = "Background";
	}

	// Update is called once per frame
	void Update () {
	    if (lastSpawn != null)
        {
            // Items start at y 12, so the next one spawns after the last has fallen 0.8 units.
            if (lastSpawn.transform.position.y < 11.2f)
            {
                spawnItem();
            }                
        }
        else
        {
            spawnItem();
        }
	}

    void spawnItem()
    {
        spawnPos = new Vector3(UnityEngine.Random.Range(-15f,15f),12,0);
        
        //Instantiate Item
        newItem = Instantiate(pickItem(), spawnPos, Quaternion.identity) as GameObject;
        
        //set Layers
        setLayers(newItem);

        // Weapons lose their control script and trail; other items lose their armor script and
        // joint, so the spawned copies act as plain visuals.
        if (newItem.GetComponent<WeaponControl>() != null) {
			Destroy(newItem.GetComponent<WeaponControl>());

			weaponTrail = newItem.transform.Find("weaponTrail");
			if (weaponTrail != null)
			{
				weaponTrail.gameObject.SetActive(false);
			}
		} else {
			Destroy(newItem.GetComponent<ArmorControl>());
			Destroy(newItem.GetComponent<FixedJoint2D>());
		}

		Destroy(newItem.GetComponent<Collider2D>());

		// Zero gravity plus a constant force of mass times down gives every item the same steady
		// acceleration, whatever its mass.
		rb = newItem.GetComponent<Rigidbody2D> ();
		rb.gravityScale = 0f;
		newItem.AddComponent<ConstantForce2D>().force = Vector2.down*rb.mass;

		rb.AddForce(Vector2.down*1000*rb.mass);

		if(UnityEngine.Random.value < 0.5f) {
			rb.AddTorque(-1000f);
		} else {
			rb.AddTorque(1000f);
		}


        newItem.transform.localScale = new Vector3(1.1f, 1.1f, 1);  
        newItem.transform.parent = container;
		lastSpawn = newItem;
		// The item is removed after 6.4 seconds; once destroyed, lastSpawn compares equal to null
		// and Update spawns again.
		GameObject.Destroy(newItem, 6.4f);
    }
    
    void setLayers(GameObject item)
    {
        SpriteRenderer[] rends = item.GetComponentsInChildren<SpriteRenderer> ();
        
        foreach (SpriteRenderer child in rends)
        {
            if (child.sortingLayerName == "Outline")
            {
                child.sortingLayerName = "OutlineBack";
                child.gameObject.layer = LayerMask.NameToLayer("Outline");
            }else
            {
                child.sortingLayerName = "ItemBack";
            }   
        }
        // The root renderer goes to Player after the loop, overriding what the loop set for it.
        item.GetComponent<SpriteRenderer>().sortingLayerName = "Player";
    }
    
    GameObject pickItem()
    {

		GameObject[][] arrayOfArrays = new GameObject[4][];
		
		int arrayIndex = UnityEngine.Random.Range(0,4);
		arrayOfArrays [0] = _armoryControl.weaponsR;
		arrayOfArrays [1] = _armoryControl.weaponsT;
		arrayOfArrays [2] = _armoryControl.headArmors;
		arrayOfArrays [3] = _armoryControl.torsoArmors;

		// Integer Range excludes the maximum: arrayIndex is 0 to 3 and itemIndex is never 0, so
		// each array needs at least two items.
		int itemIndex = UnityEngine.Random.Range(1, arrayOfArrays[arrayIndex].Length);

		return arrayOfArrays [arrayIndex] [itemIndex];

    }
}
