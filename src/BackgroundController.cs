/*
 * Builds one background segment. It scatters random decals outside a central strip, sizes the
 * background sprite to fill the camera view, and switches block colliders between solid and
 * trigger. It also sets the digged-background sprites on the edge blocks around a core section.
 * gameController must be set before generateDecals runs, because that method reads its width and
 * height.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundController : MonoBehaviour {

    [HideInInspector]
    public GameController gameController;

    [HideInInspector]
    public GameObject floorHole;

    public SpriteRenderer decalPrefab;

    public int decalsCountFrom;
    public int decalsCountTo;
    public float noDecalsAreaWidth;

    [HideInInspector]
    public Transform blockShovelEffect;

    public SpriteRenderer background;
    public Sprite normalBackground;
    public Sprite coreBackground;
    public Sprite mixedBackground;

    public GameObject coreIn;
    public GameObject coreOut;

    [HideInInspector]
    public bool regenerated;
    [HideInInspector]
    public bool destroyed;

    [HideInInspector]
    public bool current;

    /// <summary>
    /// setPreCore reads elements 2 and 3 and setPostCore reads 0 and 1, so at least four entries
    /// are needed.
    /// </summary>
    public DiggedBlockController[] edgeBlocks;
    public Sprite diggedBackgroundCore;

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void generateDecals(List<Sprite> decals)
    {
        // The integer overload of Random.Range excludes the upper bound, so the count runs from
        // decalsCountFrom to decalsCountTo minus one.
        int decalsCount = Random.Range(decalsCountFrom, decalsCountTo);

        float maxW = gameController.width / 2;
        float maxH = gameController.height / 2;
        float noDecalsAreaW = noDecalsAreaWidth / 2;

        for (int i = 0; i < decalsCount; i++)
        {
            float x = Random.Range(-maxW, maxW);
            float y = Random.Range(-maxH, maxH);

            // With an empty list this gives 0, the check below fails, and the decal keeps the
            // prefab's sprite.
            int index = Random.Range(0, decals.Count);

            SpriteRenderer decal = GameObject.Instantiate(decalPrefab, this.transform);
            if (index > -1 && index < decals.Count)
            {
                decal.sprite = decals[index];
            }

            // The exclusion half-width adds the decal's own half-width, so no part of the decal
            // overlaps the central strip.
            float decHalfW = noDecalsAreaW + decal.sprite.bounds.extents.x;
            if (Mathf.Abs(x) < decHalfW)
            {
                // Example: noDecalsAreaWidth 2 and a decal extent of 0.5 give a band of 1.5. An x
                // of 0.4 is pushed out by between 1.5 and maxW, to at least 1.9. An x of 0 or less
                // is pushed to the left.
                float off = Random.Range(decHalfW, maxW);
                off = x > 0 ? off : -off;

                x += off;
            }

            decal.transform.localPosition = new Vector3(x, y);
        }
    }

    public void setCollidersActive(bool value)
    {
        BoxCollider2D[] colls = GetComponentsInChildren<BoxCollider2D>();

        for (int i = 0; i < colls.Length; i++)
        {
            if (colls[i].gameObject.CompareTag("Block"))
            {
                // Enabling makes Block-tagged colliders solid; disabling turns them into triggers
                // so they no longer block movement. Colliders with other tags are left alone.
                colls[i].isTrigger = !value;
            }
        }
    }

    public void setCore(bool core)
    {
        this.background.sprite = core ? coreBackground : normalBackground;

        // Scale must be reset first, because the bounds used below are affected by the current
        // scale.
        background.transform.localScale = new Vector3(1, 1, 1); //reset before calculations

        //get base size
        float bgWidth = background.sprite.bounds.size.x;
        float bgHeight = background.sprite.bounds.size.y;

        //get needed size
        float screenWorldHeight = Camera.main.orthographicSize * 2.0f;
        float screenWorldWidth = screenWorldHeight * Camera.main.aspect;

        //set new size
        Vector3 s = background.transform.localScale;
        // Example: orthographicSize 5 and aspect 0.5 give a 5 by 10 view; a 2 by 4 sprite then
        // gets a scale of 2.5 on both axes.
        s.x = screenWorldWidth / bgWidth;
        s.y = screenWorldHeight / bgHeight;
        background.transform.localScale = s;
    }

    public void setPreCore()
    {
        DiggedBlockController left = edgeBlocks[2];
        DiggedBlockController right = edgeBlocks[3];

        left.diggedBackground.sprite = mixedBackground;
        // The flag marks that this block's background was set here rather than by default.
        left.backgroundOverriden = true;

        right.diggedBackground.sprite = diggedBackgroundCore;
        right.backgroundOverriden = true;
    }

    public void setPostCore()
    {
        DiggedBlockController left = edgeBlocks[0];
        DiggedBlockController right = edgeBlocks[1];

        left.diggedBackground.sprite = diggedBackgroundCore;
        left.backgroundOverriden = true;

        right.diggedBackground.sprite = mixedBackground;
        right.backgroundOverriden = true;
    }
}
