/*
 * Shows one level node and turns clicks on it into moves. Start loads the level record by id and
 * sets the node sprite, stars, diamond and lock badge from it. DrawLine links the node to the next
 * level's node. A press and release on the node's collider calls
 * CCWorldMapManager.instance.MoveToMap unless the pointer dragged or left first. The manager calls
 * Active and Deactive as its marker arrives and leaves.
 */
using System;
using UnityEngine;
using Vectrosity;
using TMPro;

public class CCWorldMapItem : MonoBehaviour
{
	[HeaderAttribute ("PROPERTIES")]
	public Material lineMaterialActivated;
	public Material lineMaterialDeactivated;
	public Sprite mapOpen;
	public Sprite mapActivated;
	public Sprite mapDeactivated;
	public Sprite mapLocked;
	[HeaderAttribute ("MISSION")]
	public Sprite starActivated;
	public Sprite starDeactivated;
	[HeaderAttribute ("DIAMOND")]
	public Sprite diamondActivated;
	public Sprite diamondDeactivated;

	[HeaderAttribute ("USED OBJECTS")]
	public SpriteRenderer mapSpriteRenderer;
	public SpriteRenderer[] starsSpriteRenderer;
	public SpriteRenderer diamondSpriteRenderer;
    public GameObject locked;
	public int id;
	public CCLevelData levelData;
	public int index;
	public TextMeshPro number;
	public Action pressLeft;
	public Action pressRight;
	public Action pressUp;
	public Action pressDown;
	public TextMeshPro requiredMissions;
	public TextMeshPro requiredDiamonds;

	CCWorldMapItem next;
	bool mouseDown;
	Vector3 lastMousePosition;
	/// <summary>
	/// Pixels the pointer may move while held before the press stops counting as a click; Start
	/// raises it from 10 to 100 on mobile.
	/// </summary>
	float dragSensitivity = 10;

	void OnMouseDown()
	{
		mouseDown = true;
		lastMousePosition = Input.mousePosition;
	}

	void OnMouseUp()
	{
		if (mouseDown && CCWorldMapManager.instance.playerIsAllowedToMove())
		{
			CCWorldMapManager.instance.MoveToMap(this);
		}
	}

	void OnMouseExit()
	{
		mouseDown = false;
	}

	void Update()
	{
		if (mouseDown)
		{
			// Example: with a sensitivity of 10, moving 12 pixels while held cancels the click, so
			// dragging does not pick a level.
			if ((Input.mousePosition - lastMousePosition).magnitude > dragSensitivity)
			{
				mouseDown = false;
			}
		}
	}

	/// <summary>
	/// The manager's HandleAction walks one level along the chain for NEXT or PREVIOUS and ignores
	/// NONE.
	/// </summary>
	public enum Action{
		NEXT,
		PREVIOUS,
		NONE
	}

	/// <summary>
	/// DrawLine calls this itself, so it does not rely on Start having filled levelData.
	/// </summary>
	public void Load()
	{
		levelData = CCLevelManagerData.GetLevelById(id);
	}


	void Start()
	{
		if (Application.isMobilePlatform)
		{
			dragSensitivity = 100;
		}
		Load();
		number.text = index.ToString();
		if (levelData != null)
		{
			// A reachable level shows the open sprite and its number. The Locked callback may then
			// switch to the locked sprite, hide the stars, diamond and number, and show the
			// required mission and diamond counts.
			if(levelData.IsPreviousLevelCompleted())
			{
				mapSpriteRenderer.sprite = mapOpen;
				if (levelData.GetGlobalId() != 133)
				{
					number.gameObject.SetActive(true);
				}

				levelData.Locked(delegate(bool locked) {
					if (locked)
					{
						mapSpriteRenderer.sprite = mapLocked;
						for (int i = 0; i < starsSpriteRenderer.Length; i++) {
							starsSpriteRenderer[i].enabled = !true;
						}
						diamondSpriteRenderer.enabled = !true;;
						number.gameObject.SetActive(false);
		
						requiredDiamonds.text = "x " + levelData.requiredDiamonds.ToString();
						requiredMissions.text = "x " + levelData.requiredMissions.ToString();
					}
				});	
			}else{
				mapSpriteRenderer.sprite = mapDeactivated;
				number.gameObject.SetActive(false);
				for (int i = 0; i < starsSpriteRenderer.Length; i++) {
					starsSpriteRenderer[i].enabled = !true;
				}
				
			}

			// Stars light up from the first one: two completed missions set renderers 0 and 1 to
			// starActivated.
			int count = levelData.GetMissionCompletedCount();
			for (int i = 0; i < count; i++) {
				if (starsSpriteRenderer.Length > i)
				{
					starsSpriteRenderer[i].sprite = starActivated;
				}
			}
			
			Color col = diamondSpriteRenderer.color;
			if (levelData.IsDiamondCollected()) {
				col.a = 1;
				diamondSpriteRenderer.sprite = diamondActivated;
				diamondSpriteRenderer.color = col;
			}else{
				col.a = 0;
				diamondSpriteRenderer.color = col;
			}

			ShowUnlockedCondition(levelData);
			
		}else{
			Debug.Log("!!! UNKNOWN MAP ID:"+id);
		}
		

	}

