/*
 * Runs a cage that drops its child stones when triggered, or when rays from its position hit the
 * player layer. OpenCage passes the damage to each stone, activates it, shows the open sprite and
 * sets empty. With reload on, the cage waits reloadTime seconds, swaps all its children for a new
 * stone pack, and shows the closed sprite again.
 */
using System.Collections;
using UnityEngine;

public class CCStoneCageTrap : CCObject {
    public GameObject stonePackPrefab;
    [HideInInspector]
    [CCMapProperty(true)]
    public bool reload = true;
    [CCMapProperty(true)]
    public bool autoOpen = true;
    [CCMapProperty(true)]
    public int stoneDamage = 3;
    public LayerMask whatIsPlayer;
    public AudioClip openSFX;
    public Vector2[] raycasts;

    private bool empty = false;
    private float reloadTime = 2f;

    public Sprite closeSprite;
    public Sprite openSprite;

    public override void TriggerImpl() {
        OpenCage();
    }

    private void OpenCage() {
        // The empty flag keeps repeated triggers or ray hits from reopening the cage until it has
        // reloaded.
        if (!empty) {
            Play3dAudio(openSFX, false);
            CCStoneCageTrapStone[] stones = gameObject.transform.GetComponentsInChildren<CCStoneCageTrapStone>();
            foreach (CCStoneCageTrapStone stone in stones) {
                stone.SetDamage(stoneDamage);
                stone.Activate();
            }

            empty = true;
            spriteRenderer.sprite = openSprite;
            // With reload off, the cage stays empty and open for good.
            if (reload) {
                StartCoroutine(WaitThenReloadTrap());
            }
        }
    }

    private void ReloadTrap() {
        // Every child is destroyed. Destroy acts at the end of the frame, so childCount does not
        // shrink during the loop.
        for (int i = 0; i < gameObject.transform.childCount; i++) {
            GameObject obj = gameObject.transform.GetChild(i).gameObject;
            if (obj != null) {
                Destroy(obj);
            }
        }

        GameObject gObj = Instantiate(stonePackPrefab, this.transform.position, Quaternion.identity);
        // Making the pack a child lets the next OpenCage find its stones through
        // GetComponentsInChildren.
        gObj.gameObject.transform.parent = this.gameObject.transform;
        empty = false;
        spriteRenderer.sprite = closeSprite;
    }

    private IEnumerator WaitThenReloadTrap() {
        yield return new WaitForSeconds(reloadTime);
        ReloadTrap();
    }

    public override void CCFixedUpdate() {
        base.CCFixedUpdate();

        // This check runs on every fixed step while autoOpen is set.
        if (autoOpen) {
            if (CheckRaycasts(raycasts, whatIsPlayer)) {
                OpenCage();
            }
        }
    }

    public bool CheckRaycasts(Vector2[] raycasts, LayerMask mask) {
        for (int i = 0; i < raycasts.Length; i++) {
            float rayDistance = raycasts[i].magnitude;
            float rayX = raycasts[i].x;
            float rayY = raycasts[i].y;

            // Rays start at the cage's own position, with no offset, and reach as far as their
            // vector's length.
            if (Physics2D.Raycast(transform.position, new Vector2(rayX, rayY), rayDistance, mask)) {
                return true;
            }
        }

        return false;
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.green;
        DrawRaycasts(raycasts);
    }

    public void DrawRaycasts(Vector2[] raycasts) {
        if (raycasts.Length > 0) {
            for (int i = 0; i < raycasts.Length; i++) {
                float rayX = raycasts[i].x;
                float rayY = raycasts[i].y;
                Gizmos.DrawRay(transform.position, new Vector2(rayX, rayY));
            }
        }
    }
}
