/*
 * Makes a tile-sized area that fires its trigger when objects enter or stay and pushes them with a
 * fixed force. On every stay callback it damages players and, unless onlyPlayer is set, enemies.
 * The once flag limits firing to the first entry and turns off the stay-time trigger and push.
 */
using UnityEngine;

public class CCTrigger : CCObject {
    [CCMapProperty(true)] public float forceX = 0f;
    [CCMapProperty(true)] public float forceY = 0f;
    [CCMapProperty(true)] public int damage = 9;
    [CCMapProperty(true)] public bool once = false;
    [CCMapProperty(true)] public bool onlyPlayer = false;

    private bool triggered = false;

	public override void SetupCompleted () {
        base.SetupCompleted ();
        this.triggered = false;
        float width = tileSize * blockSize.x;
        float height = tileSize * blockSize.y;
        boxCollider.size = new Vector2(width, height);
        // Raises the box by half its height so its bottom edge stays at the old offset; tileSize 1
        // and blockSize (2, 3) give a 2×3 box shifted up 1.5.
        boxCollider.offset += new Vector2(0, height / 2);
    }

	public override void OnTriggerStayCCObject (CCObject obj, Collider2D other) {
        base.OnTriggerStayCCObject (obj, other);
        if (!once) {
            Trigger();
            if (forceX != 0 || forceY != 0) {
                Vector2 force = new Vector2(forceX, forceY);
                Rigidbody2D rigidbody = other.GetComponent<Rigidbody2D>();
                if (rigidbody != null) {
                    rigidbody.AddForce(force);
                }
            }
        }
    }

    public override void OnTriggerEnterCCObject (CCObject obj, Collider2D other)
    {
        base.OnTriggerEnterCCObject(obj, other);
        if (!triggered || !once)
        {
            triggered = true;
            Trigger();
        }
    }

    public override void OnTriggerStayPlayer (CCPlayer player) {
        base.OnTriggerStayPlayer(player);
        if (damage > 0) {
            player.Hit (damage, false, gameObject);
        }
    }

    public override void OnTriggerStayEnemy (CCEnemy enemy) {
        // With onlyPlayer set, enemies get neither the base handling nor damage.
        if (!onlyPlayer) {
            base.OnTriggerStayEnemy (enemy);
            if (damage > 0) {
                enemy.Hit (damage, false, gameObject);
            }
        }
    }
}