	/// <summary>
	/// The lock badge shows only for a reachable level that is locked and does not need buying.
	/// Unlocked levels and levels that need buying hide it, and unreached levels leave it as it is.
	/// </summary>
	void ShowUnlockedCondition(CCLevelData map)
	{
		if (map.IsPreviousLevelCompleted())
		{
            levelData.Locked(delegate(bool locked) {
                if (locked)
                {
                    levelData.NeedsToBeBought(delegate(bool buy) {
                        if (buy)
                        {
                            this.locked.SetActive(false);
                        } else {
							this.locked.SetActive(true);
						}
                    });
                } else {
                    this.locked.SetActive(false);
                }
            });

		}
	}

	/// <summary>
	/// The line uses the activated material only once this level is completed. The last level, or
	/// one whose next level has no node, draws nothing.
	/// </summary>
	public void DrawLine()
	{
		Load();
		CCLevelData next = levelData.GetNextLevel();
		if (next != null)
		{
			CCWorldMapItem nextMap = CCWorldMapManager.instance.FindMapItem(next);
			if (nextMap != null)
			{
				Vector3[] pointsMap = new Vector3[2];
				pointsMap[0] = this.gameObject.transform.position;
				pointsMap[1] = nextMap.transform.position;
				Material mat = lineMaterialActivated;
				if (!levelData.IsCompleted())
				{
					mat = lineMaterialDeactivated;
				}

				{
					var v = new VectorLine("MyLine", pointsMap, mat, 20, LineType.Continuous);
					v.textureScale = 200 * 0.01f;

					v.Draw();
					
					VectorLine.SetCanvasCamera (Camera.main);
					VectorLine.canvas.renderMode = RenderMode.WorldSpace;
				
				}

							
			}
		}
	}

	public void Active()
	{
		levelData.Locked(delegate(bool locked) {
			if (locked)
			{
				mapSpriteRenderer.sprite = mapLocked;
			}else{
				mapSpriteRenderer.sprite = mapActivated;
			}
		});
		

		StartAnimation();
	}

	public void Deactive()
	{
		levelData.Locked(delegate(bool locked) {
			if (locked)
			{
				mapSpriteRenderer.sprite = mapLocked;
			}else{
				mapSpriteRenderer.sprite = mapOpen;
			}
		});
		

		StopAnimation();
	}

	/// <summary>
	/// Stars punch 0.2 s apart and the diamond starts after 0.25 s per star: three stars start at
	/// 0, 0.2 and 0.4 s, and the diamond at 0.75 s.
	/// </summary>
	public void StartAnimation()
	{
		for (int i = 0; i < starsSpriteRenderer.Length; i++) {
			GameObject star = starsSpriteRenderer[i].gameObject;
			iTween.PunchScale(star, iTween.Hash(
				"amount", new Vector3(1f, 1f, 1f),
				"time", 1f,
				"delay",  0.2f * i
				
				)	
			);
		}
		iTween.PunchScale(diamondSpriteRenderer.gameObject, iTween.Hash(
			"amount", new Vector3(1f, 1f, 1f),
			"time", 1f,
			"delay", 0.25f * starsSpriteRenderer.Length
			)	
		);
	}

	/// <summary>
	/// Stops tweens on this object and its children, then resets the scales to 1 so an interrupted
	/// punch leaves no enlarged icon.
	/// </summary>
	public void StopAnimation()
	{
		iTween.Stop(this.gameObject, true);

		for (int i = 0; i < starsSpriteRenderer.Length; i++) {
			GameObject star = starsSpriteRenderer[i].gameObject;
			star.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		diamondSpriteRenderer.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
	}
}
